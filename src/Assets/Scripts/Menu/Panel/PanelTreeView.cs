/*
 * Draws a tournament knockout bracket. SetContent must first store the game mode, the tournament
 * and a node click callback. Activation then fills a flag image for every team in stages 1 through
 * CurrentStage, shows the bracket layout for the mode, and displays the champion once the
 * tournament is finished. Loops yield whenever about one frame's time has passed, spreading the
 * work across frames while the loading overlay is up.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Allemex.Minifootball.Menu.Part;
using Allemex.Minifootball.Tournament;

namespace Allemex.Minifootball.Menu.Panel
{
    /// <summary>
    /// Panel tree view.
    /// </summary>

    public class PanelTreeView : PartialScene
    {
        /// <summary>
        /// 1/60 second, about one frame at 60 frames per second.
        /// </summary>
        private const float AsyncTaskMaxTime = 0.016666668f;

        public Text labelheader;
        /// <summary>
        /// The playoffFrom8th to Champion.
        /// </summary>
        public Image[] playoffFrom8th;

        /// <summary>
        /// The playoffFrom4th to Champion.
        /// </summary>
        public Image[] playoffFrom4th;

        public Image[] champion;

        public Text championName;

        private Tournament.Tournament tournament;
        private GameMode gameMode;
        private System.Action<int, int, int> onClick;

        /// <summary>
        /// Sets the content.
        /// </summary>
        /// <param name="tournament">Tournament.</param>
        public void SetContent(GameMode gameMode, Tournament.Tournament tournament, System.Action<int, int, int> onClick)
        {
            this.gameMode = gameMode;
            this.tournament = tournament;
            this.onClick = onClick;
        }

        /// <summary>
        /// Routines the activate.
        /// </summary>
        /// <returns>The activate.</returns>
        protected override IEnumerator RoutineActivate()
        {
            LoadingController.ShowLoading("Loading");
            yield return null;
            // Time.time advances only between frames, so this check measures work spread over
            // several frames.
            var taskTime = UnityEngine.Time.time;
            var task = this.RefreshTreeView();
            while (task.MoveNext())
            {
                yield return null;
            }
            // WorldCup and ChampionsLeague show child 4, while Euro and CopaAmerica show child 5,
            // the same split FindPlayoffMode uses. Any other mode leaves both as they are.
            switch (this.gameMode)
            {
                case GameMode.WorldCup:
                    base.transform.GetChild(4).gameObject.SetActive(true);
                    base.transform.GetChild(5).gameObject.SetActive(false);
                    break;
                case GameMode.Euro:
                    base.transform.GetChild(4).gameObject.SetActive(false);
                    base.transform.GetChild(5).gameObject.SetActive(true);
                    break;
                case GameMode.CopaAmerica:
                    base.transform.GetChild(4).gameObject.SetActive(false);
                    base.transform.GetChild(5).gameObject.SetActive(true);
                    break;
                case GameMode.ChampionsLeague:
                    base.transform.GetChild(4).gameObject.SetActive(true);
                    base.transform.GetChild(5).gameObject.SetActive(false);
                    break;
            }
            if (UnityEngine.Time.time - taskTime > AsyncTaskMaxTime)
            {
                taskTime = UnityEngine.Time.time;
                yield return null;
            }
            this.ViewChampionTeam(this.tournament.IsFinished);
            LoadingController.HideLoading();
        }

        /// <summary>
        /// Routes the refresh tree view.
        /// </summary>
        /// <returns>The refresh tree view.</returns>
        private IEnumerator RefreshTreeView()
        {
            float taskTime = Time.time;
            // Null for any mode outside the four handled.
            Image[] playoffArray = this.FindPlayoffMode();
            if (Time.time - taskTime > AsyncTaskMaxTime)
            {
                taskTime = Time.time;
                yield return null;
            }
            // One running index across all stages fills the slots in order: if stage 1 has 8 teams
            // they take 0-7, and stage 2 starts at 8. Stage 0 is skipped because the loop starts
            // at 1.
            int index = 0;
            for (int i = 1; i <= this.tournament.CurrentStage; i++)
            {
                for (int j = 0; j < this.tournament.Stages[i].Groups.Length; j++)
                {
                    for (int k = 0; k < this.tournament.Stages[i].Groups[j].Teams.Length; k++)
                    {
                        playoffArray[index].gameObject.SetActive(true);
                        // The flag sprite is loaded by the team's Id.
                        playoffArray[index].sprite = Resources.Load<Sprite>("Textures/Flags/" + this.tournament.Stages[i].Groups[j].Teams[k].Id);
                        playoffArray[index].color = Color.white;
                        playoffArray[index].transform.parent.transform.GetChild(1).gameObject.SetActive(true);
                        // Each node gets its stage, group and team position, plus the callback it
                        // passes them to when clicked.
                        playoffArray[index].transform.parent.GetComponent<PartTreeNode>().SetValues(i, j, k, onClick);
                        playoffArray[index].transform.parent.GetComponent<Button>().interactable = true;
                        index++;
                    }
                    // The time check runs once per group, not per team.
                    if (Time.time - taskTime > AsyncTaskMaxTime)
                    {
                        taskTime = Time.time;
                        yield return null;
                    }
                }
            }
        }

        private Image[] FindPlayoffMode()
        {
            switch (this.gameMode)
            {
                case GameMode.ChampionsLeague:
                    return playoffFrom8th;

                case GameMode.WorldCup:
                    return playoffFrom8th;

                case GameMode.Euro:
                    return playoffFrom4th;

                case GameMode.CopaAmerica:
                    return playoffFrom4th;
            }
            return null;
        }

        /// <summary>
        /// The mode's enum name serves both as the key into the label strings and as the trophy
        /// texture name.
        /// </summary>
        private void ViewChampionTeam(bool champ)
        {
            var labelName = string.Empty;
            switch (this.gameMode)
            {
                case GameMode.WorldCup:
                    labelName = GameMode.WorldCup.ToString();
                    break;
                case GameMode.Euro:
                    labelName = GameMode.Euro.ToString();
                    break;
                case GameMode.CopaAmerica:
                    labelName = GameMode.CopaAmerica.ToString();
                    break;
                case GameMode.ChampionsLeague:
                    labelName = GameMode.ChampionsLeague.ToString();
                    break;
            }
            labelheader.text = AppData.Strings.Labels[labelName];
            // The champion's flag, name and trophy are set only when the tournament is finished;
            // otherwise those objects are left untouched.
            if (champ)
            {
                this.champion[0].gameObject.SetActive(true);
                this.champion[1].gameObject.SetActive(true);
                this.championName.gameObject.SetActive(true);
                this.champion[0].sprite = Resources.Load<Sprite>("Textures/Flags/" + this.tournament.GetChampion().Id);
                this.championName.text = this.tournament.GetChampion().Name;
                this.champion[0].color = Color.white;
                this.champion[1].sprite = Resources.Load<Sprite>("Textures/Trophies/" + labelName);
            }
        }
    }

}
