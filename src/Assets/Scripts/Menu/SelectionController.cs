/*
 * Lets the player browse teams grouped by league and pick one, adding a league cursor and a team
 * cursor to the team view. InitializeTeams must run first, because it sets the league array and
 * the selected team. Every navigation action (button, swipe, league switch, random) updates the
 * cursors, reassigns selectedTeam and starts the refresh coroutine again. The favorite team is
 * stored as a league/team index pair, both in AppData and in PlayerPrefs. When MarkFavourite is
 * set, the star is recolored after each refresh.
 */
using System.Collections;
using Allemex.Minifootball.Model;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Allemex.Minifootball.Menu
{
    public class SelectionController : TeamViewController
    {
        /// <summary>
        /// When true, each refresh recolors the child named Star to show whether the current cursor
        /// pair is the saved favorite.
        /// </summary>
        public bool MarkFavourite = false;

        Model.League[] selectionTeams;

        /// <summary>
        /// Together with leagueCursor this indexes selectionTeams[leagueCursor].Teams[teamCursor],
        /// and the pair is also exposed through SelectedCursor.
        /// </summary>
        int teamCursor = 0;
        int leagueCursor = 0;

        /// <summary>
        /// The mouse x position recorded when a swipe starts, compared in Swipe when it ends.
        /// </summary>
        float startPositionX = 0f;
        float deltaX;

        event Action<int> OnSelectTeam;
        event Action OnLeagueChangeRequest;

        public IEnumerator InitializeTeams(Model.League[] teams)
        {
            float taskTime = Time.time;
            selectionTeams = teams;
            selectedTeam = selectionTeams[leagueCursor].Teams[teamCursor];
            // Yields a frame only if the work above took longer than the routine time limit.
            if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT) { taskTime = Time.time; yield return null; };

            RoutineRefreshView();
        }

        /// <summary>
        /// teamIndex and leagueIndex must be valid for teams, since they are used directly as
        /// indices.
        /// </summary>
        public IEnumerator InitializeTeams(Model.League[] teams,int teamIndex, int leagueIndex)
        {
            float taskTime = Time.time;
            selectionTeams = teams;
            teamCursor = teamIndex;
            leagueCursor = leagueIndex;
            selectedTeam = selectionTeams[leagueCursor].Teams[teamCursor];
            if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT) { taskTime = Time.time; yield return null; };

            RoutineRefreshView();
        }

        public void ButtonSwipeTeams(bool next)
        {
            SoundController.PlayButtonClick(ButtonType.Switch);
            ActionSwipeTeams(next);
        }

        void ActionSwipeTeams(bool next)
        {
            // Wraps in both directions. Going back with 4 teams and cursor 0: (0-1)%4 is -1 in C#,
            // then (4 + -1)%4 gives 3, the last team.
            if (next) teamCursor = (teamCursor + 1) % selectionTeams[leagueCursor].Teams.Length;
            else teamCursor = (selectionTeams[leagueCursor].Teams.Length + (teamCursor - 1) % selectionTeams[leagueCursor].Teams.Length) % selectionTeams[leagueCursor].Teams.Length;
            selectedTeam = selectionTeams[leagueCursor].Teams[teamCursor];
            RoutineRefreshView();
        }

        public void ButtonSwitchLeague()
        {
            SoundController.PlayButtonClick(ButtonType.Switch);
            ActionSwitchLeague();
        }
        void ActionSwitchLeague()
        {
            // Switching league wraps around and always restarts at the first team of the new
            // league.
            leagueCursor = (leagueCursor + 1) % selectionTeams.Length;
            teamCursor = 0;
            selectedTeam = selectionTeams[leagueCursor].Teams[teamCursor];
            RoutineRefreshView();
        }

        void RoutineRefreshView()
        {
            StartCoroutine(RefreshViewRoutine());
        }

        IEnumerator RefreshViewRoutine()
        {
            yield return StartCoroutine(RefreshView());
            // Runs after RefreshView has completed, so the star reflects the newly selected
            // cursors.
            if (MarkFavourite)
            {
                // Check if favorite team is the same as current
                DrawStar();
            }
        }

        void DrawStar()
        {
            // FavoriteTeamIndex holds [league, team], as written by ActionMarkAsFavorite.
            if (leagueCursor == AppData.FavoriteTeamIndex[0] && teamCursor == AppData.FavoriteTeamIndex[1])
            {
                transform.FindChild("Star").GetComponent<Image>().color = AppData.ColorYellow;
            }
            else
            {
                transform.FindChild("Star").GetComponent<Image>().color = Color.gray;
            }
        }

        public void ButtonMarkAsFavourite()
        {
            SoundController.PlayButtonClick(ButtonType.Click);
            ActionMarkAsFavorite();
        }
        void ActionMarkAsFavorite()
        {
            // A new array replaces the old one, and the JSON copy under favoriteteamkey keeps it
            // across sessions.
            AppData.FavoriteTeamIndex = new int[2] { leagueCursor, teamCursor };
            PlayerPrefs.SetString("favoriteteamkey", Utils.ToJson(AppData.FavoriteTeamIndex));

            RoutineRefreshView();
            Analytics.LogEvent("Mark Favorite", AppData.Leagues[leagueCursor].Teams[teamCursor].Name, string.Empty);
        }

        public void ButtonRandom()
        {
            SoundController.PlayButtonClick(ButtonType.Click);
            ActionRandomSelection();
        }
        void ActionRandomSelection()
        {
            // Random.Range with int arguments excludes the upper bound, so any team of the current
            // league can be drawn, including the current one.
            teamCursor = UnityEngine.Random.Range(0, selectionTeams[leagueCursor].Teams.Length);
            selectedTeam = selectionTeams[leagueCursor].Teams[teamCursor];
            RoutineRefreshView();
        }

        public int[] SelectedCursor
        {
            get
            {
                // Returns a fresh array on each call, so callers cannot change the cursors through
                // it.
                return new int[2] { leagueCursor, teamCursor };
            }
        }

        public string SelectedId
        {
            get
            {
                return selectedTeam.Id;
            }
        }

        protected override void ExtraRefresh()
        {
            // The league label shows the name of the next league, the one ButtonSwitchLeague would
            // move to. For example, with 3 leagues and cursor 2 it shows league 0.
            leagueLabel.text = AppData.Strings.Labels[selectionTeams[(leagueCursor+1) % selectionTeams.Length].Name];
        }

        public void Swipe(bool start)
        {
            if (start) startPositionX = Input.mousePosition.x;
            else
            {
                // Converts the drag from screen pixels into virtual-width units, so the threshold
                // below does not depend on screen resolution.
                deltaX = (Input.mousePosition.x - startPositionX) / (Screen.width / AppData.VirtualWidth);
                // A swipe counts only if it is longer than a third of this panel's width. A
                // leftward drag, with negative delta, moves to the next team.
                if (Mathf.Abs(deltaX) > GetComponent<RectTransform>().rect.width * 0.33f)
                {
                    SoundController.PlayButtonClick(ButtonType.Switch);
                    ActionSwipeTeams(deltaX < 0f);
                }
            }
        }
    }
}
