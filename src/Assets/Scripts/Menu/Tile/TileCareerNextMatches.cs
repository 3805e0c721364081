/*
 * Fills a career menu tile with the player's upcoming unplayed league matches, or switches it to a
 * friendly view or a qualification-progress view. LoadData is a coroutine that picks the view: a
 * locked server status gives the friendly view, a professional player gets the match rows, and
 * anyone else gets the qualification bar. While building the match rows it yields one frame
 * whenever the current slice has run longer than AppData.ROUTINE_TASK_TIME_LIMIT. A handler for
 * TimeController's times-up event is added on enable and removed on disable, and it switches to
 * the friendly view unless that view is already showing.
 */
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Model;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Menu.Tile
{
    public class TileCareerNextMatches : TileCareer
    {
        public GameObject table;
        public GameObject qualify;
        public GameObject imageFriendly;

        public GameObject Row1HomeTeam;
        public GameObject Row1AwayTeam;
        public GameObject Row2HomeTeam;
        public GameObject Row2AwayTeam;
        public GameObject Row1;
        public GameObject Row2;
        public Text labelRow1Player1;
        public Text labelRow1Player2;
        public Text labelRow2Player1;
        public Text labelRow2Player2;

        public Image barFiller;
        public Text barValue;
        public Text labelPoints;

        /// <summary>
        /// Set by ShowFriendly and cleared by HideFriendly, so the times-up handler can skip
        /// rebuilding a friendly view that is already up.
        /// </summary>
        private bool inFriendly;

        protected override void ActionOnEnable()
        {
            // Because the handler is removed again in ActionOnDisable, a disabled tile does not
            // react to times-up events.
            TimeController.Instance.RaiseTimesUpEvent += Instance_OnTimesUpEvent;
            base.ActionOnEnable();
        }

        protected override void ActionOnDisable()
        {
            TimeController.Instance.RaiseTimesUpEvent -= Instance_OnTimesUpEvent;
            // Only the two match branches of LoadData set loaded to true, and it is cleared here.
            loaded = false;
            base.ActionOnDisable();
        }

        private void Instance_OnTimesUpEvent()
        {
            if (!inFriendly)
                ShowFriendly();
        }

        /// <summary>
        /// taskTime marks the start of the current time slice. Each yield check compares elapsed
        /// Time.time against the limit and resets taskTime after yielding.
        /// </summary>
        protected override IEnumerator LoadData()
        {
            float taskTime = Time.time;
            if (AppData.Career.ServerStatus.IsLocked)
            {
                ShowFriendly();
                yield break;
            }
            if (AppData.Career.Player.IsProfessional == true)
            {
                // Where clause and ToArray keep the order of MyMatches, so the first unplayed
                // entries are the ones shown.
                var matches = AppData.Career.League.MyMatches.Where(p => !p.IsPlayed).ToArray();

                // With no unplayed matches, the tile falls back to the friendly view.
                if (matches == null || matches.Length == 0)
                {
                    Debug.LogWarning("point 3");
                    ShowFriendly();
                }
                else
                    if (matches.Length == 1)
                {
                    matches = new CareerMatch[] { matches[0] };
                    var enemy1 = matches[0].HomePlayer;
                    var enemy2 = matches[0].AwayPlayer;

                    // An entry whose Id matches the career player is swapped for
                    // AppData.Career.Player, so the player's own name and kits come from the
                    // career player object.
                    if (enemy1.Id == AppData.Career.Player.Id)
                        enemy1 = AppData.Career.Player;

                    if (enemy2.Id == AppData.Career.Player.Id)
                        enemy2 = AppData.Career.Player;

                    labelRow1Player1.text = enemy1.Name;
                    labelRow1Player2.text = enemy2.Name;

                    Utils.BuildProfilePlayerViewFromModelOnlyKitsUI(Row1HomeTeam.transform, enemy1.Inventory);
                    Utils.BuildProfilePlayerViewFromModelOnlyKitsUI(Row1AwayTeam.transform, enemy2.Inventory);

                    // If building the kit views used up the time slice, the coroutine yields one
                    // frame and starts a new slice.
                    if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
                    {
                        taskTime = Time.time;
                        yield return null;
                    }

                    // With a single match, only the first row is shown.
                    Row1.SetActive(true);
                    Row2.SetActive(false);
                    imageFriendly.SetActive(false);
                    table.SetActive(true);
                    qualify.SetActive(false);

                    loaded = true;
                    HideLoading(true);

                    if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
                    {
                        taskTime = Time.time;
                        yield return null;
                    }
                }
                else
                {
                    // Only the first two unplayed matches are shown. The career player fills the
                    // home side of both rows and each match's AwayPlayer fills the opponent side.
                    // The one-match branch instead uses both sides as stored.
                    matches = new CareerMatch[] { matches[0], matches[1] };
                    var enemy1 = matches[0].AwayPlayer;
                    var enemy2 = matches[1].AwayPlayer;

                    labelRow1Player1.text = AppData.Career.Player.Name;
                    labelRow1Player2.text = enemy1.Name;
                    labelRow2Player1.text = AppData.Career.Player.Name;
                    labelRow2Player2.text = enemy2.Name;

                    Utils.BuildProfilePlayerViewFromModelOnlyKitsUI(Row1HomeTeam.transform, AppData.Career.Player.Inventory);
                    Utils.BuildProfilePlayerViewFromModelOnlyKitsUI(Row1AwayTeam.transform, enemy1.Inventory);
                    Utils.BuildProfilePlayerViewFromModelOnlyKitsUI(Row2HomeTeam.transform, AppData.Career.Player.Inventory);
                    Utils.BuildProfilePlayerViewFromModelOnlyKitsUI(Row2AwayTeam.transform, enemy2.Inventory);

                    if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
                    {
                        taskTime = Time.time;
                        yield return null;
                    }

                    Row1.SetActive(true);
                    Row2.SetActive(true);
                    imageFriendly.SetActive(false);
                    table.SetActive(true);
                    qualify.SetActive(false);
                    loaded = true;
                    HideLoading(true);

                    if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
                    {
                        taskTime = Time.time;
                        yield return null;
                    }
                }
            }
            else
            {
                // A player who is not professional sees progress toward the qualification score.
                HideFriendly();
                Row1.SetActive(false);
                Row2.SetActive(false);
                // The ratio is score over qualification score, so 30 of 120 gives 0.25.
                barFiller.fillAmount = (float)AppData.Career.Player.Statistics.Score / (float)AppData.GameData.GameParams.QualificationScore;
                // The text is capped at 100% once the score reaches the threshold. Otherwise 30 of
                // 120 prints "25%", and a non-whole ratio prints with default float formatting, so
                // 1 of 3 gives "33.33333%".
                barValue.text = string.Format("{0}%", AppData.Career.Player.Statistics.Score >= AppData.GameData.GameParams.QualificationScore ? 100.0f : ((float)AppData.Career.Player.Statistics.Score / (float)AppData.GameData.GameParams.QualificationScore * 100.0f));
                // Below the threshold, the format string receives the score as {0} and the
                // qualification score as {1}.
                labelPoints.text = AppData.Career.Player.Statistics.Score >= AppData.GameData.GameParams.QualificationScore ? AppData.Strings.Labels["InQualificationQualifed"] : string.Format(AppData.Strings.Labels["InQualificationScore"], AppData.Career.Player.Statistics.Score, AppData.GameData.GameParams.QualificationScore);
                qualify.SetActive(true);
                HideLoading(true);
            }
            yield break;
        }

        /// <summary>
        /// Called from LoadData and from the times-up handler. It hides both match rows, the table
        /// and the qualification panel, and shows the friendly image.
        /// </summary>
        private void ShowFriendly()
        {
            inFriendly = true;
            // The title Text is taken from the first child of Body.
            Body.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels["CareerDialogTitleFriendly"].ToUpper();
            Row1.gameObject.SetActive(false);
            Row2.gameObject.SetActive(false);
            imageFriendly.SetActive(true);
            table.SetActive(false);
            qualify.SetActive(false);
        }

        private void HideFriendly()
        {
            inFriendly = false;
            // Restores the title from the label keyed by the tile's string form.
            Body.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels[tile.ToString()].ToUpper();
            imageFriendly.SetActive(false);
        }
    }
}
