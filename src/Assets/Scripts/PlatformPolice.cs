/*
 * Removes its game object on Awake unless the android flag is set; the other flags are not read.
 */
using UnityEngine;

namespace Allemex.Minifootball{
	public class PlatformPolice : MonoBehaviour {
		public bool iPhone;
		public bool android;
		public bool windowsMetro;
		public bool windowsPhone;
		public bool desktop;

		void Awake ()
		{
			if (!android){
				Destroy (gameObject);
			}
		}
	}
}
