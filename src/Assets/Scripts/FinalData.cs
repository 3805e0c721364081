/*
 * Bundles a match's data, score and two player summaries, all created non-null by the constructor.
 */
using Allemex.Minifootball.Game;
using Allemex.Minifootball.Model;

namespace Allemex.Minifootball
{
	public class FinalData
	{
		public FinalData()
		{
			matchData = new MatchData();
			// The initializer runs after the constructor, so the score starts at home 0, away 3.
			score = new ScoreController(0, 0)
			{
				HomeScore = 0,
				AwayScore = 3
			};
			player1Summary = new Sumarry();
			player2Summary = new Sumarry();
		}
		public MatchData matchData { get; set; }
		public ScoreController score { get; set; }
		public Sumarry player1Summary { get; set; }
		public Sumarry player2Summary { get; set; }
	}
}
