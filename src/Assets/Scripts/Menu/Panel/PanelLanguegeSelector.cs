/*
 * Lets the user pick a language with tick marks and applies it by saving the settings and
 * reloading the current scene. Only one tick is visible at a time, tracked by _currTick.
 */
namespace Allemex.Minifootball.Menu.Panel
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class PanelLanguegeSelector : PartialScene
    {
        public Image[] selectionTicks;

        private int _currTick;

        protected override IEnumerator Initialize()
        {
            _currTick = AppData.GameData.Settings.LanguageModeIndex;
            foreach (Image img in selectionTicks)
                img.gameObject.SetActive(false);
            // The saved LanguageModeIndex must be a valid index into selectionTicks.
            selectionTicks[_currTick].gameObject.SetActive(true);

            yield return StartCoroutine(base.Initialize());
        }

        public void ButtonSelect(int index)
        {
            ActionSelect(index);
        }

        /// <summary>
        /// Hides the old tick before showing the new one; the index comes from the button and is
        /// not range-checked.
        /// </summary>
        private void ActionSelect(int next)
        {
            selectionTicks[_currTick].gameObject.SetActive(false);
            _currTick = next;
            selectionTicks[_currTick].gameObject.SetActive(true);
        }

        public void ButtonConfirm()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionConfirm();
        }

        private void ActionConfirm()
        {
            // Confirming the language that is already saved just goes back, with no reload.
            if (AppData.GameData.Settings.LanguageModeIndex == _currTick)
                ActionBack();
            else
            {
                AppData.GameData.Settings.LanguageModeIndex = _currTick;
                AppData.GameData.Settings.SaveSettings();
                LoadingController.ShowLoading("Loading");
                PreferencesManager.Instance.SaveChangesToPreferences();
                AppData.ReloadLanguage();
                // Reloading the current scene rebuilds it with the new language.
                Application.LoadLevel(Application.loadedLevel);
            }
        }
    }
}
