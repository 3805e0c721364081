/*
 * Passes the ball's out-line crossing on to subscribers as a single out event. Start hooks into
 * the ball's BallController, and the outHappend latch forwards only the first crossing, with its
 * bool, until ResetOutEvent clears it.
 */
using UnityEngine;
using System;

namespace Allemex.Minifootball.Game
{
    public class OutController : MonoBehaviour
    {
        public GameObject Ball;

        private event Action<bool> OnOut = null;
        bool outHappend = false;

        private void Start()
        {
            Ball.GetComponent<BallController>().RegisterForOutLineCrossed(GoalControoler_OnOutLineCrossed);
        }

        void GoalControoler_OnOutLineCrossed(bool home)
        {
            if (outHappend)
                return;
            outHappend = true;
            if (OnOut != null)
                OnOut(home);
        }

        public void RegisterForOutEvent(Action<bool> onOutEvent)
        {
            OnOut += onOutEvent;
        }

        public void UnregisterForOutEvent(Action<bool> onOutEvent)
        {
            OnOut -= onOutEvent;
        }

        public void ResetOutEvent()
        {
            outHappend = false;
        }
    }
}
