/*
 * Fills a career dialog's title and text from how the player's last run ended, then records that
 * the result was shown. RoutineActivate sets a shared AppData flag, shows a loading overlay and
 * closes any open hint dialog. It then picks one of five outcomes (newcomer, new entry, held,
 * relegated, promoted) from the professional flag and two league indexes, and writes the labels.
 * Next it calls MarkLastRunInfo, which marks the run info as displayed and saves it through Parse.
 * PrivateActionBack clears the shared flag before the base back routine runs.
 */
namespace Allemex.Minifootball.Menu.Panel
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class PanelCareerDialog : PartialScene
    {
        public Text labelTitle;

        public Text labelContent;

        public GameObject star;

        protected override IEnumerator RoutineActivate()
        {
            // Set before the first yield, so the flag is already true while the routine waits on
            // later frames.
            AppData.CareerDialogIsActive = true;
            LoadingController.ShowLoading("Loading");
            // Waits one frame so the loading overlay can appear before the work below.
            yield return null;

            if (HintDialogController.Instance.HintDialogIsActive)
            {
                HintDialogController.Instance.ButtonCancel();
            }

            float taskTime = Time.time;
            if (AppData.Career.Player.IsProfessional)
            {
                // A last league index of 0 counts as no earlier league, so the player is told they
                // qualified for the current league.
                if (AppData.Career.Player.LastRunInfo.LastLeagueIndex == 0)
                {
                    print("new");
                    this.labelTitle.text = AppData.Strings.Labels["CareerDialogTitleGood"];
                    this.labelContent.text = string.Format(
                        AppData.Strings.Labels["CareerDialogContentQualify"],
                        Utils.LeagueNumberIntoName(AppData.Career.League.Index));
                }
                else if (AppData.Career.Player.LastRunInfo.LastLeagueIndex == AppData.Career.League.Index)
                {
                    print("held");

                    this.labelTitle.text = AppData.Strings.Labels["CareerDialogTitleNeitral"];
                    this.labelContent.text = string.Format(
                        AppData.Strings.Labels["CareerDialogContentHeld"],
                        Utils.LeagueNumberIntoName(AppData.Career.League.Index));
                }
                else if ((AppData.Career.League.Index / 2) ==
                         AppData.Career.Player.LastRunInfo.LastLeagueIndex)
                {
                    print("relegated");

                    this.labelTitle.text = AppData.Strings.Labels["CareerDialogTitleBad"];
                    this.labelContent.text = string.Format(
                        AppData.Strings.Labels["CareerDialogContentRelegate"],
                        Utils.LeagueNumberIntoName(AppData.Career.Player.LastRunInfo.LastLeagueIndex),
                        AppData.Career.Player.LastRunInfo.LastLeaguePosition + 1,
                        Utils.LeagueNumberIntoName(AppData.Career.League.Index));
                }
                else
                {
                    print("promoted");

                    this.labelTitle.text = AppData.Strings.Labels["CareerDialogTitleGood"];
                    this.labelContent.text = string.Format(
                        AppData.Strings.Labels["CareerDialogContentPromoted"],
                        Utils.LeagueNumberIntoName(AppData.Career.Player.LastRunInfo.LastLeagueIndex),
                        AppData.Career.Player.LastRunInfo.LastLeaguePosition + 1,
                        Utils.LeagueNumberIntoName(AppData.Career.League.Index));
                }
            }
            else
            {
                print("newcomer");

                this.labelTitle.text = AppData.Strings.Labels["CareerDialogTitleGood"];
                this.labelContent.text = AppData.Strings.Labels["CareerDialogContentNewcomer"];
            }

            // Runs every time the dialog opens, whichever branch was taken.
            MarkLastRunInfo();

            // Yields an extra frame only if the label work took longer than the shared limit.
            if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
            {
                taskTime = Time.time;
                yield return null;
            }

            // Moved to the last sibling so it draws above the other children of its parent.
            this.transform.SetAsLastSibling();
            LoadingController.HideLoading();
            yield return null;
        }

        /// <summary>
        /// Marks the run info as displayed in memory, then writes its string form to the Player row
        /// with the career player's Id through Parse. The SaveAsync task is not awaited, so the
        /// dialog goes on whatever the save result.
        /// </summary>
        private void MarkLastRunInfo()
        {
            AppData.Career.Player.LastRunInfo.Displayed = true;

            Parse.ParseObject parseObject = new Parse.ParseObject(DbTable.Player.ToString());
            parseObject.ObjectId = AppData.Career.Player.Id;
            parseObject[TablePlayer.LastRunInfo.ToString()] = AppData.Career.Player.LastRunInfo.ToString();
            parseObject.SaveAsync();
        }

        protected override IEnumerator PrivateActionBack()
        {
            AppData.CareerDialogIsActive = false;
            yield return StartCoroutine(base.PrivateActionBack());
        }
    }
}
