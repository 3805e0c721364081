/*
 * Drives the profile settings tile: it shows the career player's name, unspent skill points and
 * stat rows, and lets the user edit the name or move single stats up or down by one. LoadTile
 * starts the LoadData coroutine, which fills the fields and attaches the two name handlers. The
 * public ButoonPlus and ButoonMinus entry points play a click and then route to IncreaseStats or
 * DecreaseStats. All state lives on AppData.Career.Player, so every accepted change ends with
 * CareerDataChanged, and every stat change also refreshes the affected row and the points label.
 */
namespace Allemex.Minifootball.Menu.Tile
{
    using Allemex.Minifootball.Career;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using Allemex.Minifootball.Model;
    using Allemex.Minifootball.Menu.Part;

    internal class TileProfileSettings : TileController
    {
        public InputField playerName;
        public Text points;
        public StatViewController playerStatsView;
        /// <summary>
        /// Shown whenever a name shorter than three characters is entered, and hidden again once a
        /// valid name is stored.
        /// </summary>
        public Text labelTooShort;
    

        public override void LoadTile()
        {
            StartCoroutine(LoadData());
        }

        /// <summary>
        /// Yields one frame after ShowLoading before touching the UI, then yields once more only if
        /// the elapsed time since taskTime exceeds AppData.ROUTINE_TASK_TIME_LIMIT.
        /// </summary>
        private IEnumerator LoadData()
        {
            ShowLoading();
            yield return null;
            float taskTime = Time.time;

            // Clearing the listeners before re-adding them keeps repeated LoadTile calls from
            // stacking duplicate handlers. Assigning the text while no listener is attached keeps
            // the stored name from being fed back into the change handlers.
            playerName.onEndEdit.RemoveAllListeners();
            playerName.onValueChange.RemoveAllListeners();
            playerName.text = AppData.Career.Player.Name;
            playerName.onEndEdit.AddListener(OnPlayerNameChangeEnded);
            playerName.onValueChange.AddListener(OnPlayerNameChanged);
            // The label is the point count, a space, then the localized "Points" text, so 7 points
            // gives "7" followed by that text. The same format is rebuilt after every stat change.
            points.text = string.Empty + AppData.Career.Player.SkillPoints + " " + AppData.Strings.Labels["Points"];
            if(Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
            {
                taskTime = Time.time;
                yield return null;
            }
            // Each row is drawn from the base stat together with the values of the equipped face
            // and boot items.
            playerStatsView.RefreshView(AppData.Career.Player.Stats,  
                                        AppData.Career.Player.Inventory.Face.CurrentItemAddres, 
                                        AppData.Career.Player.Inventory.Boot.CurrentItemAddres);
            HideLoading(true);
            yield return null;
        }

        /// <summary>
        /// Raises one stat by one. statNumb is compared with the StatsParts values, and any number
        /// other than Speed, Stamina or Jump falls to the default branch and raises Shoot. Nothing
        /// changes when SkillPoints is exactly zero or the chosen stat already equals 100. For
        /// example, Speed at 100 returns before the label refresh, the save and the achievement
        /// unlock.
        /// </summary>
        private void IncreaseStats(int statNumb)
        {
            if (NoMoreSkillPoints(AppData.Career.Player.SkillPoints))
                return;
            switch (statNumb)
            {
                case (int)StatsParts.Speed:
                    if (StatIsFull(AppData.Career.Player.Stats.Speed))
                        return;
                    else
                    {
                        AppData.Career.Player.Stats.Speed += 1;
                        playerStatsView.RefreshRow(StatsParts.Speed, AppData.Career.Player.Stats.Speed,
                                                   AppData.Career.Player.Inventory.Face.CurrentItemAddres.Speed, 
                                                   AppData.Career.Player.Inventory.Boot.CurrentItemAddres.Speed);
                    }
                    break;
                case (int)StatsParts.Stamina:
                    if (StatIsFull(AppData.Career.Player.Stats.Stamina))
                        return;
                    else
                    {
                        AppData.Career.Player.Stats.Stamina += 1;
                        playerStatsView.RefreshRow(StatsParts.Stamina, AppData.Career.Player.Stats.Stamina,
                                                   AppData.Career.Player.Inventory.Face.CurrentItemAddres.Stamina, 
                                                   AppData.Career.Player.Inventory.Boot.CurrentItemAddres.Stamina);
                    }
                    break;
                case (int)StatsParts.Jump:
                    if (StatIsFull(AppData.Career.Player.Stats.Jump))
                        return;
                    else
                    {
                        AppData.Career.Player.Stats.Jump += 1;
                        playerStatsView.RefreshRow(StatsParts.Jump, AppData.Career.Player.Stats.Jump,
                                                   AppData.Career.Player.Inventory.Face.CurrentItemAddres.Jump, 
                                                   AppData.Career.Player.Inventory.Boot.CurrentItemAddres.Jump);
                    }
                    break;
                default:
                    if (StatIsFull(AppData.Career.Player.Stats.Shoot))
                        return;
                    else
                    {
                        AppData.Career.Player.Stats.Shoot += 1;
                        playerStatsView.RefreshRow(StatsParts.Shoot, AppData.Career.Player.Stats.Shoot,
                                                   AppData.Career.Player.Inventory.Face.CurrentItemAddres.Shoot, 
                                                   AppData.Career.Player.Inventory.Boot.CurrentItemAddres.Shoot);
                    }
                    break;
            }
            // Reached only after a stat was actually raised, so the save and the UpgradeStats
            // unlock happen only on a click that changed a value.
            points.text = string.Empty + AppData.Career.Player.SkillPoints + " " + AppData.Strings.Labels["Points"];
            AppData.Career.CareerDataChanged();
            AppData.Achievements.Unlock(AchievementType.UpgradeStats);
        }

        /// <summary>
        /// Mirror of IncreaseStats that lowers one stat by one with a floor of zero, again treating
        /// any unknown statNumb as Shoot. It checks no skill points and unlocks no achievement, and
        /// a stat already at zero returns before the label refresh and save.
        /// </summary>
        private void DecreaseStats(int statNumb)
        {
            switch (statNumb)
            {
                case (int)StatsParts.Speed:
                    if (StatIsZero(AppData.Career.Player.Stats.Speed))
                        return;
                    else
                    {
                        AppData.Career.Player.Stats.Speed -= 1;
                        playerStatsView.RefreshRow(StatsParts.Speed, AppData.Career.Player.Stats.Speed,
                                                   AppData.Career.Player.Inventory.Face.CurrentItemAddres.Speed, 
                                                   AppData.Career.Player.Inventory.Boot.CurrentItemAddres.Speed);
                    }
                    break;
                case (int)StatsParts.Stamina:
                    if (StatIsZero(AppData.Career.Player.Stats.Stamina))
                        return;
                    else
                    {
                        AppData.Career.Player.Stats.Stamina -= 1;
                        playerStatsView.RefreshRow(StatsParts.Stamina, AppData.Career.Player.Stats.Stamina,
                                                   AppData.Career.Player.Inventory.Face.CurrentItemAddres.Stamina, 
                                                   AppData.Career.Player.Inventory.Boot.CurrentItemAddres.Stamina);
                    }
                    break;
                case (int)StatsParts.Jump:
                    if (StatIsZero(AppData.Career.Player.Stats.Jump))
                        return;
                    else
                    {
                        AppData.Career.Player.Stats.Jump -= 1;
                        playerStatsView.RefreshRow(StatsParts.Jump, AppData.Career.Player.Stats.Jump,
                                                   AppData.Career.Player.Inventory.Face.CurrentItemAddres.Jump, 
                                                   AppData.Career.Player.Inventory.Boot.CurrentItemAddres.Jump);
                    }
                    break;
                default:
                    if (StatIsZero(AppData.Career.Player.Stats.Shoot))
                        return;
                    else
                    {
                        AppData.Career.Player.Stats.Shoot -= 1;
                        playerStatsView.RefreshRow(StatsParts.Shoot, AppData.Career.Player.Stats.Shoot,
                                                   AppData.Career.Player.Inventory.Face.CurrentItemAddres.Shoot, 
                                                   AppData.Career.Player.Inventory.Boot.CurrentItemAddres.Shoot);
                    }
                    break;
            }
       
            points.text = string.Empty + AppData.Career.Player.SkillPoints + " " + AppData.Strings.Labels["Points"];
            AppData.Career.CareerDataChanged();
        }

        /// <summary>
        /// Public click entry points that take the stat number as an int. The click sound plays
        /// even when the change is then refused.
        /// </summary>
        public void ButoonPlus(int statNumb)
        {
            SoundController.PlayButtonClick(ButtonType.Click);
            IncreaseStats(statNumb);
        }

        public void ButoonMinus(int statNumb)
        {
            SoundController.PlayButtonClick(ButtonType.Click);
            DecreaseStats(statNumb);
        }

        /// <summary>
        /// True only for exactly zero; a negative count returns false.
        /// </summary>
        private bool NoMoreSkillPoints(int skillPoints)
        {
            if (skillPoints == 0)
                return true;
            return false;
        }

        /// <summary>
        /// A stat counts as full only at exactly 100, the bound IncreaseStats keeps because it
        /// steps by one.
        /// </summary>
        private bool StatIsFull(int statScore)
        {
            if (statScore == 100)
                return true;
            return false;
        }

        private bool StatIsZero(int statScore)
        {
            if (statScore == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Runs on every edit. Once the text has at least three characters and differs from the
        /// stored name, the name is stored and saved, the playerNameChanged preference is set to 1,
        /// and an analytics event is logged. For example, typing "Al" shows labelTooShort and
        /// stores nothing, while "Ale" is stored at once.
        /// </summary>
        public void OnPlayerNameChanged(string value)
        {
            if (value.Length >= 3)
            {
                if (AppData.Career.Player.Name.Equals(value))
                    return;
                AppData.Career.Player.Name = playerName.text;
                AppData.Career.CareerDataChanged();
                PreferencesManager.Instance.SetInt("playerNameChanged", 1);
                labelTooShort.gameObject.SetActive(false);
                Analytics.LogEvent("Player", "Change Name", string.Empty);
            }
            else
                labelTooShort.gameObject.SetActive(true);
        }

        /// <summary>
        /// Runs when editing finishes. A new valid name is stored and unlocks the ChangeYourName
        /// achievement. A text of fewer than three characters is replaced by the stored name, so a
        /// cleared field reverts to the last accepted name.
        /// </summary>
        public void OnPlayerNameChangeEnded(string value)
        {
            if (value.Length >= 3)
            {
                if (AppData.Career.Player.Name.Equals(value))
                    return;
                AppData.Career.Player.Name = playerName.text;
                AppData.Career.CareerDataChanged();
                AppData.Achievements.Unlock((int)AchievementItem.ChangeYourName);
                labelTooShort.gameObject.SetActive(false);
            }
            else
            {
                playerName.text = AppData.Career.Player.Name;
                labelTooShort.gameObject.SetActive(true);
            }
        }
    }
}
