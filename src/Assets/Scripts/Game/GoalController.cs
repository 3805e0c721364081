/*
 * Passes the ball's goal-line crossing on to subscribers as a single goal event. Start hooks into
 * the ball's BallController, and the goalScored latch lets only the first crossing through until
 * ResetGoalEvent clears it.
 */
using UnityEngine;
using System;

namespace Allemex.Minifootball.Game
{
    public class GoalController : MonoBehaviour
    {
        public GameObject Ball;
        bool goalScored = false;

        private event Action<bool> OnGoal = null;

        private void Start()
        {
            Ball.GetComponent<BallController>().RegisterForGoalLineCrossed(GoalControoler_OnGoalLineCrossedEvent);
        }

        void GoalControoler_OnGoalLineCrossedEvent ( bool home)
        {
            if ( goalScored )
                return;
            goalScored = true;
            if (OnGoal != null)
                OnGoal(home);
        }

        public void RegisterForGoalEvent(Action<bool> onGoalEvent)
        {
            OnGoal += onGoalEvent;
        }

        public void UnregisterForGoalEvent(Action<bool> onGoalEvent)
        {
            OnGoal -= onGoalEvent;
        }

        /// <summary>
        /// Clears the latch. Until this is called, every later crossing is ignored.
        /// </summary>
        public void ResetGoalEvent()
        {
            goalScored = false;
        }
    }
}
