/*
 * Lets the player edit their profile and then either keep or undo the edits when leaving.
 * Initialize takes deep copies of the player's inventory and stats, plus the name, before any edit
 * is made. Deactivate asks DataChanged whether the name or stats differ from that snapshot, and if
 * they do it saves through CareerService.SaveUserPlayer. A failed save opens a dialog whose Retry
 * runs ActionSave and whose Cancel runs CancelChanges, which restores the snapshot. Each
 * successful exit runs RegistredActionBack unless it is skipped, deactivates the active tabs,
 * re-enables the ProfileBar button that Initialize disabled, and hides the panel.
 */
using Allemex.Minifootball;
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Menu;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The script for the profile panel. Includes the verification methods binded into the save, cancel and back
/// actions.
/// </summary>
namespace Allemex.Minifootball.Menu.Panel
{
    public class PanelProfileController : PartialScene
    {
        // Variables to bakup the saved data
        private Allemex.Minifootball.Model.Inventory inventoryBackup;

        private string nameBackup;

        private Allemex.Minifootball.Model.Stats statsBackup;

        /// <summary>
        /// The snapshot has to be taken here, before any editing, because DataChanged compares
        /// against it and RoutineCancelChanges restores from it.
        /// </summary>
        protected override IEnumerator Initialize()
        {
            float taskTime = Time.time;
            // Backup the updated variables
            inventoryBackup = Utils.DeepCopy(AppData.Career.Player.Inventory);
            statsBackup = Utils.DeepCopy(AppData.Career.Player.Stats);
            nameBackup = AppData.Career.Player.Name;
            // The profile bar button stays disabled while this panel is open, and
            // PrivateActionBack turns it back on. GameObject.Find returns null when no active
            // object has that name, which is why the reference is checked first.
            GameObject bar = GameObject.Find("ProfileBar");
            if (!object.ReferenceEquals(bar, null))
            {
                bar.GetComponent<Button>().interactable = false;
            }
            // The method yields one frame only if the work so far took longer than
            // AppData.ROUTINE_TASK_TIME_LIMIT.
            if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
            {
                taskTime = Time.time;
                yield return null;
            }
        }
    public override IEnumerator Deactivate(bool skipRegistredBack = false)
    {
      isLoading = true;
                    LoadingController.ShowLoading("Loading");
      // Yielding one frame lets the loading overlay draw before the change check and the save
      // start.
      yield return null;
      // Verify changed data in order to register the proper back action binded to the top back button
      bool saveDone = true;
      if (DataChanged())
        {
        Debug.Log("SAVE BEFORE EXIT " + this.name);
        LoadingController.ShowLoading("LoadingLabelSaving");
        yield return null;
                // The save enumerator is advanced by hand, one step per frame, and once MoveNext
                // returns false, task.Current holds the final Result.
                IEnumerator<Result> task = AppData.CareerService.SaveUserPlayer(AppData.Career.Player);
                while (task.MoveNext())
                {
                    yield return null;
                }
                // On failure saveDone stays false, so the exit steps below are skipped and the
                // panel stays active until the player picks Retry or Cancel in the dialog.
                if (task.Current.Failed)
                {
          saveDone = false;
                    DialogController.Instance.ShowDialog("DialogContentSaveFail", "Sorry", ActionSave, CancelChanges, "Retry", "Cancel", true);
        }
      }
      if(saveDone)
      {
        Debug.Log("SKIP SAVE BEFORE EXIT " + this.name);

        // With skipRegistredBack true the registered back action is not run, and the tabs are
        // deactivated with true for the same reason.
        if (!skipRegistredBack)
        {
          RegistredActionBack();
        }

        for (int t = 0; t < tabs.Length; t++)
        {
          if (tabs[t].isActiveAndEnabled)
          {
            yield return StartCoroutine(tabs[t].Deactivate(true));
          }
        }
        yield return StartCoroutine(PrivateActionBack());

        isLoading = false;
        gameObject.SetActive(false); 
              // This check runs only after a save that succeeded or was not needed. If the
              // preference key is present, the achievement is unlocked and the key is deleted, so
              // it is unlocked once each time the key is set.
              if(PreferencesManager.Instance.HasKey("playerNameChanged"))
              {
                  AppData.Achievements.Unlock(Achievements.PlayerNameChanged);
                  PreferencesManager.Instance.DeleteKey("playerNameChanged");
              }
      }
    }

        // Back action, undo changes and come back to parent screen
        private void CancelChanges()
        {
            StartCoroutine(RoutineCancelChanges());
        }

        IEnumerator RoutineCancelChanges()
        {
        LoadingController.ShowLoading("Loading");
        yield return null;
            // Undo changes, reset to last saved data 
            AppData.Career.Player.Inventory = Utils.DeepCopy(inventoryBackup);
            AppData.Career.Player.Name = Utils.DeepCopy(nameBackup);
            AppData.Career.Player.Stats = Utils.DeepCopy(statsBackup);

            // CareerDataChanged is called only after all three fields are restored, so it sees the
            // restored values.
            AppData.Career.CareerDataChanged();
            RegistredActionBack();
        for (int t = 0; t < tabs.Length; t++)
        {
          if (tabs[t].isActiveAndEnabled)
          {
            yield return StartCoroutine(tabs[t].Deactivate(true));
          }
        }
        yield return StartCoroutine(PrivateActionBack());

        isLoading = false;
        gameObject.SetActive(false);
        }

        // Verify if changes was made in the player data
        private bool DataChanged()
        {
            // This relies on Initialize having filled the snapshot fields.
            if (!nameBackup.Equals(AppData.Career.Player.Name))
            {
                return true;
            }

            // Sum is compared first. The per-stat checks below then catch edits that keep the
            // total the same, for example Shoot +1 and Speed -1.
            if (statsBackup.Sum != AppData.Career.Player.Stats.Sum)
            {
                return true;
            }

            if (statsBackup.Shoot != AppData.Career.Player.Stats.Shoot)
            {
                return true;
            }
            else if (statsBackup.Speed != AppData.Career.Player.Stats.Speed)
            {
                return true;
            }
            else if (statsBackup.Jump != AppData.Career.Player.Stats.Jump)
            {
                return true;
            }
            else if (statsBackup.Stamina != AppData.Career.Player.Stats.Stamina)
            {
                return true;
            }
            return false;
        }

        protected override IEnumerator PrivateActionBack()
        {
            GameObject bar = GameObject.Find("ProfileBar");
            if (!object.ReferenceEquals(bar, null))
            {
                bar.GetComponent<Button>().interactable = true;
            }
                yield break;
        }

    // Save the player data and leave the panel on success
    private void ActionSave()
        {
            StartCoroutine(SavePlayerData());
        }

        IEnumerator SavePlayerData()
        {
        Debug.Log("SAVE BEFORE EXIT " + this.name);
        LoadingController.ShowLoading("LoadingLabelSaving");
        yield return null;
            IEnumerator<Result> task = AppData.CareerService.SaveUserPlayer(AppData.Career.Player);
            while (task.MoveNext())
            {
                yield return null;
            }
            // Retry in this dialog calls ActionSave again, which starts a new SavePlayerData
            // coroutine.
            if (task.Current.Failed)
            {
                DialogController.Instance.ShowDialog("DialogContentSaveFail", "Sorry", ActionSave, CancelChanges, "Retry", "Cancel", true);
            }
            else
            {
                // At most one analytics event is logged, for the first changed stat in the order
                // Jump, Shoot, Speed. A change to Stamina alone logs nothing.
                if (statsBackup.Jump != AppData.Career.Player.Stats.Jump)
                {
                    Analytics.LogEvent("Stats", "Changed Jump", string.Empty);
                }
                else if (statsBackup.Shoot != AppData.Career.Player.Stats.Shoot)
                {
                    Analytics.LogEvent("Stats", "Changed Shoot", string.Empty);
                }
                else if (statsBackup.Speed != AppData.Career.Player.Stats.Speed)
                {
                    Analytics.LogEvent("Stats", "Changed Speed", string.Empty);
                }

                Debug.Log("SKIP SAVE BEFORE EXIT " + this.name);
                RegistredActionBack();
                for (int t = 0; t < tabs.Length; t++)
                {
                    if (tabs[t].isActiveAndEnabled)
                    {
                        yield return StartCoroutine(tabs[t].Deactivate(true));
                    }
                }
                yield return StartCoroutine(PrivateActionBack());

                isLoading = false;
                gameObject.SetActive(false);
            }
        }

        // Just calls the ActionBack again
        private void ProblemCancel()
        {
            ActionBack();
        }

        // Just calls the Save method
        private void ProblemRetry()
        {
            ActionSave();
        }
    }
}
