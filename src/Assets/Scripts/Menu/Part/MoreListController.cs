/*
 * Drives the coin-earning list. Initialize disables the GetMore button, loads the coin supply
 * items and lets the base list build its rows; Deactivate re-enables that button. SetContent draws
 * each row by item name, greys rows whose reward is unavailable or already claimed, and can add a
 * best-seller badge. A row click stores selectedIndex and runs ActionBuy, which maps positions 0
 * to 3 to reward video, offer wall, rating and sharing. Rating and sharing grant coins once
 * through AddCoins and record the claim in PlayerPrefs, while the remaining public methods toggle
 * the restore button, hide the last row or report a store load failure.
 */
using UnityEngine;
using UnityEngine.UI;
using Allemex.Minifootball.Model;
using System.Collections.Generic;
using System.Collections;
using System;

namespace Allemex.Minifootball.Menu.Part
{

    public class MoreListController : ListViewController {

        public Button buttonRestore;
        public Button buttonEquip;
        private string IAP_PREFIX;
        /// <summary>
        /// The shop flag is cleared by Initialize and ResetShopInitialized and set only by
        /// SetShopInitialized.
        /// </summary>
        private bool _shopInitialized;
        private bool _shopFailed;
        public string[] shopInapps;
        private string[] shopInappsForMetro = new string[] { "SmallStack", "MediumStack", "BigStack", "CaseOfCoins", "CaseOfGoldBars", "ChestOfGoldBars", "TruckOfCoins", "VaultOfCoins", "NoAds" };
        /// <summary>
        /// Position of the last clicked row. -1 means none, and ActionBuy then falls to its default
        /// case and does nothing.
        /// </summary>
        private int selectedIndex = -1;

        /// <summary>
        /// PlayerPrefs keys that mark one-time rewards as claimed. The code only tests them with
        /// HasKey, and the stored int is just the row index at claim time.
        /// </summary>
        public static string HAS_RATED_GAME_KEY = "ratedgameforcoinskey";
        public static string HAS_LIKED_ON_FACEBOOK_KEY = "haslikedonfacebookforcoinskey";
        public static string HAS_SHARED_ON_FACEBOOK_KEY = "hassharedonfacebookforcoinskey";
        public static string HAS_SHARED_ON_GPLUS_KEY = "hassharedongplusforcoinskey";

        protected override IEnumerator Initialize() {
            // GetMore is found by name, so it must exist and be active in the scene. It is
            // disabled here and restored in Deactivate.
            GameObject moreButton = GameObject.Find("GetMore");
            moreButton.GetComponent<Button>().interactable = false;
            moreButton.transform.GetChild(0).gameObject.SetActive(false);
            _shopInitialized = false;
            selectedIndex = -1;
            buttonEquip.interactable = false;
            buttonEquip.gameObject.SetActive(false);
            buttonRestore.gameObject.SetActive(false);
            IAP_PREFIX = "com.allemex.minifootball3pro.";
            // Rows come from the coin supply list in its stored order, and ActionBuy relies on
            // that order: positions 0 to 3 must stay video, offer wall, rate and share.
            items = AppData.GameData.CoinsItemsData.Supplies.ToArray();
            // Waiting with yield return keeps this override from finishing before the base
            // coroutine does.
            yield return StartCoroutine(base.Initialize());
        }

        public override void OnEnable() {
            base.OnEnable();
        }

        public override void OnDisable() {
            base.OnDisable();
        }

        public void SetInappPrices() {
            // Calls the base Initialize non-virtually. The rows are rebuilt from the current items
            // without reloading supplies or touching GetMore, as this class's override would.
            base.StartCoroutine(base.Initialize());
        }

        public override IEnumerator Deactivate(bool skipRegistredBack) {
            GameObject moreButton = GameObject.Find("GetMore");
            // Reverses what Initialize did to GetMore before the base deactivation runs.
            moreButton.GetComponent<Button>().interactable = true;
            moreButton.transform.GetChild(0).gameObject.SetActive(true);
            yield return StartCoroutine(base.Deactivate(skipRegistredBack));
        }

        protected override void SetContent(GameObject ob, int i, Action<int> onItemClick) {
            ItemCoin item = items[i] as ItemCoin;
            // The price is truncated to an int for display and rewards. For example, 50.9 becomes
            // 50, and the label reads "+50 " followed by the localized Coins label.
            int price = (int)item.price;

            // Rows are chosen by item name. A special row whose reward cannot be taken is drawn
            // greyed, with colour (0.5, 0.5, 0.5, 0.5) on the background, badge, title and
            // description.
            if (item.name == "Watch Video") {
                // The video row is greyed while no reward video is available. Otherwise it is
                // filled through the ItemIndexer component with normal colours.
                if (!FyberHandler.rewardVideoOfferIsAvailable) {
                    ob.GetComponent<ItemIndexerCoin>().SetContent(AppData.Strings.Labels[item.name], isPersonal ? null : "+" + price.ToString() + " " + AppData.Strings.Labels["Coins"], pathToImageResource + item.addr);
                    ob.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    ob.GetComponent<ItemIndexerCoin>().imageBadge.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    ob.GetComponent<ItemIndexerCoin>().labelTitle.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    ob.GetComponent<ItemIndexerCoin>().labelDescription.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                }
                else {
                    ob.GetComponent<ItemIndexer>().SetContent(AppData.Strings.Labels[item.name], isPersonal ? null : "+" + price.ToString() + " " + AppData.Strings.Labels["Coins"], pathToImageResource + item.addr);
                }
            }
            else if (item.name == "Offer Wall") {
                // The offer wall row is always drawn greyed. Greying does not block ActionBuy,
                // which decides by index alone.
                ob.GetComponent<ItemIndexerCoin>().SetContent(AppData.Strings.Labels[item.name], isPersonal ? null : "+" + price.ToString() + " " + AppData.Strings.Labels["Coins"], pathToImageResource + item.addr);
                ob.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                ob.GetComponent<ItemIndexerCoin>().imageBadge.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                ob.GetComponent<ItemIndexerCoin>().labelTitle.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                ob.GetComponent<ItemIndexerCoin>().labelDescription.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            }
            else if (item.name == "Share") {
                // Greyed once the share reward has been claimed, matching the HasKey check in
                // ActionBuy case 3.
                if (PlayerPrefs.HasKey(HAS_SHARED_ON_FACEBOOK_KEY)) {
                    ob.GetComponent<ItemIndexerCoin>().SetContent(AppData.Strings.Labels[item.name], isPersonal ? null : "+" + price.ToString() + " " + AppData.Strings.Labels["Coins"], pathToImageResource + item.addr);
                    ob.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    ob.GetComponent<ItemIndexerCoin>().imageBadge.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    ob.GetComponent<ItemIndexerCoin>().labelTitle.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    ob.GetComponent<ItemIndexerCoin>().labelDescription.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                }
                else {
                    ob.GetComponent<ItemIndexer>().SetContent(AppData.Strings.Labels[item.name], isPersonal ? null : "+" + price.ToString() + " " + AppData.Strings.Labels["Coins"], pathToImageResource + item.addr);
                }
            }
            else if (item.name == "Rate Us") {
                // Greyed once the rating reward has been claimed, matching the HasKey check in
                // ActionBuy case 2.
                if (PlayerPrefs.HasKey(HAS_RATED_GAME_KEY)) {
                    ob.GetComponent<ItemIndexerCoin>().SetContent(AppData.Strings.Labels[item.name], isPersonal ? null : "+" + price.ToString() + " " + AppData.Strings.Labels["Coins"], pathToImageResource + item.addr);
                    ob.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    ob.GetComponent<ItemIndexerCoin>().imageBadge.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    ob.GetComponent<ItemIndexerCoin>().labelTitle.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    ob.GetComponent<ItemIndexerCoin>().labelDescription.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                }
                else {
                    ob.GetComponent<ItemIndexerCoin>().SetContent(AppData.Strings.Labels[item.name], isPersonal ? null : "+" + price.ToString() + " " + AppData.Strings.Labels["Coins"], pathToImageResource + item.addr);
                }
            }
            else {
                // Items priced zero or below show an empty description instead of "+0 Coins". In
                // personal mode every description is null.
                if (price <= 0) {
                    ob.GetComponent<ItemIndexerCoin>().SetContent(AppData.Strings.Labels[item.name], isPersonal ? null : string.Empty, pathToImageResource + item.addr);
                }
                else {
                    ob.GetComponent<ItemIndexerCoin>().SetContent(AppData.Strings.Labels[item.name], isPersonal ? null : "+" + price.ToString() + " " + AppData.Strings.Labels["Coins"], pathToImageResource + item.addr);
                }
                //LEANPLUM best seller stuff
                if (LeanplumWrapper.Instance.isBestSellerCoin && LeanplumWrapper.Instance.bestSellerCoinIndex >= 0
                    && i == LeanplumWrapper.Instance.bestSellerCoinIndex) {
                    // The badge goes on the row whose position equals the best-seller index. This
                    // happens only when the best-seller flag is on and the index is not negative.
                    ob.GetComponent<ItemIndexerCoin>().SetBestSellerBadge();
                }
            }

            // Base SetContent runs last, after this row's text, image and colours are set.
            base.SetContent(ob, i, onItemClick);
        }

        /// <summary>
        /// Only this pair of methods and Initialize write _shopInitialized.
        /// </summary>
        public void SetShopInitialized() {
            _shopInitialized = true;
        }

        public void ResetShopInitialized() {
            _shopInitialized = false;
        }

        public void StoreFailedToLoad() {
            // Shows a connection-problem dialog whose OK button leaves the screen through
            // ButtonBack.
            DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem", OnFailedConnectionOkButton, null, true);
        }

        void OnFailedConnectionOkButton() {
            ButtonBack();
        }

        protected override IEnumerator ActivationEnd() {
            // Ends at once, replacing whatever the base class does when activation ends.
            yield break;   
        }

        public void ButtonRestoreActivate() {
            buttonRestore.interactable = true;
        }

        public void ButtonRestoreDeactivate() {
            buttonRestore.interactable = false;
        }

        protected override void OnItemClick(int indx) {
            base.OnItemClick(indx);
            // selectedIndex must be set before ActionBuy, which reads it, and AddCoins later reads
            // it for logging.
            selectedIndex = indx;
            ActionBuy();
        }

        public override void SetMark(int index, bool active) {
            // Rows 0 and 1 (video and offer wall) and out-of-range indexes are ignored. Any other
            // row is greyed the same way as a claimed row.
            if (index < 2 || index >= items.Length)
                return;
            content.GetChild(index).GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            content.GetChild(index).GetComponent<ItemIndexerCoin>().imageBadge.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            content.GetChild(index).GetComponent<ItemIndexerCoin>().labelTitle.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            content.GetChild(index).GetComponent<ItemIndexerCoin>().labelDescription.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        }

        public override void SetSelect(int index, bool active) {
            // Selecting greys the row exactly like SetMark, with the same limits on the index.
            if (index < 2 || index >= items.Length)
                return;
            content.GetChild(index).GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            content.GetChild(index).GetComponent<ItemIndexerCoin>().imageBadge.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            content.GetChild(index).GetComponent<ItemIndexerCoin>().labelTitle.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            content.GetChild(index).GetComponent<ItemIndexerCoin>().labelDescription.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        }

        public void ButtonBuy() {
            // The buy button acts on the last clicked row. Before any click, selectedIndex is -1
            // and nothing happens.
            ActionBuy();
        }

        void ActionBuy() {
            // Actions are keyed by row position, not by item name as in SetContent.
            switch (selectedIndex) {
                case 0:
                    FyberHandler.ShowRewardVideo();
                    break;
                case 1:
                    FyberHandler.LaunchOfferWall();
                    break;
                case 2:
                    // Rating pays once: a repeat returns early. Coins are added and the key
                    // written before the store page opens, so the reward does not depend on the
                    // user actually rating.
                    if (PlayerPrefs.HasKey(HAS_RATED_GAME_KEY))
                        return;
                    ItemCoin item2 = items[selectedIndex] as ItemCoin;
                    AddCoins((int)item2.price);
                    PlayerPrefs.SetInt(HAS_RATED_GAME_KEY, selectedIndex);
                    Analytics.LogEvent("Shop", "Rate", string.Empty);
                    
                    Application.OpenURL(AppData.ANDROID_STORE_LINK);

                    break;
                case 3:
                    // Sharing follows the same once-only pattern: reward and key first, then the
                    // native share sheet.
                    if (PlayerPrefs.HasKey(HAS_SHARED_ON_FACEBOOK_KEY))
                        return;
                    ItemCoin item3 = items[selectedIndex] as ItemCoin;
                    AddCoins((int)item3.price);
                    PlayerPrefs.SetInt(HAS_SHARED_ON_FACEBOOK_KEY, selectedIndex);
                    Analytics.LogEvent("Shop", "Share", string.Empty);
                    NativePlugin.OpenShare("Check out this new awesone game from Allemex", AppData.ANDROID_STORE_LINK, "Share via");
                    break;
                // Rows 4 and 5, and any later row, have no action here.
                case 4:
                    break;
                case 5:
                	break;
                default:
                    break;
            }
        }

        public void AddCoins(string amount) {
            // Int32.Parse throws on a non-numeric string, so no coins are added in that case.
            AddCoins(Int32.Parse(amount));
        }

        public void AddCoins(int amount) {
            // The wallet is saved to prefs right after the change, so the new balance persists.
            AppData.LocalWallet.AddCoins(amount);
            AppData.LocalWallet.SaveInPrefs();
            // Logging reads the row at selectedIndex and reports that row's price rather than
            // amount, so this overload expects a row to be selected.
            ItemCoin item2 = items[selectedIndex] as ItemCoin;
            Analytics.LogEvent("Economy", item2.name + " Reward", "Coin", (int)item2.price);
        }

        public void RemoveAds() {
            // Hides the last child, which relies on content holding one child per item in order,
            // with the ad-removal entry last.
            content.GetChild(items.Length - 1).gameObject.SetActive(false);
        }

        public void RestorePurchases() {
            NativePlugin.InappRestore();
        }

        IEnumerator SaveAfterShopping(string id) {
            // Shows the Saving overlay for one frame, then hides it and waits one more frame.
            LoadingController.ShowLoading("Saving");
            yield return null;
            LoadingController.HideLoading();
            yield return null;
        }
    }
}
