/*
 * Declares a MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using Rect = UnityEngine.Rect;
using Vector3 = UnityEngine.Vector3;
using Camera = UnityEngine.Camera;
using UnityEngine;

namespace Allemex.Minifootball
{
	public class AspectRatioAssistant : MonoBehaviour
	{
	}
}
