/*
 * Base match clock for the countdown and count-up timers. Subclasses override display, counting
 * and checking, while this class holds the run flag, the configured length in seconds and the
 * end-of-time event. Initilize stores the length, enables the component and shows the starting
 * time. Stop and Resume only toggle isWorking, which the subclasses' CountTime checks before
 * changing the time.
 */
namespace Allemex.Minifootball.Game
{
    using System;
    using UnityEngine;

    public class ITimer : MonoBehaviour
    {
        protected event Action TimeEclipsed = null;
        
        public TimeSpan time;
        protected TimeSpan matchTime;

        protected bool isWorking = false;
        protected int timeInSeconds;

        public void Initilize(int time)
        {
            timeInSeconds = time;
            enabled = true;
            DisplayTime();
        }

        public virtual void DisplayTime()
        {
        }

        public virtual float PassedTimePercent()
        {
            return 0;
        }

        public virtual void StartCount()
        {
        }

        public virtual void CountTime()
        {
        }

        public virtual void CheckTime()
        {
        }
        
        public void Resume()
        {
            isWorking = true;
        }
        
        public void Stop()
        {
            isWorking = false;
        }
        
        public void RegisterForTimeEndEvent(Action action)
        {
            TimeEclipsed += action;
        }

        public void UnregisterForTimeEndEvent(Action action)
        {
            TimeEclipsed -= action;
        }

        /// <summary>
        /// Cancels the repeating CountTime invoke before raising the event. TimeEclipsed is invoked
        /// with no null check, so a handler must be registered through RegisterForTimeEndEvent
        /// before time runs out.
        /// </summary>
        public void CallTimeEclipsed()
        {
            CancelInvoke("CountTime");
            TimeEclipsed();
        }

        public virtual void DisplayExtra()
        {
        }
    }
}
