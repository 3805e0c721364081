/*
 * A career tile that shows the top rows of the current league table when the player is
 * professional, and a qualify panel otherwise. LoadData sorts the league players using the league
 * matches and fills each name and score row. It then marks the tile loaded and hides the loading
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Allemex.Minifootball.Career;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Menu.Tile
{
    public class TileCareerLeagueTable : TileCareer
    {
        public GameObject table, qualify;
        public Text leagueName;
        /// <summary>
        /// These arrays set the number of rows, so the league needs at least as many players as
        /// there are rows.
        /// </summary>
        public Text[] teams = new Text[5];
        public Text[] scores = new Text[5];

        protected override IEnumerator LoadData()
        {
            if (AppData.Career.Player.IsProfessional)
            {
                if (Utils.LeagueNumberIntoName(AppData.Career.League.Index).Equals("Master League"))
                {
                    leagueName.text = AppData.Strings.Labels["MasterLeague"];
                }
                else
                {
                    leagueName.text = AppData.Strings.Labels["League"] + " " + Utils.LeagueNumberIntoName(AppData.Career.League.Index);
                }

                // Sorts the league's Players array in place before the top rows are read from it.
                Utils.SortTeams(AppData.Career.League.Players, AppData.Career.League.Matches);

                CareerPlayer[] players = AppData.Career.League.Players;
                float taskTime = Time.time;
                for (int i = 0; i < teams.Length; i++)
                {
                    teams[i].text = players[i].Name;
                    // In the players model does not have the latest statistics updated so take the statistics from Career Matches list
                    Model.Statistics st = Utils.GetOnlyLeagueStatistic(players[i].Id, AppData.Career.League.Matches);
                    scores[i].text = string.Empty + st.Score;
                    // Yields a frame when filling the rows overruns the time limit.
                    if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT) { taskTime = Time.time; yield return null; };
                }

                table.SetActive(true);
                qualify.SetActive(false);
            }
            else
            {
                table.SetActive(false);
                qualify.SetActive(true);
            }

            loaded = true;
            HideLoading(true);
        }
    }
}
