/*
 * Represents a two-leg challenge between two career players. The full constructor builds the first
 * leg with the home player at home. It builds the return leg, with the roles swapped, only when
 * the challenge is finished. Aggregate then sums each player's goals over both legs.
 */
namespace Allemex.Minifootball.Model
{
    using Parse;
    using Allemex.Minifootball.Career;
    using Allemex.Minifootball.Game;

    public class ChallangeMatch : IModel
    {
        public ChallangeMatch() { }

        public ChallangeMatch(string homePlayerName, string awayPlayerName, int homeScoreHome, int homeScoreAway,
                                    bool isFinished, int awayScoreHome, int awayScoreAway)
        {
            IsFinished = isFinished;
            HomePlayer = new CareerPlayer() { Name = homePlayerName };
            AwayPlayer = new CareerPlayer() { Name = awayPlayerName };
            HomeMatch = new CareerMatch()
            {
                HomePlayer = HomePlayer,
                AwayPlayer = AwayPlayer,
                HomeScore = homeScoreHome,
                AwayScore = homeScoreAway,
                Category = MatchCategory.Challange
            };
            // An unfinished challenge keeps AwayMatch null, which Aggregate reads as a 0:0 total.
            if (IsFinished)
            {
                AwayMatch = new CareerMatch()
                {
                    HomePlayer = AwayPlayer,
                    AwayPlayer = HomePlayer,
                    HomeScore = awayScoreHome,
                    AwayScore = awayScoreAway,
                    Category = MatchCategory.Challange
                };
            }
            Claim = false;
        }

        public string Id { get; set; }
        public bool IsFinished { get; set; }
        public CareerPlayer HomePlayer { get; set; }
        public CareerPlayer AwayPlayer { get; set; }
        public CareerMatch HomeMatch { get; set; }
        public CareerMatch AwayMatch { get; set; }
        public bool Claim { get; set; }

        /// <summary>
        /// Computed once on first read and reused afterwards, while the setter replaces the cached
        /// value. JsonIgnore keeps it out of JSON.
        /// </summary>
        private ScoreController aggregate = null;
        [Newtonsoft.Json.JsonIgnore]
        public ScoreController Aggregate
        {
            get
            {
                if (aggregate != null)
                    return aggregate;

                aggregate = new ScoreController(0, 0);
                if (AwayMatch != null)
                {
                    // In the return leg the original home player is the away side, so their total
                    // is HomeMatch.HomeScore plus AwayMatch.AwayScore. For example, legs of 2:1
                    // and 1:3 give an aggregate of 5:2.
                    aggregate.HomeScore = HomeMatch.HomeScore + AwayMatch.AwayScore;
                    aggregate.AwayScore = HomeMatch.AwayScore + AwayMatch.HomeScore;
                }

                return aggregate;
            }
            set
            {
                aggregate = value;
            }
        }

        public ParseObject Data;
    }
}
