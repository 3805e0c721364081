/*
 * Shows the career player's name, level, XP text, XP bar and a kit-only model on the profile bar.
 * It rebuilds them on enable and on every career data change while enabled. A tap is forwarded to
 * the main scene's TapOnProfileBar. UpdateData reloads the career from the service behind a
 * loading overlay and offers a retry dialog if it fails, and UpdateRetry starts it again.
 * WaitForEndAndLoad waits for a running service job instead of starting one.
 */
using UnityEngine;
using System.Collections;
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Menu.Part;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Allemex.Minifootball
{
    public class ProfileBarController : MonoBehaviour
    {
        public Text labelName, labelLevel, labelXP;
        public Image barXP;

        public Transform player;

        void OnEnable()
        {
            AppData.Career.OnCareerDataChanged += Career_OnCareerDataChanged;
            Initialize();
        }

        void OnDisable()
        {
            AppData.Career.OnCareerDataChanged -= Career_OnCareerDataChanged;
        }

        void Career_OnCareerDataChanged()
        {
            Initialize();
        }

        void Initialize()
        {
            labelName.text = AppData.Career.Player.Name;
            labelLevel.text = string.Empty + AppData.Career.Player.Level.Current;
            labelXP.text = string.Format("{0}/{1} XP", AppData.Career.Player.Level.Xp, AppData.Career.Player.Level.MaxXp);
            // The bar shows progress within the current level, not total XP. With MinXp 100, MaxXp
            // 300 and Xp 150 it fills (150-100)/(300-100) = 0.25.
            barXP.fillAmount = (float)(AppData.Career.Player.Level.Xp - AppData.Career.Player.Level.MinXp) / (float)(AppData.Career.Player.Level.MaxXp - AppData.Career.Player.Level.MinXp);
            Utils.BuildProfilePlayerViewFromModelOnlyKits(player, AppData.Career.Player.Inventory);
        }

        public void OnClick()
        {
            Camera.main.GetComponent<Allemex.Minifootball.Menu.MainScene>().TapOnProfileBar();
        }

        IEnumerator WaitForEndAndLoad()
        {
            LoadingController.ShowLoading("LoadingLabelProfile");
            // Waits one frame so the loading overlay appears before the wait loop starts.
            yield return null;
            while (AppData.CareerService.IsWorking)
                yield return null;

            if (AppData.Career.IsUptodate)
            {
                Camera.main.GetComponent<Allemex.Minifootball.Menu.MainScene>().TapOnProfileBar();
                LoadingController.HideLoading();
            }
            else
            {
                // Retry calls UpdateRetry, which starts a full reload instead of waiting again.
                DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem", null, UpdateRetry, "Cancel", "Retry", true);
                yield break;
            }
        }

        IEnumerator UpdateData()
        {
            LoadingController.ShowLoading("LoadingLabelProfile");
            yield return null;
            var serverTask = AppData.CareerService.LoadCareer(Camera.main.GetComponent<Allemex.Minifootball.Menu.MainScene>().scene, AppData.Career, AppData.Achievements);
            // Advanced one step per frame, and Current holds the final result once the loop ends.
            while (serverTask.MoveNext())
                yield return null;
            LoadingController.HideLoading();
            if (serverTask.Current.Failed)
            {
                DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem", null, UpdateRetry, "Cancel", "Retry", true);
                yield break;
            }
            Camera.main.GetComponent<Allemex.Minifootball.Menu.MainScene>().TapOnProfileBar();
            LoadingController.HideLoading();
        }

        void UpdateRetry()
        {
            StartCoroutine(UpdateData());
        }
    }
}
