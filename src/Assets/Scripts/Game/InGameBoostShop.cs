/*
 * Runs the in-match purchase dialog for one boost. SetItem finds the boost by name in the supply
 * data and reads its price, the player's owned copies and the wallet. It preselects one unit when
 * affordable. OnEnable then draws the dialog from those values, so SetItem has to run before the
 * panel is enabled. The arrow buttons change the quantity only while the wallet covers it. Buying
 * adds that many copies, takes the coins, saves both, and calls the onBuy callback given to
 * SetAction.
 */
namespace Allemex.Minifootball.Game
{
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using Allemex.Minifootball.Model;
    using Allemex.Minifootball.Model.Boost;
    using System;

    public class InGameBoostShop : MonoBehaviour
    {
        private Action onCancel, onBuy;
        public Text itemPrice;
        public Text totalPrice;
        public Text itemCount;
        public Text totalCount;
        public Text itemName;
        public Text playerMoney;

        public Image itemBadge;

        Boosts curBoost;
        Item curItem;

        public Button buttonBuy;

        int price;
        int count;

        int totalNumber;
        int totalCost;
        int wallet;

        public void ButtonBuy()
        {
            SoundController.PlayButtonClick(ButtonType.Click);
            ActionBuy();
        }

        void ActionBuy()
        { 

            // A single deep copy of the supply item is handed to Buy once per unit.
            var boost = Utils.DeepCopy(curItem);
            for (int i = 0; i < totalNumber; i++)
                AppData.Career.Player.Inventory.Boost.Buy(boost);

            // totalCost was last set by RefreshView, which runs on enable and after each swipe, so
            // it matches totalNumber.
            AppData.LocalWallet.RemoveCoins(totalCost);
            AppData.LocalWallet.SaveInPrefs();

            Utils.SavePlayerInventoryInPrefs();

            AppData.Career.IsUptodate = false;

            if (onBuy != null)
                onBuy();
        }

        public void ButtonCancel()
        {
            SoundController.PlayButtonClick(ButtonType.Back);
            ActionCancel();
        }

        void ActionCancel()
        {
            if (onCancel != null)
                onCancel();
        }

        public void ButtonSwipe(bool next)
        {
            SoundController.PlayButtonClick(ButtonType.Switch);
            ActionSwipe(next);
        }

        /// <summary>
        /// Adds a unit only if the wallet covers the current total plus one more price. Example:
        /// wallet 250, price 100, current total 200 needs 300, so the count stays at 2. Going down
        /// stops at 0.
        /// </summary>
        void ActionSwipe(bool next)
        {
            if (next)
            {
                if (wallet >= totalCost + price)
                {
                    totalNumber++;
                }
            }
            else
            {
                totalNumber--;
            }

            if (totalNumber < 0)
                totalNumber = 0;

            RefreshView();
        }

        public void SetAction(Action onCancel, Action onBuy)
        {
            this.onCancel = onCancel;
            this.onBuy = onBuy;
        }

        public void SetItem(string item)
        {
            curItem = AppData.GameData.BoostsItemsData.Supplies.Where(p => p.Name == item).FirstOrDefault();
            price = curItem.Price;
            // Owned copies are matched by Addr, not by name.
            count = AppData.Career.Player.Inventory.Boost.Catalog.Where(p => p.Addr == curItem.Addr).Count();

            wallet = AppData.CurrentMoneyAmmount;
            // Starts at one unit when the player can afford it, or zero, which leaves the buy
            // button disabled.
            totalNumber = wallet >= price ? 1 : 0;

        }

        void OnEnable()
        {
            DrawView();
        }

        void RefreshView()
        {
            totalCost = price * totalNumber;
            totalPrice.text = "" + totalCost;
            totalCount.text = "" + totalNumber;
            buttonBuy.interactable = totalNumber > 0;
        }

        void DrawView()
        {
            RefreshView();

            playerMoney.text = "" + wallet;
            itemName.text = AppData.Strings.Labels[curItem.Name];
            itemCount.text = AppData.Strings.Labels["Count"] + ": " + count;
            itemPrice.text = "" + curItem.Price;
            itemBadge.sprite = Resources.Load<Sprite>("Textures/Boosts/boost_" + curItem.Addr);
        }
    }
}
