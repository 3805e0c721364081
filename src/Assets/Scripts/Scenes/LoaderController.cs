/*
 * Picks the scene to load after startup and loads it asynchronously: the inspector value (Menu by
 * default), or First when no favorite team has been saved. If the wrapper has started and reports
 * no splash is needed, loading begins at once; otherwise a full-screen intro movie plays first.
 */
using System.Collections;
using Allemex.Minifootball.Menu;
using UnityEngine;

namespace Allemex.Minifootball.Scenes
{
    public class LoaderController : MainScene
    {
        private bool animationDone;
        public Scene nextSceneToLoad = Scene.Menu;

        protected override IEnumerator RoutineActivate()
        {
            // This branch skips the intro movie; both branches then run the same overlay, scene
            // log, target check and load.
            if (LeanplumWrapper.learnplumStarted && !LeanplumWrapper.Instance.shouldLoadSplash)
            {
                LoadingController.Instance.Show("LoadingLabelLoading");
                yield return null;
                Analytics.LogScene(scene);

                // Without a saved "favoriteteamkey", the target changes from the inspector value
                // to Scene.First.
                if (!PreferencesManager.Instance.HasKey("favoriteteamkey"))
                {
                    nextSceneToLoad = Scene.First;
                }

                var task = Application.LoadLevelAsync(nextSceneToLoad.ToString());
                while (!task.isDone)
                {
                    yield return null;
                }
            }
            else
            {
                // The movie file depends on the sound setting, and CancelOnInput lets a touch end
                // it early.
                if (AppData.GameData.Settings.CurrentSoundMode == SoundMode.Off)
                {
                    Handheld.PlayFullScreenMovie("IntroSound.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
                }
                else
                {
                    Handheld.PlayFullScreenMovie("Intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
                }
                LoadingController.Instance.Show("LoadingLabelLoading");
                yield return null;
                Analytics.LogScene(scene);

                if (!PreferencesManager.Instance.HasKey("favoriteteamkey"))
                {
                    nextSceneToLoad = Scene.First;
                }

                var task = Application.LoadLevelAsync(nextSceneToLoad.ToString());
                while (!task.isDone)
                {
                    yield return null;
                }
            }
        }
    }
}
