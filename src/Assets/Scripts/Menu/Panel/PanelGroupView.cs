/*
 * Shows one tournament group's standings and lets the user step through the groups. Activate
 * stores the groups, the starting index, the game mode and a row id to mark. Activation then fills
 * leagueFiller with the current group's sorted teams, labels the view with a group letter and sets
 * the header from the mode. SwipeGroup moves the index with wrap-around and refills the view.
 */
using UnityEngine.UI;
namespace Allemex.Minifootball.Menu.Panel
{
    using System;
    using System.Collections;
    using Model;
    using Part;

    public class PanelGroupView : PartialScene
    {
        public PartLeagueMini leagueFiller;

        public Text labelViewName;

        private Action<Player> leagueRowAction;

        public Text labelheader;

        private Group[] group;

        private int index;

        string markId;

        GameMode gameMode;

        public void SetActions(Action<Player> leagueRowAction)
        {
            this.leagueRowAction = leagueRowAction;
        }

        /// <summary>
        /// Must be called before activation, because RoutineActivate reads these fields; markId
        /// defaults to the string "none".
        /// </summary>
        public void Activate(Group[] group, int index, GameMode gameMode, string markId = "none")
        {
            this.group = group;
            this.index = index;
            this.markId = markId;
            this.gameMode = gameMode;
        }

        protected override IEnumerator RoutineActivate()
        {
            LoadingController.ShowLoading("Loading");
            yield return null;

            yield return StartCoroutine(this.leagueFiller.Initilize(
                this.group[this.index].sortedTeams,
                this.leagueRowAction,
                null,
                markId,
                "None"));
            this.labelViewName.text = AppData.Strings.Labels["Group"] + " " + GroupName();

            string cupName = string.Empty;

            // Only these four modes set a name; any other mode leaves cupName empty for the lookup
            // below.
            switch (gameMode)
            {
                case GameMode.WorldCup:
                    cupName = GameMode.WorldCup.ToString();
                    break;
                case GameMode.Euro:
                    cupName = GameMode.Euro.ToString();
                    break;
                case GameMode.CopaAmerica:
                    cupName = GameMode.CopaAmerica.ToString();
                    break;
                case GameMode.ChampionsLeague:
                    cupName = GameMode.ChampionsLeague.ToString();
                    break;
            }

            labelheader.text = AppData.Strings.Labels[cupName];
            LoadingController.HideLoading();
            yield return null;
        }

        /// <summary>
        /// Index 0 gives 'A' and index 2 gives 'C'.
        /// </summary>
        char GroupName()
        {
            return (char)('A' + index);
        }

        public void SwipeGroup(bool next)
        {
            if (next)
            {
                index = (index + 1) % this.group.Length;
            }
            else
            {
                // The C# remainder keeps the sign. With 4 groups, index 0 gives -1 % 4 = -1, then
                // (4 - 1) % 4 = 3, which wraps to the last group.
                index = (group.Length + ((index - 1) % group.Length)) % group.Length;
            }

            // Reruns the whole activation routine, loading overlay included, for the new group.
            StartCoroutine(RoutineActivate());
        }
    }
}
