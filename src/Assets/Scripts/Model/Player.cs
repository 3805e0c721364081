/*
 * Plain serializable team model holding a name, stats, inventory and match statistics. A static
 * sort orders an array of these into a league table by their statistics.
 */
using System;
using UnityEngine;

namespace Allemex.Minifootball.Model
{
    [Serializable]
    public class Player : IModel
    {
        public Player()
        {
            Name = PlayersRandomName();
            Stats = new Stats { Speed = 0, Shoot = 0, Jump = 0, Stamina = 0 };
            Inventory = new Inventory();
            Statistics = new Statistics();
        }

        /// <summary>
        /// A null or empty name is replaced with a generated one. The other objects are stored as
        /// given, so the caller keeps sharing them.
        /// </summary>
        public Player(Statistics Statistics, Inventory Inventory, Stats Stats, string Name)
        {
            if (Name == null || Name.Equals(string.Empty))
            {
                this.Name = PlayersRandomName();
            }
            else
            {
                this.Name = Name;
            }
            this.Stats = Stats;
            this.Inventory = Inventory;
            this.Statistics = Statistics;

        }

        public string Id { get; set; }
        public string Name { get; set; }

        public Stats Stats { get; set; }
        public Inventory Inventory { get; set; }
        public Statistics Statistics { get; set; }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so the number is 1 to 99, padded to
        /// three digits: 7 gives "Player_007".
        /// </summary>
        protected string PlayersRandomName()
        {
            string defaultName = "Player_";
            int random = UnityEngine.Random.Range(1, 100);
            return defaultName + random.ToString("000");
        }

        /// <summary>
        /// Sorts in place, best first, by repeated passes that swap neighbours: higher Score first,
        /// then higher GoalsDifference on equal Score, then higher GoalsFor. Teams equal on all
        /// three keep their order. Example: scores 3 and 6 with everything else equal swap to 6, 3
        /// in the first pass. Runs n passes of n-1 comparisons.
        /// </summary>
        public static void SortTeams(Player[] Teams)
        {
            for (int i = 0; i < Teams.Length; i++)
            {
                for (int j = 1; j < Teams.Length; j++)
                {
                    if (Teams[j].Statistics.Score > Teams[j - 1].Statistics.Score)
                    {
                        SwapTeams(Teams, j, j - 1);
                    }
                    else if (Teams[j].Statistics.Score == Teams[j - 1].Statistics.Score && Teams[j].Statistics.GoalsDifference > Teams[j - 1].Statistics.GoalsDifference)
                    {
                        SwapTeams(Teams, j, j - 1);
                    }
                    else if (Teams[j].Statistics.Score == Teams[j - 1].Statistics.Score && Teams[j].Statistics.GoalsDifference == Teams[j - 1].Statistics.GoalsDifference && Teams[j].Statistics.GoalsFor > Teams[j - 1].Statistics.GoalsFor)
                    {
                        SwapTeams(Teams, j, j - 1);
                    }
                }
            }
        }

        public static void SwapTeams(Player[] Teams, int i, int j)
        {
            Player temp = Teams[i];
            Teams[i] = Teams[j];
            Teams[j] = temp;
        }
    }
}
