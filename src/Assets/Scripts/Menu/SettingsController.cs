/*
 * Shows and edits the game settings held in AppData.GameData.Settings. Each click handler asks
 * Settings to change a value, updates its label from the localized string table and logs an
 * analytics event. It then saves the whole settings object as a string under settingskey. OnEnable
 * rebuilds every label, so the panel matches the stored values each time it is shown. Changing the
 * language instead reloads the strings and the current scene.
 */
using Allemex.Minifootball.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Menu
{
    public class SettingsController : MonoBehaviour
    {
        public Text soundText;
        public Text matchTimeText;
        public Text difficultyText;
        public Text radarText;
        public Text languageText;

        void OnEnable()
        {
            RefreshAll();
        }

        void RefreshAll()
        {
            // Enum values are turned into strings and used as label keys, so each enum name needs
            // a matching entry in the labels table.
            soundText.text = AppData.Strings.Labels[AppData.GameData.Settings.CurrentSoundMode.ToString()];
            matchTimeText.text = string.Format("{0} {1}", AppData.GameData.Settings.CurrentMatchTime, AppData.Strings.Labels["Seconds"]);
            difficultyText.text = AppData.Strings.Labels[AppData.GameData.Settings.CurrentDifficultyMode.ToString()];
            radarText.text = AppData.GameData.Settings.RadarIsDisabled ? AppData.Strings.Labels["Off"] : AppData.Strings.Labels["On"];
            languageText.text = AppData.Strings.Labels[AppData.GameData.Settings.Language.ToString()];
        }

        public void OnClickChangeSound(bool next)
        {
            // The new mode decides playback: FxMusic plays music and sound, Fx stops music but
            // keeps sound, and Off stops both.
            AppData.GameData.Settings.ChangeSoundMode(next);
            // Change Sound contol

            if (AppData.GameData.Settings.CurrentSoundMode == SoundMode.FxMusic)
            {
                SoundController.PlayMusic();
                SoundController.PlaySound();
            }
            if (AppData.GameData.Settings.CurrentSoundMode == SoundMode.Fx)
            {
                SoundController.StopMusic();
                SoundController.PlaySound();
            }

            if (AppData.GameData.Settings.CurrentSoundMode == SoundMode.Off)
            {
                SoundController.StopMusic();
                SoundController.StopSound();
            }

            soundText.text = AppData.Strings.Labels[AppData.GameData.Settings.CurrentSoundMode.ToString()];
            
            Analytics.LogEvent("Settings", "Change Sound Mode", AppData.GameData.Settings.CurrentSoundMode.ToString());

            // Each handler saves right after its change instead of waiting for the panel to close.
            SaveSettings();
        }


        public void OnClickChangeMatchTime(bool next)
        {
            AppData.GameData.Settings.ChangeMatchTime(next);
            matchTimeText.text = string.Format("{0} {1}", AppData.GameData.Settings.CurrentMatchTime, AppData.Strings.Labels["Seconds"]);

            Analytics.LogEvent("Settings", "Change Time", AppData.GameData.Settings.CurrentMatchTime.ToString());

            SaveSettings();
        }

        public void OnClickChangeDifficulty(bool next)
        {
            AppData.GameData.Settings.ChangeDifficultyMode(next);
            difficultyText.text = AppData.Strings.Labels[AppData.GameData.Settings.CurrentDifficultyMode.ToString()];
            // The flag is only ever set to true here, never cleared.
            if (!AppData.IsDifficultyChanged) AppData.IsDifficultyChanged = true;

            Analytics.LogEvent("Settings", "Change Difficulty", AppData.GameData.Settings.CurrentDifficultyMode.ToString());

            SaveSettings();
        }

        public void OnClickChangeRadar(bool next)
        {
            // The next argument is ignored, because radar is a plain on/off toggle.
            AppData.GameData.Settings.RadarIsDisabled = !AppData.GameData.Settings.RadarIsDisabled;
            radarText.text = AppData.GameData.Settings.RadarIsDisabled ? AppData.Strings.Labels["Off"] : AppData.Strings.Labels["On"];

            // The logged value is the localized label text, so it differs with the current
            // language.
            Analytics.LogEvent("Settings", "Change Radar", radarText.text);

            SaveSettings();
        }

        public void OnClickChangeLanguage(bool isRight)
        {
            // Order matters here. Settings are saved with the new language before the string
            // tables are reloaded and the scene restarts, so the reloaded scene reads the new
            // choice.
            AppData.GameData.Settings.ChangeLanguage(isRight);
            LoadingController.ShowLoading("Loading");
            SaveSettings();

            AppData.ReloadLanguage();
            // Reloading the current level rebuilds every menu with the newly loaded strings.
            Application.LoadLevel(Application.loadedLevel);
        }


        public void OnCLickAbout()
        {

        }

        public void OnClickHelp()
        {
            
        }

        public void OnClickMore()
        {
            
        }
        void SaveSettings()
        {
            // The string form of the whole settings object is stored under a single key.
            PreferencesManager.Instance.SetString("settingskey", AppData.GameData.Settings.ToString());
        }
    }
}
