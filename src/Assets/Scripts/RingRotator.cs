/*
 * Turns its object by -4 degrees about the z axis every frame.
 */
using UnityEngine;

namespace Allemex.Minifootball
{
	public class RingRotator : MonoBehaviour
	{
		void Update ()
		{
			transform.Rotate(Vector3.forward * -4f);
		}
	}
}
