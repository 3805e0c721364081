/*
 * Shows the player's progress toward qualification as career score over the QualificationScore
 * game parameter, through a fill bar, a percentage, the score text and a welcome label that
 * switches once the score reaches the threshold.
 */
using Allemex.Minifootball.Menu.Panel;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Career
{
    public class PanelQualification : PartialScene
    {
        public Text progressValue;
        public Text scoreValue;
        public Text labelWelcome;
        public Image progressBar;

        protected override IEnumerator Initialize()
        {
            // The fill is the raw ratio; for example, a score of 30 out of 120 gives 0.25.
            progressBar.fillAmount = (float)AppData.Career.Player.Statistics.Score / (float)AppData.GameData.GameParams.QualificationScore;
            // At or above the threshold the text reads 100%; below it, the ratio times 100 is
            // shown, so 30 out of 120 reads 25%.
            progressValue.text = string.Format("{0}%", AppData.Career.Player.Statistics.Score >= AppData.GameData.GameParams.QualificationScore ? 100 : ((float)AppData.Career.Player.Statistics.Score / (float)AppData.GameData.GameParams.QualificationScore) * 100);
            scoreValue.text = AppData.Career.Player.Statistics.Score + " / " + AppData.GameData.GameParams.QualificationScore;
            if (AppData.Career.Player.Statistics.Score >= AppData.GameData.GameParams.QualificationScore)
            {
                labelWelcome.text = AppData.Strings.Labels["InQualificationQualifedLong"];
            }
            else {
                labelWelcome.text = AppData.Strings.Labels["CareerDialogContentNewcomer"];
            }
            yield break;
        }
    }
}
