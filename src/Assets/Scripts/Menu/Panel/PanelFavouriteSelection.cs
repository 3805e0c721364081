/*
 * Lets the player pick a favourite team, stores the choice in PlayerPrefs and loads the next
 * scene. Activation fills HomeSelection from AppData.Leagues behind a loading overlay. The start
 * button saves the selection cursor as JSON, logs the team name and loads NextSceneToLoad
 * asynchronously. Arrow keys drive the same selection as the on-screen buttons.
 */
namespace Allemex.Minifootball.Menu.Panel
{
    using System.Collections;
    using UnityEngine;

    public class PanelFavouriteSelection : PartialScene
    {
        public SelectionController HomeSelection;

        /// <summary>
        /// Loaded by its enum name, so a scene with exactly that name must exist in the build.
        /// </summary>
        public Scene NextSceneToLoad = Scene.Menu;

        protected override IEnumerator RoutineActivate()
        {
            LoadingController.ShowLoading("Loading");
            yield return null;

            yield return StartCoroutine(LoadTeams());

            LoadingController.HideLoading();
            yield return null;
        }

        public virtual void ButtonStart()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionStart();
        }

        private void ActionStart()
        {
            StartCoroutine(this.SaveTeamAndLoadMenu());
        }

        private IEnumerator SaveTeamAndLoadMenu()
        {
            LoadingController.ShowLoading("Loading");
            yield return null;

            // The cursor is stored as [league, team] indexes, the same way it is read back in the
            // analytics call below.
            PlayerPrefs.SetString(
                "favoriteteamkey",
                Utils.ToJson(this.HomeSelection.SelectedCursor));

            Analytics.LogEvent(
                "Mark Favorite",
                AppData.Leagues[this.HomeSelection.SelectedCursor[0]].Teams[this.HomeSelection.SelectedCursor[1]].Name,
                string.Empty);

            AsyncOperation task = Application.LoadLevelAsync(NextSceneToLoad.ToString());
            // Polls once per frame until the scene has finished loading.
            while (!task.isDone)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Steps the inner enumerator by hand, one frame per step. Any value it yields, such as a
        /// wait instruction, is dropped rather than honoured.
        /// </summary>
        private IEnumerator LoadTeams()
        {
            IEnumerator homeTask = this.HomeSelection.InitializeTeams(AppData.Leagues);
            while (homeTask.MoveNext())
            {
                yield return null;
            }
        }

        protected override void CommonUpdate()
        {
            base.CommonUpdate();

            // Right and Left swipe teams, Up picks at random and Down switches league; only one of
            // these fires per frame.
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                SoundController.PlayButtonClick(ButtonType.Switch);
                this.HomeSelection.ButtonSwipeTeams(true);
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                SoundController.PlayButtonClick(ButtonType.Switch);
                this.HomeSelection.ButtonSwipeTeams(false);
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                SoundController.PlayButtonClick(ButtonType.Switch);
                this.HomeSelection.ButtonRandom();
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                SoundController.PlayButtonClick(ButtonType.Switch);
                this.HomeSelection.ButtonSwitchLeague();
            }
        }
    }
}
