/*
 * Shows the loading overlay, waits one frame, activates this scene's first panel, then hides the
 * overlay.
 */
using Allemex.Minifootball.Menu;
using System.Collections;
using UnityEngine;

namespace Allemex.Minifootball.Scenes
{
    public class FirstRunController : MainScene
    {
        protected override IEnumerator RoutineActivate()
        {
            LoadingController.ShowLoading("Loading");
            yield return null;
            ActivatePanel(0);
            LoadingController.HideLoading();
            yield return null;
        }
    }
}
