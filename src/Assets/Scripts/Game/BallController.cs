using System;
using UnityEngine;

namespace Allemex.Minifootball.Game
{
    /// <summary>
    /// Contain basic functionality of ball behaviour
    /// </summary>
	public class BallController : MonoBehaviour {
		public Transform LeftEdge;
		public Transform RightEdge;
		public Transform TopEdge;

		Rigidbody2D ball;
		event Action<bool> OnGoalLineCrossed;
		event Action<bool> OnOutLineCrossed;
		event Action<bool> OnBarHit;

		void Start(){
			// Update reads this every frame, so the object needs a Rigidbody2D.
			ball = GetComponent<Rigidbody2D> ();
		}

		/// <summary>
		/// Every event receives the same flag: true when the ball's centre is left of world x = 0
		/// at trigger time. Tags are compared exactly, and other tags are ignored.
		/// </summary>
		void OnTriggerEnter2D(Collider2D obj){
			if(obj.tag.Equals("Line")){
				// An event with no subscribers is null, so each raise is guarded.
				if(OnGoalLineCrossed != null){
					OnGoalLineCrossed (transform.position.x < 0);
				}
				// The goal sound plays even if nothing is subscribed.
				SoundController.PlayOnBallGoal ();
			}else if(obj.tag.Equals("Out")){
				if(OnOutLineCrossed != null){
					OnOutLineCrossed (transform.position.x < 0);
				}
			}else if(obj.tag.Equals("Bar")){
				if(OnBarHit != null){
					OnBarHit (transform.position.x < 0);
				}
				SoundController.PlayOnBallPost ();
			}
		}

        /// <summary>
        /// Subscribe to goal event \n
        /// param  -test- TRUE if goal for player
        /// </summary>
        /// <param name="onGoalLineCrossedEvent">On goal event.</param>
        public void RegisterForGoalLineCrossed(Action<bool> onGoalLineCrossedEvent){
			OnGoalLineCrossed += onGoalLineCrossedEvent;
		}

        /// <summary>
        /// Unubscribe to goal event \n
        /// param  -test- TRUE if goal for player
        /// </summary>
        /// <param name="onGoalLineCrossedEvent">On goal event.</param>
        public void UnregisterForGoalLineCrossed(Action<bool> onGoalLineCrossedEvent){
			OnGoalLineCrossed -= onGoalLineCrossedEvent;
		}

        /// <summary>
        /// Subscribe to out of pitch event \n
        /// param  -test- TRUE if goal for player
        /// </summary>
        /// <param name="onOutLineCrossedEvent">On out event.</param>
        public void RegisterForOutLineCrossed(Action<bool> onOutLineCrossedEvent){
			OnOutLineCrossed += onOutLineCrossedEvent;
		}

        /// <summary>
        /// Unubscribe to out of pitch event \n
        /// param  -test- TRUE if goal for player
        /// </summary>
        /// <param name="onOutLineCrossedEvent">On out event.</param>
        public void UnregisterForOutLineCrossed(Action<bool> onOutLineCrossedEvent){
			OnOutLineCrossed -= onOutLineCrossedEvent;
		}

        /// <summary>
        /// Subscribe to wall horizontal impact event \n
        /// param  -test- TRUE if goal for player
        /// </summary>
        /// <param name="onBarHitEvent">On bar hit event.</param>
        public void RegisterForBarHit(Action<bool> onBarHitEvent){
			OnBarHit += onBarHitEvent;
		}

        /// <summary>
        /// Unubscribe to wall horizontal impact event \n
        /// param  -test- TRUE if goal for player
        /// </summary>
        /// <param name="onBarHitEvent">On bar hit event.</param>
        public void UnregisterForBarHit(Action<bool> onBarHitEvent){
			OnBarHit -= onBarHitEvent;
		}

		void Update(){
			// Any vertical speed below 0.4 in magnitude is cleared each frame. For example, y =
			// 0.3 becomes 0 but y = -0.5 is kept. Horizontal speed is unchanged.
			if (Mathf.Abs (ball.velocity.y) < 0.4f) {
				ball.velocity = new Vector3 (ball.velocity.x, 0, 0);
			}
			// Clamps x between LeftEdge and RightEdge by moving the transform directly. The
			// velocity is left as it was.
			if (transform.position.x < LeftEdge.position.x) {
				transform.position = new Vector3 (LeftEdge.position.x, transform.position.y, transform.position.z);
			} 
			if (transform.position.x > RightEdge.position.x) {
				transform.position = new Vector3 (RightEdge.position.x, transform.position.y, transform.position.z);
			} 
		}
	}
}
