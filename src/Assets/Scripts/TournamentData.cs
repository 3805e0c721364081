/*
 * Holds two players, a score and a game mode; the empty constructor leaves the references null and
 * hasMatchData false.
 */
using Allemex.Minifootball.Game;
using Model = Allemex.Minifootball.Model;

namespace Allemex.Minifootball
{
	public class TournamentData
	{
		public TournamentData()
		{
		}

		public bool hasMatchData { get; set; }
		public Model.Player player1 { get; set; }
		public Model.Player player2 { get; set; }
		public ScoreController score { get; set; }
		public GameMode gameMode { get; set; }
	}
}
