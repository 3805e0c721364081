/*
 * Represents one tournament stage made of groups of teams. The groups are filled through one of
 * the Generate methods, rounds are simulated group by group, StageIsOver checks whether every
 * group is done, and GetNextStageTeams picks the next stage's teams from the group tables. The
 * group-filling methods are coroutines that yield between steps to spread the work over frames.
 * Their shuffle reorders this stage's own Groups array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Allemex.Minifootball.Model
{
    public class Stage : IModel
    {
        public Stage()
        {
        }

        public string Name { get; set; }

        public Standing[] Standings { get; set; }

        public Group[] Groups { get; set; }

        public Player[] Teams { get; set; }

        /// <summary>
        /// Each group simulates its own next matches; the already-played list and playoff flag are
        /// passed through unchanged.
        /// </summary>
        public void SimulateRound(List<Match> alreadyPlayed, bool isPlayOff)
        {
            for (int i = 0; i < Groups.Length; i++)
            {
                Groups[i].SimulateMatches(alreadyPlayed, isPlayOff);
            }
        }

        /// <summary>
        /// True only when every group reports its stage as over; a stage with no groups counts as
        /// over.
        /// </summary>
        public bool StageIsOver()
        {
            int count = 0;
            for (int i = 0; i < Groups.Length; i++)
            {
                if (Groups[i].GroupStageIsOver())
                {
                    count++;
                }
            }
            return count == Groups.Length;
        }

        public void GenerateAllMatches()
        {
            for (int i = 0; i < Groups.Length; i++)
            {
                Match[][] currentSchedule = Groups[i].matches;
            }
        }

        /// <summary>
        /// Takes n teams ordered by position, then by group: index i comes from group i % G at
        /// position i / G, where G is the number of groups. Remaining places go to the best teams
        /// at the next position, ranked with SortTeams on a separate array so group order is
        /// untouched. Example: n = 6 and G = 4 put the four group winners in slots 0 to 3 and the
        /// two best runners-up in slots 4 and 5. Qualifiers are deep copies with empty statistics,
        /// so the new stage starts from zero.
        /// </summary>
        public Player[] GetNextStageTeams(int n)
        {
            Player[] teams = new Player[n];
            int qualifiedPerGroup = n / Groups.Length;
            int wildCards = n % Groups.Length;

            for (int i = 0; i < qualifiedPerGroup * Groups.Length; i++)
            {
                Player team = Utils.DeepCopy<Player>(Groups[i % Groups.Length].GetTeamByIndex(i / Groups.Length));
                team.Statistics = new Model.Statistics();
                teams[i] = team;
            }

			if (wildCards != 0) {
				Player[] wildCardTeams = new Player[Groups.Length];
				for (int i = 0; i < Groups.Length; i++) {
					wildCardTeams [i] = Groups [i].GetTeamByIndex (qualifiedPerGroup);
				}

				Player.SortTeams (wildCardTeams);

				for (int i = 0; i < wildCards; i++) {
					Player team = Utils.DeepCopy<Player> (wildCardTeams [i]);
					team.Statistics = new Model.Statistics ();
					teams [qualifiedPerGroup * Groups.Length + i] = team;
				}
			}

            return teams;
        }

        private void printTeams(Player[] teams)
		{
			for (int i = 0; i < teams.Length; i++) {
				if (teams [i] != null) {
					Debug.Log (teams [i].Name);
				} else {
					Debug.Log("null");
				}
			}
        }

        /// <summary>
        /// Fills Groups.Length times the first group's team count slots, so Teams must hold at
        /// least that many. Before each round of G teams the group order is reshuffled.
        /// Teams[0..G-1] each land in a different, random group, then the next G, and so on, which
        /// keeps teams of the same pot apart.
        /// </summary>
        public IEnumerator GenerateGroupStageGroups(Player[] Teams)
        {

            yield return null;

            this.Teams = Teams;

			for (int i = 0; i < (Groups.Length * Groups[0].Teams.Length); i++)
			{
                if (i % Groups.Length == 0)
                {
                    var task = ShuffleGroups(Groups);
                    while (task.MoveNext())
                    {
                        yield return null;
                    }
                }
             
				Groups[i % Groups.Length].Teams[i / Groups.Length] = Teams[i];
                yield return null;

			}
          
        }


        /// <summary>
        /// After one shuffle, group i gets Teams[i] against Teams[i + G + 1] for even i and Teams[i
        /// + G - 1] for odd i. With G = 4 the pairs are 0-5, 1-4, 2-7 and 3-6. When Teams comes
        /// from GetNextStageTeams, the first G are group winners and the next G runners-up, so each
        /// winner meets the runner-up of a neighbouring group.
        /// </summary>
        public IEnumerator GenerateFirstPlayOffStageGroups(Player[] Teams)
        {

            yield return null;

            var task = ShuffleGroups(Groups);

            while (task.MoveNext())
            {
                yield return null;
            }

            for (int i = 0; i < Groups.Length; i++)
            {
                if (i % 2 == 0)
                {
                    Groups[i].Teams[0] = Teams[i];
                    Groups[i].Teams[1] = Teams[i + Groups.Length + 1];
                }
                else
                {
                    Groups[i].Teams[0] = Teams[i];
                    Groups[i].Teams[1] = Teams[i + Groups.Length - 1];
                }
                yield return null;
            }
				
        }

        /// <summary>
        /// No shuffle: Teams[2i] and Teams[2i+1] share group i, so the order of Teams decides the
        /// bracket.
        /// </summary>
        public void GenerateNextPlayOffStageGroups(Player[] Teams)
        {
            for (int i = 0; i < Groups.Length; i++)
            {
                Groups[i].Teams[0] = Teams[i * 2];
                Groups[i].Teams[1] = Teams[i * 2 + 1];
            }
        }

		public Match GetNextMatchByTeamId(string teamId){
			int index = GetGroupIndexByTeamId(teamId);
			if(index == -1)
				return null;
			return Groups[index].GetNextMatchByTeamId(teamId);
		}
			
		public List<Match> getMatcheByTeamId(string teamId){
			int index = GetGroupIndexByTeamId(teamId);
			if(index == -1)
				return null;
			return Groups[index].GetAllMatchesByTeamId(teamId);
		}


		/// <summary>
		/// Linear search over every group's teams by Id. Returns -1 when no team matches, which the
		/// two lookups above turn into null.
		/// </summary>
		public int GetGroupIndexByTeamId(string teamId){
			for(int i = 0; i < Groups.Length; i++)
            {
				foreach (var team in Groups[i].Teams)
				{
					if (team.Id == teamId)
					{
						return i;
					}
				}
			}
			return -1;
		}

        /// <summary>
        /// Fisher-Yates shuffle: each position i is swapped with a random position from i to the
        /// end, yielding after each swap.
        /// </summary>
        IEnumerator ShuffleGroups(Group[] groups)
        {
            yield return null;
            for (int i = 0; i < groups.Length; i++)
            {
                SwapGroups(groups, i, UnityEngine.Random.Range(i, groups.Length));
                yield return null;
            }
        }

		private void SwapGroups(Group[] groups, int i, int j)
        {
			Group temp = groups[i];
		   	groups[i] = groups[j];
			groups[j] = temp;
        }
    }
}
