/*
 * Countdown clock. StartCount sets the time to the configured seconds and ticks once per second
 * through InvokeRepeating. Each tick subtracts a second while running and shows MM:SS. At zero it
 * shows 00:00 and raises the end event.
 */
namespace Allemex.Minifootball.Game
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class TimerDown : ITimer
    {
        private TimeSpan maxTime;
        public Text timeText;

        public override void StartCount()
        {
            time = TimeSpan.FromSeconds(timeInSeconds);
            maxTime = TimeSpan.FromSeconds(timeInSeconds);
            isWorking = true;
            InvokeRepeating("CountTime", 1, 1);
        }

        public override void DisplayTime()
        {
            // Minutes and seconds are zero-padded to two digits. Minutes past 59 roll into
            // TimeSpan hours and are not shown.
            string labelTime = time.Minutes < 10 ? string.Empty + 0 + time.Minutes : string.Empty + time.Minutes;
            labelTime += ":" + (time.Seconds < 10 ? string.Empty + 0 + time.Seconds : string.Empty + time.Seconds);
            timeText.text = labelTime;
        }

        public override void CountTime()
        {
            if (isWorking)
            {
                time = time.Subtract(TimeSpan.FromSeconds(1));
                CheckTime();
            }
        }

        /// <summary>
        /// Share of the time already used. Example: 60 s in total with 15 s left gives (60-15)/60 =
        /// 0.75.
        /// </summary>
        public override float PassedTimePercent()
        {
            return (float)(maxTime.Ticks - time.Ticks) / maxTime.Ticks;
        }


        public override void CheckTime()
        {
            if (time.Ticks <= 0)
            {
                timeText.text = "00:00";
                CallTimeEclipsed();
            }
            else
                DisplayTime();
        }

        public override void DisplayExtra()
        {
            timeText.text = "Extra";
            timeText.color = AppData.ColorYellow;
        }
    }
}
