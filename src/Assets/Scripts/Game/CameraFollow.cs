/*
 * Each frame eases the camera toward the target's x, keeping its own y and z.
 */
using UnityEngine;

namespace Allemex.Minifootball.Game
{
	public class CameraFollow : MonoBehaviour {

		public Transform target;
		public float cameraSpeed = 4;
		Vector3 velocity = Vector3.zero;

		void Update () {
			// With cameraSpeed 4 and deltaTime 0.02, it covers 8% of the gap.
			this.transform.position = Vector3.Lerp (
				transform.position, 
				new Vector3 (target.transform.position.x, transform.position.y, transform.position.z), 
				Time.deltaTime * cameraSpeed);
		}
		
	}
}
