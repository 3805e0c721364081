/*
 * Reads the settings, strings and leagues on AppData, keeps the screen from sleeping, lets the app
 * keep running in the background, then loads the next scene (Loader by default).
 */
using System.Collections;
using Allemex.Minifootball.Menu;
using UnityEngine;

namespace Allemex.Minifootball.Scenes
{
    public class PreLoaderController : MainScene
    {
        public Scene nextSceneToLoad = Scene.Loader;

        protected override IEnumerator RoutineActivate()
        {
            var soundSettings = AppData.GameData.Settings;
            var lStrings = AppData.Strings;
            var lLeagues = AppData.Leagues;
            
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.runInBackground = true;
            
            var task = Application.LoadLevelAsync(nextSceneToLoad.ToString());
            while (!task.isDone)
            {
                yield return null;
            }
        }
    }
}
