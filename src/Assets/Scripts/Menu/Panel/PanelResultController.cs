/*
 * Shows the result of a finished match: both players' models, either level numbers or flag badges,
 * team names, a win/draw/lose line with the score, an optional stage label, and side-by-side
 * statistic bars. Activate(match, career) stores the match and the mode and then calls the
 * parameterless Activate, and Initialize reads both stored fields. Initialize runs the Show steps
 * in a fixed order and yields a frame between them only when the time since the last yield exceeds
 * AppData.ROUTINE_TASK_TIME_LIMIT. The statistics block is shown only when the match has an away
 * summary. ShowStatisticRow turns each pair of home and away numbers into bar fill amounts and
 * colours.
 */
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Menu;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Menu.Panel
{
    public class PanelResultController : PartialScene
    {
        [SerializeField]
        public GameObject statisticPart;

        [SerializeField]
        public Text ballPossHome;

        [SerializeField]
        public Text shotsHome;

        [SerializeField]
        public Text savesHome;

        [SerializeField]
        public Text throwInHome;

        [SerializeField]
        public Text woodWorkHome;

        [SerializeField]
        public Text ballPossAway;

        [SerializeField]
        public Text shotsAway;

        [SerializeField]
        public Text savesAway;

        [SerializeField]
        public Text throwInAway;

        [SerializeField]
        public Text woodWorkAway;

        [SerializeField]
        public Image sliderBallPossHome;

        [SerializeField]
        public Image sliderShotsHome;

        [SerializeField]
        public Image sliderSavesHome;

        [SerializeField]
        public Image sliderThrowInHome;

        [SerializeField]
        public Image sliderWoodWorkHome;

        [SerializeField]
        public Image sliderBallPossAway;

        [SerializeField]
        public Image sliderShotsAway;

        [SerializeField]
        public Image sliderSavesAway;

        [SerializeField]
        public Image sliderThrowInAway;

        [SerializeField]
        public Image sliderWoodWorkAway;

        [SerializeField]
        public GameObject player1Model;

        [SerializeField]
        public GameObject player2Model;

        [SerializeField]
        public Image badgeHome;

        [SerializeField]
        public Image badgeAway;

        [SerializeField]
        public Text player1Level;

        [SerializeField]
        public Text player2Level;

        [SerializeField]
        public Text homeTeamName;

        [SerializeField]
        public Text AwayTeamName;

        [SerializeField]
        public Text labelStageSummary;

        [SerializeField]
        public Text labelResultSummary;

        [SerializeField]
        public Text labelResultScore;

        /// <summary>
        /// The match is set by the Activate overload below, and every Show step reads it.
        /// </summary>
        Match match;

        /// <summary>
        /// isCareer chooses between showing level numbers and flag badges in ShowBadge, and sets
        /// the career stage text in ShowGameModeAndStage.
        /// </summary>
        bool isCareer;

        /// <summary>
        /// career defaults to false, so a caller that passes only a match gets flag badges and no
        /// "Match summary" text.
        /// </summary>
        public void Activate(Match match, bool career = false)
        {
      this.match = match;
            Debug.Log(match.HomeSumarry);
            this.isCareer = career;
        this.Activate();
    }

    protected override IEnumerator Initialize()
        {
            float taskTime = Time.time;
            ShowPlayers();
            if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
            {
                taskTime = Time.time;
                yield return null;
            }
            ShowBadge();
            if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
            {
                taskTime = Time.time;
                yield return null;
            }
            ShowTeamNames();
            if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
            {
                taskTime = Time.time;
                yield return null;
            }
            ShowSummary();
            if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
            {
                taskTime = Time.time;
                yield return null;
            }
            ShowGameModeAndStage();
            if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
            {
                taskTime = Time.time;
                yield return null;
            }

            // Statistics are shown only when the away summary exists. Otherwise the whole
            // statistics section is hidden.
            if (match.AwaySumarry != null)
            {
                ShowStatistics();
            }
            else
            {
                this.statisticPart.SetActive(false);
            }
            if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
            {
                taskTime = Time.time;
                yield return null;
            }
            // This stage handling runs after ShowGameModeAndStage, so in career mode a non-empty
            // Stage replaces the "Match summary" text. A null or empty Stage hides the label in
            // every mode.
            Debug.Log(match.Stage);
            if (!string.IsNullOrEmpty(match.Stage))
            {
                // A stage containing "+" is shown as it is, in yellow. Any other stage is used as
                // a key into AppData.Strings.Labels and shown in white.
                if (match.Stage.Contains("+"))
                {
                    this.labelStageSummary.text = match.Stage;
                    this.labelStageSummary.color = AppData.ColorYellow;
                }
                else
                {
                    this.labelStageSummary.text = AppData.Strings.Labels[match.Stage];
                    this.labelStageSummary.color = Color.white;
                }

                this.labelStageSummary.gameObject.SetActive(true);
            }
            else
            {
                this.labelStageSummary.gameObject.SetActive(false);
            }
        }

        private void ShowPlayers()
        {
            Utils.BuildPlayerViewFromModel(this.player1Model.transform, match.HomePlayer.Inventory);
            Utils.BuildPlayerViewFromModel(this.player2Model.transform, match.AwayPlayer.Inventory);
        }

        private void ShowBadge()
        {
            if (this.isCareer)
            {
                // In career mode both players are cast to CareerPlayer to read Level.Current, and
                // the flag badges are hidden.
                this.player1Level.text = $"{((CareerPlayer)match.HomePlayer).Level.Current}";
                this.player2Level.text = $"{((CareerPlayer)match.AwayPlayer).Level.Current}";

                this.badgeHome.gameObject.SetActive(false);
                this.badgeAway.gameObject.SetActive(false);
            }
            else
            {
                // Outside career mode the parent of each level text is hidden. Flag sprites are
                // loaded from Resources at "Textures/Flags/" plus the player Id, and
                // Resources.Load gives null when no sprite exists at that path.
                this.player1Level.transform.parent.gameObject.SetActive(false);
                this.player2Level.transform.parent.gameObject.SetActive(false);

                this.badgeHome.sprite = Resources.Load<Sprite>("Textures/Flags/" + match.HomePlayer.Id);
                this.badgeAway.sprite = Resources.Load<Sprite>("Textures/Flags/" + match.AwayPlayer.Id);

                this.badgeHome.gameObject.SetActive(true);
                this.badgeAway.gameObject.SetActive(true);
            }
        }



        private void ShowTeamNames()
        {
            this.homeTeamName.text = match.HomePlayer.Name;
            this.AwayTeamName.text = match.AwayPlayer.Name;
        }

        private void ShowSummary()
        {
            // The result is read from the home side. A 3 : 1 score gives a difference of 2 and
            // shows "YouWin!", a 1 : 1 score gives 0 and shows "Draws!", and any negative
            // difference shows "YouLose!".
            var goalDifference = match.HomeScore - match.AwayScore;

            if (goalDifference == 0)
            {
                labelResultSummary.text = AppData.Strings.Labels["Draws"] + "!";
            }
            else if (goalDifference > 0)
            {
                labelResultSummary.text = AppData.Strings.Labels["YouWin"] + "!";
            }
            else
            {
                labelResultSummary.text = AppData.Strings.Labels["YouLose"] + "!";
            }

            labelResultScore.text = $"{match.HomeScore} : {match.AwayScore}";
        }

        private void ShowGameModeAndStage()
        {
            if (this.isCareer)
            {
                this.labelStageSummary.text = "Match summary";
            }
        }

        private void ShowStatistics()
        {
            // PossesionCount is treated as a fraction of 1. For example 0.634 becomes 63.4 and is
            // truncated to 63, and the away side shows 100 - 63 = 37, so the two percentages
            // always add up to 100 and the away possession value is not used for the text.
            int ballPossHomeInt = (int)(match.HomeSumarry.PossesionCount * 100);

            this.ballPossHome.text = $"{ballPossHomeInt}{'%'}";
            this.shotsHome.text = $"{match.HomeSumarry.ShootCount}";
            this.savesHome.text = $"{match.HomeSumarry.SaveCount}";
            this.throwInHome.text = $"{match.HomeSumarry.OutsCount}";
            this.woodWorkHome.text = $"{match.HomeSumarry.BarHitCount}";

            this.ballPossAway.text = $"{100 - ballPossHomeInt}{'%'}";
            this.shotsAway.text = $"{match.AwaySumarry.ShootCount}";
            this.savesAway.text = $"{match.AwaySumarry.SaveCount}";
            this.throwInAway.text = $"{match.AwaySumarry.OutsCount}";
            this.woodWorkAway.text = $"{match.AwaySumarry.BarHitCount}";

            // The possession bars use the raw fractions from both summaries, so their widths can
            // differ slightly from the percentages shown in the text.
            this.ShowStatisticRow(this.sliderBallPossHome, this.sliderBallPossAway, match.HomeSumarry.PossesionCount, match.AwaySumarry.PossesionCount);
            this.ShowStatisticRow(this.sliderShotsHome, this.sliderShotsAway, match.HomeSumarry.ShootCount, match.AwaySumarry.ShootCount);
            this.ShowStatisticRow(this.sliderSavesHome, this.sliderSavesAway, match.HomeSumarry.SaveCount, match.AwaySumarry.SaveCount);
            this.ShowStatisticRow(this.sliderThrowInHome, this.sliderThrowInAway, match.HomeSumarry.OutsCount, match.AwaySumarry.OutsCount);
            this.ShowStatisticRow(this.sliderWoodWorkHome, this.sliderWoodWorkAway, match.HomeSumarry.BarHitCount, match.AwaySumarry.BarHitCount);

            this.statisticPart.SetActive(true);
        }

        /// <summary>
        /// If both scores are 0, both bars are grey at 0.30 fill. If exactly one is 0, the other
        /// side fills completely in green and the zero side is empty and grey. Otherwise each side
        /// gets its share of the total, so 3 shots against 1 gives 0.75 green and 0.25 grey.
        /// </summary>
        private void ShowStatisticRow(Image leftImage, Image rightImage, float leftScore, float rightScore)
        {
            // Color takes channels from 0 to 1, so each 0-255 value is divided by 255.
            Color greenBright = new Color((0f / 255f), (191f / 255f), (114f / 255f));
            Color grey = new Color((126f / 255f), (129f / 255f), (128f / 255f));

            if (leftScore == 0f && rightScore == 0f)
            {
                leftImage.fillAmount = 0.30f;
                leftImage.color = grey;

                rightImage.fillAmount = 0.30f;
                rightImage.color = grey;
            }
            else if (leftScore != 0f && rightScore == 0f)
            {
                leftImage.fillAmount = 1f;
                leftImage.color = greenBright;

                rightImage.fillAmount = 0f;
                rightImage.color = grey;
            }
            else if (leftScore == 0f && rightScore != 0f)
            {
                leftImage.fillAmount = 0f;
                leftImage.color = grey;

                rightImage.fillAmount = 1f;
                rightImage.color = greenBright;
            }
            else
            {
                leftImage.fillAmount = leftScore / (leftScore + rightScore);
                // A share of 0.5 or less is grey, so an even split such as 2 against 2 colours
                // both bars grey.
                leftImage.color = leftImage.fillAmount <= 0.5 ? grey : greenBright;

                rightImage.fillAmount = rightScore / (rightScore + leftScore);
                rightImage.color = rightImage.fillAmount <= 0.5 ? grey : greenBright;
            }
        }
    }
}
