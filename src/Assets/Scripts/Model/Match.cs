using System;

namespace Allemex.Minifootball.Model
{
    [Serializable]
    public class Match : IModel
    {
        public Match()
        {
        }

        public Player HomePlayer { get; set; }

        public Player AwayPlayer { get; set; }

        public int HomeScore { get; set; }

        public int AwayScore { get; set; }

        public Sumarry HomeSumarry { get; set; }

        public Sumarry AwaySumarry { get; set; }

        public bool IsPlayed { get; set; }

        public MatchCategory Category { get; set; }

        /// <summary>
        /// Stage is kept by name as a string, not as a reference to a Stage object.
        /// </summary>
        public string Stage { get; set; }
    }
}
