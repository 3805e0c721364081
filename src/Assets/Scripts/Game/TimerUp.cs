/*
 * Count-up clock that shows match time. It advances one game second per tick from 0 to 90:00.
 * StartCount spaces the ticks so the whole 90 minutes takes timeInSeconds real seconds.
 */
namespace Allemex.Minifootball.Game
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class TimerUp : ITimer
    {
        public Text timeText;
        private string labelTime;
        /// <summary>
        /// 90 minutes in ticks: 5400 s × 10,000,000 ticks per second.
        /// </summary>
        public const long MAX_TIME = 54000000000L;
        private float realFootballTimeInMinutes = 90f;
        private float sixtySeconds = 60f;

        public override void StartCount()
        {
            time = TimeSpan.FromSeconds(0);
            isWorking = true;

            // Interval between ticks, so that 5400 game seconds fit into timeInSeconds. Example:
            // 180 s gives 180 / 5400 ≈ 0.033 s per tick.
            float wholeTime = timeInSeconds / (realFootballTimeInMinutes * sixtySeconds);
            InvokeRepeating("CountTime", 1, wholeTime);
        }

        public override float PassedTimePercent()
        {
            return time.Ticks / (float)MAX_TIME;
        }

        public override void CountTime()
        {
            if (isWorking)
            {
                time = time.Add(TimeSpan.FromSeconds(1));
                CheckTime();
            }
        }

        public override void CheckTime()
        {
            if (time.Ticks >= MAX_TIME)
            {
                timeText.text = "90:00";
                CallTimeEclipsed();
            }
            else
            {
                labelTime = time.Seconds < 10 ? "0" + time.Seconds : time.Seconds + string.Empty;
                // Hours are folded into minutes, so the display can show 60 minutes and more.
                timeText.text = time.Hours * 60 + time.Minutes + ":" + labelTime;
            }
        }
    }
}
