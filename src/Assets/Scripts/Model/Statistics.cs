/*
 * In-memory match record for a team, with Lose, Score and GoalsDifference computed from the stored
 * counts rather than kept; 6 wins and 2 draws in 10 games give 2 losses and 20 points.
 */
using System;

namespace Allemex.Minifootball.Model
{

    [Serializable]
	public class Statistics : IModel
	{
		public Statistics ()
        {
		}

		public int Games { get; set; }

		public int Win { get; set; }

		public int Draw { get; set; }

		public int Lose {
			get { return Games -Win - Draw; }
		}

		public int Score {
			get { return 3 * Win + Draw; }
		}

		public int GoalsFor { get; set; }

		public int GoalsAgainst { get; set; }

		public int GoalsDifference {
			get { return GoalsFor - GoalsAgainst; }
		}

		public int AutoGoals { get; set; }

        public int MostGoals { get; set; }

	}
}
