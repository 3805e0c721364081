/*
 * Declares the UI operations for announcing an unlocked Achievement, either as a popup or as a
 * panel. It also toggles a big popup and reports the current Scene.
 */
using Allemex.Minifootball;
using Allemex.Minifootball.Controller;
using Allemex.Minifootball.Util;
using Allemex.Minifootball.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Controller.Common
{
    public interface IAchievementPopupController
    {
        void ShowAchievmentUnlockedPopup(Achievement achievement);
        void ShowAchievmentUnlockedPanel(Achievement foreMost);
        void ShowPopupBig(bool showFlag);
        Scene GetCurrentScene();
    }
}
