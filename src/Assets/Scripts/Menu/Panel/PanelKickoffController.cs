/*
 * Sets up a standalone match with two team selectors. Home starts on the favourite team and away
 * on a random team of the same league. On start it builds MatchData from the chosen teams and the
 * current settings and loads the game scene. Arrow keys drive the away selector and WASD drives
 * the home one. Leaving the panel resets Transistor's last menu tile.
 */
namespace Allemex.Minifootball.Menu.Panel
{
    using System.Collections;
    using Model;
    using UnityEngine;
    using UnityEngine.UI;

    public class PanelKickoffController : PartialScene
    {
        public SelectionController HomeSelection;

        public SelectionController AwaySelection;

        public Text labelMode;

        public GameObject modeSelectorBox;

        /// <summary>
        /// Starts as VsAi and changes only in ActionSwitchMode, which also copies the value to
        /// AppData.CurrentStandAloneGameMode.
        /// </summary>
        private GameMode mode = GameMode.VsAi;

        protected Scene LoadSceneName = Scene.Game;

        protected override IEnumerator Initialize()
        {
            yield return StartCoroutine(LoadTeams());
            // The mode selector box is destroyed once the teams are loaded.
            Destroy(this.modeSelectorBox); 
        }

        public void ButtonSwitchMode(bool next)
        {
            SoundController.PlayButtonClick(ButtonType.Switch);
            ActionSwitchMode(next);
        }

        private void ActionSwitchMode(bool next)
        {
            // With two modes, either direction toggles, and next is not read.
            this.mode = (this.mode == GameMode.VsAi ? GameMode.VsPlayer : GameMode.VsAi);
            AppData.CurrentStandAloneGameMode = this.mode;
            this.labelMode.text = AppData.Strings.Labels[this.mode.ToString()];
        }

        public virtual void ButtonStart()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionStart();
        }

        private void ActionStart()
        {
            StartCoroutine(StartGame());
        }

        private IEnumerator StartGame()
        {
            LoadingController.ShowLoading("LoadingLabelGetRandomMatch");
            yield return null;

            // Cursor [0] is the league index and [1] is the team index.
            Player homePlayer = AppData.Leagues[this.HomeSelection.SelectedCursor[0]].Teams[this.HomeSelection.SelectedCursor[1]];
            Player awayPlayer = AppData.Leagues[this.AwaySelection.SelectedCursor[0]].Teams[this.AwaySelection.SelectedCursor[1]];

            // Difficulty is read from the values array at the saved difficulty index, so that
            // index must be in range.
            Transistor.Instance.InitializeMatchData(new MatchData()
            {
                Player1 = homePlayer,
                Player2 = awayPlayer,
                CurrentStageName = this.mode.ToString(),
                GameMode = this.mode,
                Time = AppData.GameData.Settings.CurrentMatchTime,
                StadiumIndexes = AppData.GameData.Settings.StadiumIndexes,
                Difficulty = AppData.GameData.Settings.GameDifficultyModeValues[AppData.GameData.Settings.GameDifficultyModeIndex]
            });

            Analytics.LogEvent("Team", "Home", homePlayer.Name);
            Analytics.LogEvent("Team", "Away", awayPlayer.Name);

            // The scene is chosen by enum name; LoadSceneName is protected, so subclasses can
            // change it.
            AsyncOperation task = Application.LoadLevelAsync(LoadSceneName.ToString());
            while (!task.isDone)
            {
                yield return null;
            }
        }

        private IEnumerator LoadTeams()
        {
            // FavoriteTeamIndex holds [league, team], while InitializeTeams takes the team before
            // the league.
            IEnumerator homeTask = this.HomeSelection.InitializeTeams(
                AppData.Leagues,
                AppData.FavoriteTeamIndex[1],
                AppData.FavoriteTeamIndex[0]);

            while (homeTask.MoveNext())
            {
                yield return null;
            }

            // Random.Range with ints excludes the upper bound, so a league of 8 teams gives 0 to
            // 7; the result may be the home team.
            IEnumerator awayTask = this.AwaySelection.InitializeTeams(
                AppData.Leagues,
                UnityEngine.Random.Range(0, AppData.Leagues[AppData.FavoriteTeamIndex[0]].Teams.Length),
                AppData.FavoriteTeamIndex[0]);

            while (awayTask.MoveNext())
            {
                yield return null;
            }
        }

        protected override void CommonUpdate()
        {
            base.CommonUpdate();

            // The two chains are separate, so an arrow key and a letter key pressed in the same
            // frame move both selectors.
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                this.AwaySelection.ButtonSwipeTeams(true);
            }
            else if(Input.GetKeyDown(KeyCode.LeftArrow))
            {
                this.AwaySelection.ButtonSwipeTeams(false);
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                this.AwaySelection.ButtonRandom();
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                this.AwaySelection.ButtonSwitchLeague();
            }

            if (Input.GetKeyDown(KeyCode.D))
            {
                this.HomeSelection.ButtonSwipeTeams(true);
            }
            else if (Input.GetKeyDown(KeyCode.A))
            {
                this.HomeSelection.ButtonSwipeTeams(false);
            }
            else if (Input.GetKeyDown(KeyCode.W))
            {
                this.HomeSelection.ButtonRandom();
            }
            else if (Input.GetKeyDown(KeyCode.S))
            {
                this.HomeSelection.ButtonSwitchLeague();
            }
        }

        protected override IEnumerator PrivateActionBack()
        {
            // Resets the last menu tile and ends without running the base back routine.
            Transistor.Instance.LastMenuTile = TileCategory.None;
            yield break;
        }
    }
}
