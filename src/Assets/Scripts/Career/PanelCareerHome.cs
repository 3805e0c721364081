/*
 * Fills the career home panel from AppData.Career.League: a mini and a full league table, plus
 * three fixture lists (MyMatches twice and AwayMatches once). Callers must pass the row and match
 * callbacks through SetActions before the panel initializes, since Initialize hands those
 * delegates to each part. The teams are sorted against the league's matches first. Each part is
 * then built in turn, each waiting for the previous one to finish. The build happens once per
 * panel instance, guarded by loaded.
 */
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Menu.Panel;
using Allemex.Minifootball.Menu.Part;
using Allemex.Minifootball.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Allemex.Minifootball.Career
{
    public class PanelCareerHome : PartialScene
    {
        public PartLeagueMini partLeagueMini;
        public PartLeagueMini partLeagueFull;
        public PartFixturesMini partFixturesMini;
        public PartFixturesMini partFixturesMiniHome;
        public PartFixturesMini partFixturesMiniAway;

        /// <summary>
        /// Set only after all five parts are built; until then a later Initialize rebuilds
        /// everything.
        /// </summary>
        private bool loaded = false;
        protected bool isCareer;

        protected Action<Player> leagueRowAction;
        protected Action<Match> showNextMatch;
        protected Action<Match> showMatchResult;

        public void SetActions(Action<Player> leagueRowAction, Action<Match> showNextMatch, Action<Match> showMatchResult, bool isCareer)
        {
            this.leagueRowAction = leagueRowAction;
            this.showNextMatch = showNextMatch;
            this.showMatchResult = showMatchResult;
            // isCareer is passed on to the three fixture parts along with the actions.
            this.isCareer = isCareer;
        }

        protected override IEnumerator Initialize()
        {
            if (!loaded)
            {
                // Sorted before any table is built; both tables receive this same Players
                // collection afterwards.
                Utils.SortTeams(AppData.Career.League.Players, AppData.Career.League.Matches);

                foreach(var player in AppData.Career.League.Players)
                {
                    if(player.Name == "TestUser")
                    {
                        Debug.Log(player.Statistics);
                    }
                }

                // Both tables get the sorted players, the current player's Id and the league name
                // made from the league index.
                yield return StartCoroutine(partLeagueMini.Initilize(AppData.Career.League.Players, leagueRowAction, AppData.Career.League.Matches, AppData.Career.Player.Id, Utils.LeagueNumberIntoName(AppData.Career.League.Index)));
                // The last argument is true for the two lists fed MyMatches and false for the away
                // list.
                yield return StartCoroutine(partFixturesMini.Initilize(AppData.Career.League.MyMatches, showNextMatch, showMatchResult, isCareer, true));
                yield return StartCoroutine(partFixturesMiniHome.Initilize(AppData.Career.League.MyMatches, showNextMatch, showMatchResult, isCareer, true));
                yield return StartCoroutine(partFixturesMiniAway.Initilize(AppData.Career.League.AwayMatches, showNextMatch, showMatchResult, isCareer, false));
                yield return StartCoroutine(partLeagueFull.Initilize(AppData.Career.League.Players, leagueRowAction, AppData.Career.League.Matches, AppData.Career.Player.Id,Utils.LeagueNumberIntoName(AppData.Career.League.Index)));
                loaded = true;
            }
        }

        /// <summary>
        /// Writes one row of the second tab's table per player, found by fixed child indices. Row i
        /// sits under the child path 0/2/0, with the name in its child 1/0 and the statistics in
        /// child 2. Columns 0 to 7 hold games, wins, losses, draws, goals for, goals against, goal
        /// difference and score. The hierarchy must have at least players.Length rows, since
        /// GetChild throws on an index out of range; for example, 8 players fill rows 0 to 7.
        /// </summary>
        private void FillLeagueWithTeamsAndStatistics(CareerPlayer[] players)
        {
            for(int i=0;i<players.Length; ++i)
            {
                CareerPlayer player = players[i];
                tabs[1].transform.GetChild(0).transform.GetChild(2).transform.GetChild(0).transform.GetChild(i).transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = player.Name;
                // Prefixing string.Empty turns each number into its text.
                tabs[1].transform.GetChild(0).transform.GetChild(2).transform.GetChild(0).transform.GetChild(i).transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text = string.Empty + player.Statistics.Games;
                tabs[1].transform.GetChild(0).transform.GetChild(2).transform.GetChild(0).transform.GetChild(i).transform.GetChild(2).transform.GetChild(1).GetComponent<Text>().text = string.Empty + player.Statistics.Win;
                tabs[1].transform.GetChild(0).transform.GetChild(2).transform.GetChild(0).transform.GetChild(i).transform.GetChild(2).transform.GetChild(2).GetComponent<Text>().text = string.Empty + player.Statistics.Lose;
                tabs[1].transform.GetChild(0).transform.GetChild(2).transform.GetChild(0).transform.GetChild(i).transform.GetChild(2).transform.GetChild(3).GetComponent<Text>().text = string.Empty + player.Statistics.Draw;
                tabs[1].transform.GetChild(0).transform.GetChild(2).transform.GetChild(0).transform.GetChild(i).transform.GetChild(2).transform.GetChild(4).GetComponent<Text>().text = string.Empty + player.Statistics.GoalsFor;
                tabs[1].transform.GetChild(0).transform.GetChild(2).transform.GetChild(0).transform.GetChild(i).transform.GetChild(2).transform.GetChild(5).GetComponent<Text>().text = string.Empty + player.Statistics.GoalsAgainst;
                tabs[1].transform.GetChild(0).transform.GetChild(2).transform.GetChild(0).transform.GetChild(i).transform.GetChild(2).transform.GetChild(6).GetComponent<Text>().text = string.Empty + player.Statistics.GoalsDifference;
                tabs[1].transform.GetChild(0).transform.GetChild(2).transform.GetChild(0).transform.GetChild(i).transform.GetChild(2).transform.GetChild(7).GetComponent<Text>().text = string.Empty + player.Statistics.Score;
            }
        }

    }
}
