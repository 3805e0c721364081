/*
 * Removes its own game object whenever OnAnimationEnd is invoked.
 */
using UnityEngine;

namespace Allemex.Minifootball.Game
{
	public class BoostEffectAnimator : MonoBehaviour {

		public void OnAnimationEnd(){
			Destroy (gameObject);
		}
	}
}
