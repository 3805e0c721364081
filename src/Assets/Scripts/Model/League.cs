using System;

namespace Allemex.Minifootball.Model
{
    [Serializable]
    public class League
    {
        public League()
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// Teams are held as Player entries and stay null until assigned.
        /// </summary>
        public Player[] Teams { get; set; }
    }
}
