/*
 * Keeps a single achievement front end alive across scene loads and connects it to an
 * AchievementModelController. The model calls back into this object to sync achievements with the
 * career service, show unlock popups and touch the wallet. This object forwards unlock events from
 * AppData.Achievements into the model and sends the model's log events to Analytics. Wiring
 * happens only on the first instance, in Awake, and event subscriptions follow the enable/disable
 * lifecycle. Popups run as coroutines: the small one slides in and back out by itself, while the
 * big one is filled and then switched on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Controller.Common;
using Allemex.Minifootball.Menu;
using Allemex.Minifootball.Model;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Allemex.Minifootball
{
    public class AchievementController : MonoBehaviour, IAchievementAwardController, IAchievementPopupController, IAchievementSyncController
    {
        /// <summary>
        /// Set by the first instance in Awake; later instances destroy themselves, so every caller
        /// reaches the same controller.
        /// </summary>
        public static AchievementController Instance;

        public GameObject PopupSmall;
        public GameObject PopupBig;

        public Text PupupSmallTitle;
        public Text PupupSmallDescription;
        public Image PupupSmallBadge;
        public Text PupupBigTitle;
        public Text PupupBigDescription;
        public Image PupupBigBadge;

        private AchievementModelController _controller;

        // Use this for initialization
        private void Awake()
        {
            // ReferenceEquals skips Unity's overloaded null check, so this only tests whether an
            // instance was ever assigned, not whether it was since destroyed.
            if (ReferenceEquals(Instance, null))
            {
                DontDestroyOnLoad(gameObject);
                Instance = this;

                // Only the first instance gets a model, and duplicates keep _controller null. The
                // null guards in OnEnable and OnDisable rely on that, because Destroy takes effect
                // after this frame and the duplicate still gets enabled.
                _controller = new AchievementModelController(new List<Achievement>(), null);
                _controller.SetAchievementSyncController(this);
                _controller.SetAchievementPopupController(this);
                _controller.SetAchievementAwardController(this);
            }
            else if (!ReferenceEquals(Instance, this))
            {
                Destroy(gameObject);
            }
        }

        private void OnEnable()
        {
            if (_controller != null)
            {
                // Each subscription here is undone in OnDisable, so repeated enable/disable cycles
                // do not stack handlers.
                _controller.AchievementLogEvent += Analytics.LogEvent;
                _controller.AwardLogEvent += Analytics.LogEvent;
                _controller.ReportAchievement += ReportAchievement;
                AppData.Achievements.OnAchievmentUnlocked += _controller.Achievments_OnAchievmentUnlocked;
                // A sync is requested every time the object is enabled, including the first time
                // right after Awake.
                _controller.SyncAchievements();
            }
        }

        [SuppressMessage("ReSharper", "DelegateSubtraction")]
        private void OnDisable()
        {
            if (_controller != null)
            {
                _controller.AchievementLogEvent -= Analytics.LogEvent;
                _controller.AwardLogEvent -= Analytics.LogEvent;
                _controller.ReportAchievement -= ReportAchievement;
                AppData.Achievements.OnAchievmentUnlocked -= _controller.Achievments_OnAchievmentUnlocked;
            }
        }

        public void ButtonOk()
        {
            SoundController.PlayButtonClick(ButtonType.Click);
            // The model decides what claiming means; this side only adds the click sound.
            _controller.AchievementClaimed();
        }

        private static void ReportAchievement(string id)
        {
        }

        public void SyncAchievements()
        {
            StartCoroutine(SyncAchievementsTask());
        }

        public void UpdateAchievements()
        {
            _controller.UpdateAchievements();
        }

        private IEnumerator SyncAchievementsTask()
        {
            // The service returns an enumerator; each value it yields is handed on to Unity, so
            // any wait object inside it still delays this coroutine.
            var task = AppData.CareerService.SyncAchievements(Utils.GetUserId(), AppData.Achievements);
            while (task.MoveNext())
            {
                yield return task.Current;
            }
        }

        public void AddMoney(int amount)
        {
            AppData.LocalWallet.SaveInPrefs();
        }

        public Scene GetCurrentScene()
        {
            // Needs a camera tagged MainCamera that carries a MainScene component; Camera.main is
            // null otherwise and this throws.
            return Camera.main.GetComponent<MainScene>().scene;
        }

        public void ShowPopupBig(bool showFlag)
        {
            PopupBig.SetActive(showFlag);
        }

        public void ShowAchievmentUnlockedPopup(Achievement achievement)
        {
            StartCoroutine(ShowPopupSmall(achievement));
        }

        public void ShowAchievmentUnlockedPanel(Achievement foreMost)
        {
            StartCoroutine(ShowPopupBig(foreMost));
        }

        private IEnumerator ShowPopupSmall(Achievement achievement)
        {
            // Badge sprites are looked up by achievement Id under a Resources folder; a missing
            // file leaves the sprite null.
            PupupSmallBadge.sprite = Resources.Load<Sprite>("Textures/Achievements/" + achievement.Id);
            PupupSmallDescription.text = achievement.Description;
            var posStart = PopupSmall.transform.localPosition;
            // The target is one panel width to the left of where the popup rests.
            var posEnd = posStart - new Vector3(PopupSmall.transform.GetComponent<RectTransform>().rect.width, 0);
            for (int i = 0; i < 10; i++)
            {
                // Lerping from the current position with t = 1/(10 - i) moves an equal share each
                // frame: t is 0.1 on the first frame, 0.5 on the ninth and 1 on the tenth, so the
                // popup lands exactly on posEnd. For example, a width of 200 moves it 20 units per
                // frame.
                PopupSmall.transform.localPosition = Vector3.Lerp(PopupSmall.transform.localPosition, posEnd, 1f / (10f - i));
                yield return null;
            }
            yield return new WaitForSeconds(1);
            for (int i = 0; i < 10; i++)
            {
                // The same ten-frame slide brings it back to the starting position after a
                // one-second pause.
                PopupSmall.transform.localPosition = Vector3.Lerp(PopupSmall.transform.localPosition, posStart, 1f / (10f - i));
                yield return null;
            }
        }

        private IEnumerator ShowPopupBig(Achievement foreMost)
        {
            PupupBigBadge.sprite = Resources.Load<Sprite>("Textures/Achievements/" + foreMost.Id);
            PupupBigDescription.text = foreMost.Description;
            // The content is set one frame before the panel is switched on.
            yield return null;
            ShowPopupBig(true);
        }
    }
}
