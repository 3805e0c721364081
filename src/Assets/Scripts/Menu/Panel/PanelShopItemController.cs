/*
 * Runs the shop panel, where the player browses face, boot, kit and boost items and packs,
 * previews them on a player model, buys them with coins and saves the result. It works on three
 * deep copies of the career inventory: a backup for rollback, a view copy drawn on the model, and
 * a real copy that holds owned equips and purchases. InitReal copies the real copy into the
 * career, and it is also what the career service saves. Per-tab current and last selection indices
 * decide which list rows get marked bought or equipped. Initialize must run first, because
 * MakeBackup fills the arrays every other method reads; Deactivate saves pending equips on exit
 * and offers retry or rollback if the save fails.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Allemex.Minifootball.Menu.Panel;
using Allemex.Minifootball.Menu.Part;
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Career;

namespace Allemex.Minifootball.Menu.Panel
{
    /// <summary>
    /// Panel shop all item.
    /// </summary>
    public class PanelShopItemController : PartialScene
    {
        /// <summary>
        /// The screenshot player.
        /// </summary>
        public Transform screenshotPlayer;

        /// <summary>
        /// The player.
        /// </summary>
        public Transform player;

        /// <summary>
        /// The screenshot player stats view.
        /// </summary>
        public StatViewController screenshotPlayerStatsView;

        /// <summary>
        /// The player stats view.
        /// </summary>
        public StatViewController playerStatsView;

        /// <summary>
        /// The button buy.
        /// </summary>
        public Button buttonBuy;

        /// <summary>
        /// Coin cost of the current selection, or 0 when nothing is for sale. ButtonBuy compares it
        /// with the money amount and RoutineBuyAndSave deducts it.
        /// </summary>
        private int price = 0;

        /// <summary>
        /// For each of the five tabs (0-4), the list row clicked most recently, or -1 before any
        /// click on that tab.
        /// </summary>
        private int[] currentIndex = new int[] { -1, -1, -1, -1, -1 };

        /// <summary>
        /// The value currentIndex held before the latest click on that tab. It is used to put the
        /// bought mark back on the row being left.
        /// </summary>
        private int[] lastIndex = new int[] { -1, -1, -1, -1, -1 };

        /// <summary>
        /// Row of the owned item selected just before the player moved onto unowned items. Its
        /// bought mark is restored when an owned item is picked again; -1 when there is none.
        /// </summary>
        private int lastMyItemIndex = -1;

        /// <summary>
        /// Snapshot of the career inventory at the last MakeBackup. RestoreBackup copies it back
        /// when a failed save is cancelled.
        /// </summary>
        private Inventory inventoryStubBackup;

        /// <summary>
        /// Copy drawn on the player model. Previews of items the player has not bought are equipped
        /// only here.
        /// </summary>
        private Inventory inventoryStubView;
        /// <summary>
        /// Copy holding owned equips and purchases. InitReal writes it into the career and both
        /// save paths send it to the career service.
        /// </summary>
        private Inventory inventoryStubReal;

        /// <summary>
        /// Addr of the face, boot and kit equipped at the last MakeBackup. Re-selecting the same
        /// Addr clears that tab's save flag.
        /// </summary>
        private string[] currentItemAddrs;

        /// <summary>
        /// Save flags for face, boot and kit (tabs 0-2); if any is true, DataChanged makes
        /// Deactivate save.
        /// </summary>
        private bool[] needsSave;

        /// <summary>
        /// Catalog supplies for tabs 0-3 (face, boots, kits, boosts), indexed by the row clicked in
        /// that tab.
        /// </summary>
        private List<Item>[] shopItemsList;

        /// <summary>
        /// The real copy's face, boot, kit and boost entries, in the same order as the tabs.
        /// </summary>
        private InventoryItem[] personalItemsList;

        /// <summary>
        /// The view copy's face, boot and kit only; it has no boost entry, so only indices 0-2 are
        /// valid.
        /// </summary>
        private InventoryItem[] personalItemsListForView;

        /// <summary>
        /// Coin count at the last MakeBackup. RestoreBackup restores it because a purchase removes
        /// coins before saving.
        /// </summary>
        private int playerWallet;

        /// <summary>
        /// Tab to return to after the get-more tab; set in OnGetMoreYes and read in
        /// BackFromGetMore.
        /// </summary>
        private int lastTabBeforeGetMore;

        /// <summary>
        /// True when the previous click in an item tab was on an unowned item, so that
        /// lastMyItemIndex is captured only on the first step from owned to unowned.
        /// </summary>
        private bool lastWasShopItem;

        /// <summary>
        /// Initialize this instance.
        /// Prepare pannel before active
        /// </summary>
        /// <returns>The initialize.</returns>
        protected override IEnumerator Initialize()
        {
            // Must come first: the tab switch, DrawPlayerView and the callbacks all read arrays
            // that MakeBackup creates.
            MakeBackup();

            // Each shop tile that can open the panel maps to a fixed starting tab. For example,
            // ShopBuyPacks gives 4, and any other tile gives 0.
            switch (Transistor.Instance.LastMenuTile)
            {
                case TileCategory.ShopAddMoreCoins:
                    this.tabToActivate = 1;
                    break;

                case TileCategory.ShopKits:
                    this.tabToActivate = 2;
                    break;

                case TileCategory.ShopBoosts:
                    this.tabToActivate = 3;
                    break;

                case TileCategory.ShopBuyPacks:
                    this.tabToActivate = 4;
                    break;

                default:
                    this.tabToActivate = 0;
                    break;
            }

            // The packs tab starts with the player model and its stats hidden; every other tab
            // shows them.
            if (tabToActivate == 4)
            {
                player.parent.gameObject.SetActive(false);
                playerStatsView.transform.parent.gameObject.SetActive(false);
            }

            else {
                player.parent.gameObject.SetActive(true);
                playerStatsView.transform.parent.gameObject.SetActive(true);
            }

            this.DrawPlayerView();

            // Every tab must be a ListViewController. All of them share one callback, which uses
            // currentTab to know which list fired.
            for (int i = 0; i < this.tabs.Length; i++)
            {
                (tabs[i] as ListViewController).SetOnClickCallBack(this.OnClickCallBack);
            }
            yield break;
        }

        /// <summary>
        /// Routines the activate tab.
        /// </summary>
        /// <returns>The activate tab.</returns>
        /// <param name="index">Index.</param>
        protected override IEnumerator ActivateTab(int index)
        {
            if (buttonBuy)
            {
                // A freshly shown tab has no selection, so nothing can be bought until a row is
                // clicked.
                this.buttonBuy.interactable = false;
            }
            this.price = 0;
            // Brings the career inventory in line with the real copy before the tab is filled.
            this.InitReal();
            // Only the item tabs (0-2) are filled here, from the shop supplies, the equipped index
            // and the owned catalog.
            if (index < 3)
            {
                (tabs[index] as ShopListViewController).SetItems(shopItemsList[index].ToArray(), personalItemsList[index].EquipedItemIndex, personalItemsList[index].Catalog.ToArray());

                Item current = this.personalItemsListForView[index].CurrentItemAddres;
            }
            // Resets the view copy to the equipped items of the real copy, dropping previews of
            // unbought items from the tab just left.
            for (int i = 0; i < 3; i++)
            {
                this.personalItemsListForView[i].Equipe(this.personalItemsList[i].EquipedItemIndex);
            }
            this.DrawPlayerView();
            yield return StartCoroutine(base.ActivateTab(index));
        }

        /// <summary>
        /// Makes the backup.
        /// </summary>
        private void MakeBackup()
        {
            // Three separate deep copies, so preview and purchase edits touch neither the career
            // model nor each other until InitReal or RestoreBackup copies one back.
            this.inventoryStubBackup = (Inventory)Utils.DeepCopy(AppData.Career.Player.Inventory);
            this.inventoryStubView = (Inventory)Utils.DeepCopy(AppData.Career.Player.Inventory);
            this.inventoryStubReal = (Inventory)Utils.DeepCopy(AppData.Career.Player.Inventory);
            // Face, boot, kit order matches tabs 0-2, as in every array built here.
            this.currentItemAddrs = new string[3]{
                this.inventoryStubReal.Face.CurrentItemAddres.Addr,
                this.inventoryStubReal.Boot.CurrentItemAddres.Addr,
                this.inventoryStubReal.Kit.CurrentItemAddres.Addr
            };

            this.needsSave = new bool[]{
                false,
                false,
                false
            };

            // Boosts are included so tab 3 can index this list; packs (tab 4) are read from
            // StarsItemsData instead.
            this.shopItemsList = new List<Item>[]{
                AppData.GameData.PlayerItemsData.Supplies,
                AppData.GameData.BootsItemsData.Supplies,
                AppData.GameData.KitsItemsData.Supplies,
                AppData.GameData.BoostsItemsData.Supplies
            };
            this.personalItemsList = new InventoryItem[4]{
                this.inventoryStubReal.Face,
                this.inventoryStubReal.Boot,
                this.inventoryStubReal.Kit,
				this.inventoryStubReal.Boost
            };

            this.personalItemsListForView = new InventoryItem[]{
                this.inventoryStubView.Face,
                this.inventoryStubView.Boot,
                this.inventoryStubView.Kit,
            };
            this.playerWallet = AppData.Career.Player.Wallet.Coins;
        }

        /// <summary>
        /// Inits the real.
        /// </summary>
        private void InitReal()
        {
            // The real copy is null until MakeBackup has run, and then nothing is written.
            if (this.inventoryStubReal != null)
            {
                // A copy, not the reference, so later edits to the real copy stay out of the
                // career until the next InitReal.
                AppData.Career.Player.Inventory = (Inventory)Utils.DeepCopy(this.inventoryStubReal);
                AppData.Career.CareerDataChanged();
            }
        }

        /// <summary>
        /// Raises the click call back event.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="item">Item.</param>
        private void OnClickCallBack(int index, object item)
        {
            // Shifts the history before overwriting it. Clicking row 2 and then row 5 leaves
            // lastIndex 2 and currentIndex 5 for this tab.
            lastIndex[this.currentTab] = currentIndex[this.currentTab];
            this.currentIndex[this.currentTab] = index;
            this.price = 0;
            // Tabs 0-2 hold equippable items.
            if (this.CurrentTab < 3)
            {
                Item itemToCheck = item as Item;
                // Contains gives the item's position in the owned catalog or -1. An owned item is
                // equipped directly with no purchase.
                if (this.personalItemsList[this.currentTab].Contains(itemToCheck) > -1)
                {
                    // Going back to the item equipped at backup means there is nothing to save;
                    // any other owned item must be saved on exit.
                    if (this.currentItemAddrs[this.currentTab] == itemToCheck.Addr)
                    {
                        this.needsSave[this.currentTab] = false;
                    }
                    else
                    {
                        this.needsSave[this.currentTab] = true;
                    }
                    if (buttonBuy)
                    {
                        this.buttonBuy.interactable = false;
                    }
                    // On the first click in this tab, the row equipped at backup, found by Addr,
                    // is reset to bought. With a buy button its index comes from the shop
                    // supplies, otherwise from the owned catalog.
                    if (lastIndex[this.currentTab] == -1)
                    {
                        if (buttonBuy)
                        {
                            (tabs[currentTab] as ShopListViewController).MarkAsBought(this.shopItemsList[this.currentTab].FindIndex(delegate (Item p) { return p.Addr == this.currentItemAddrs[this.currentTab]; }));
                        }
                        else
                        {
                            (tabs[currentTab] as ShopListViewController).MarkAsBought(this.personalItemsList[this.currentTab].Catalog.FindIndex(delegate (Item p) { return p.Addr == this.currentItemAddrs[this.currentTab]; }));
                        }
                    }
                    else
                    {
                        if (buttonBuy)
                        {
                            // The previous row is re-marked as bought only if it is owned, and
                            // then the owned row left before browsing unowned items is restored.
                            // Example: owned row 1 equipped, click unowned row 4 (lastMyItemIndex
                            // becomes 1), then owned row 3: row 4 is skipped, row 1 is marked
                            // bought and row 3 equipped.
                            if (this.personalItemsList[this.currentTab].Contains(this.shopItemsList[this.currentTab][lastIndex[this.currentTab]]) > -1)
                            {
                                (tabs[currentTab] as ShopListViewController).MarkAsBought(lastIndex[this.currentTab]);
                            }
                            (tabs[currentTab] as ShopListViewController).MarkAsBought(this.lastMyItemIndex);
                            this.lastMyItemIndex = -1;
                        }
                        else
                        {
                            (tabs[currentTab] as ShopListViewController).MarkAsBought(lastIndex[this.currentTab]);
                        }
                    }
                    Debug.Log("bought: " + lastIndex[currentTab]);
                    Debug.Log("equip: " + currentIndex[currentTab]);
                    (tabs[currentTab] as ShopListViewController).MarkAsEquiped(currentIndex[this.currentTab]);
                    // Owned items are equipped in the real copy as well, so the choice survives
                    // InitReal and the save on exit.
                    this.personalItemsList[this.currentTab].Equipe(itemToCheck);
                    this.lastWasShopItem = false;
                }
                else
                {
                    // Unowned item: enable buying at its price without equipping it in the real
                    // copy.
                    this.buttonBuy.interactable = true;
                    this.price = (item as Item).Price;
                    // Only the first step from an owned item onto unowned ones records the owned
                    // row, so browsing several unowned rows keeps the original.
                    if (!this.lastWasShopItem)
                    {
                        this.lastMyItemIndex = lastIndex[this.currentTab];
                    }
                    lastWasShopItem = true;
                }
                // The view copy always equips the clicked item, owned or not, so the model
                // previews it.
                this.personalItemsListForView[this.currentTab].Equipe(itemToCheck);
            }
            else if (this.currentTab == 3)
            {
                print("in boost");
                // Boosts are always purchasable, with no ownership check.
                if (this.buttonBuy)
                {
                    this.buttonBuy.interactable = true;
                    this.price = (item as Item).Price;
                }
            }
            else
            {
                // Any tab past 3 lists packs, so the item is a Pack.
                Pack packToCheck = item as Pack;

                if (buttonBuy)
                {
                    // Pack ownership is judged only by whether the career inventory holds the
                    // pack's head. An owned pack is equipped in all three slots of both copies and
                    // flagged for saving; the price is set either way.
                    if (AppData.Career.Player.Inventory.Face.Contains(packToCheck.Head) != -1)
                    {
                        if (buttonBuy)
                        {
                            this.buttonBuy.interactable = false;
                        }
                        this.personalItemsList[0].Equipe(packToCheck.Head);
                        this.personalItemsList[1].Equipe(packToCheck.Boots);
                        this.personalItemsList[2].Equipe(packToCheck.Kit);
                        this.personalItemsListForView[0].Equipe(packToCheck.Head);
                        this.personalItemsListForView[1].Equipe(packToCheck.Boots);
                        this.personalItemsListForView[2].Equipe(packToCheck.Kit);
                        this.needsSave[0] = true;
                        this.needsSave[1] = true;
                        this.needsSave[2] = true;
                    }
                    else
                    {
                        if (buttonBuy)
                        {
                            this.buttonBuy.interactable = true;
                        }
                    }
                    price = packToCheck.Price;
                }
                else
                {
                    // Without a buy button, a pack is equipped straight away in both copies and
                    // flagged for saving.
                    this.personalItemsList[0].Equipe(packToCheck.Head);
                    this.personalItemsList[1].Equipe(packToCheck.Boots);
                    this.personalItemsList[2].Equipe(packToCheck.Kit);
                    this.personalItemsListForView[0].Equipe(packToCheck.Head);
                    this.personalItemsListForView[1].Equipe(packToCheck.Boots);
                    this.personalItemsListForView[2].Equipe(packToCheck.Kit);
                    this.needsSave[0] = true;
                    this.needsSave[1] = true;
                    this.needsSave[2] = true;
                }
            }
            this.DrawPlayerView();
        }

        /// <summary>
        /// Actions the tab click.
        /// </summary>
        /// <param name="tab">Tab.</param>
        protected override void ActionTabClick(int tab)
        {
            // Tabs 4 and 5 (packs and get-more) hide the player model and its stats.
            if (tab == 4 || tab == 5)
            {
                player.parent.gameObject.SetActive(false);
                playerStatsView.transform.parent.gameObject.SetActive(false);
            }

            else {
                player.parent.gameObject.SetActive(true);
                playerStatsView.transform.parent.gameObject.SetActive(true);

            }
            base.ActionTabClick(tab);
        }

        /// <summary>
        /// Draws the player view.
        /// </summary>
        private void DrawPlayerView()
        {
            // The model is drawn from the view copy. The stats combine the career stats with the
            // previewed face and boot items (view indices 0 and 1).
            Utils.BuildPlayerViewFromModel(this.player, this.inventoryStubView);
            this.playerStatsView.RefreshView(AppData.Career.Player.Stats, this.personalItemsListForView[0].CurrentItemAddres, this.personalItemsListForView[1].CurrentItemAddres);
            // The screenshot model is optional and mirrors the main one when present.
            if (screenshotPlayer)
            {
                Utils.BuildPlayerViewFromModel(this.screenshotPlayer, this.inventoryStubView);
                this.screenshotPlayerStatsView.RefreshView(AppData.Career.Player.Stats, this.personalItemsListForView[0].CurrentItemAddres, this.personalItemsListForView[1].CurrentItemAddres);
            }
        }

        /// <summary>
        /// Raises the get more yes event.
        /// </summary>
        private void OnGetMoreYes()
        {
            // Remembered so that BackFromGetMore can return to this tab.
            this.lastTabBeforeGetMore = this.currentTab;
            // Opens the get-more tab by invoking a button found by the name GetMore; the scene
            // must contain it.
            GameObject.Find("GetMore").GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>
        /// Raises the get more cancel event.
        /// </summary>
        private void OnGetMoreCancel()
        {
        }

        /// <summary>
        /// Buttons the buy.
        /// </summary>
        public void ButtonBuy()
        {
            // Equal amounts are enough: with a price of 100 and 100 coins, the purchase goes
            // ahead.
            if (this.price <= AppData.CurrentMoneyAmmount)
            {
                StartCoroutine(this.RoutineBuyAndSave());
            }
            else
            {
                DialogController.Instance.ShowDialog("ShopDialogContentNoMoney", "ShopDialogTitleNoMoney", this.OnGetMoreYes, this.OnGetMoreCancel);
            }
        }

        /// <summary>
        /// Actions the back.
        /// </summary>
        protected override void ActionBack()
        {
            // On the get-more tab, back returns to the previous shop tab instead of leaving the
            // panel.
            if (this.currentTab == 5)
            {
                this.BackFromGetMore();
            }
            else
            {
                base.ActionBack();
            }
        }

        /// <summary>
        /// Deactivate the specified skipRegistredBack.
        /// </summary>
        /// <param name="skipRegistredBack">If set to <c>true</c> skip registred back.</param>
        public override IEnumerator Deactivate(bool skipRegistredBack = false)
        {
            this.isLoading = true;
            LoadingController.ShowLoading("Loading");
            // One frame passes so the loading overlay is shown before the save begins.
            yield return null;
            bool saveDone = true;
            // Only face, boot and kit equips wait for exit; purchases are saved at once in
            // RoutineBuyAndSave.
            if (this.DataChanged())
            {
                Debug.Log("SAVE BEFORE EXIT " + base.name);
                IEnumerator<Result> saveAfterShop = AppData.CareerService.SaveCareerPlayerAfterShopping(AppData.Career.Player.Id, this.inventoryStubReal, AppData.Career.Player.Wallet, AppData.Career);
                // The service enumerator is advanced one step per frame. After the loop, Current
                // holds the final Result.
                while (saveAfterShop.MoveNext())
                {
                    yield return null;
                }
                // On failure the panel stays open. Retry runs Deactivate again; Cancel restores
                // the backup first, which clears every save flag so the next pass closes without
                // saving.
                if (saveAfterShop.Current.Failed)
                {
                    saveDone = false;
                    DialogController.Instance.ShowDialog("DialogContentSaveFail", "Sorry", this.RetrySaveAndBack, this.CancelChangesAndBack, "Retry", "Cancel");
                }
                else
                {
                    this.InitReal();
                }
            }
            if (saveDone)
            {
                Debug.Log("SKIP SAVE BEFORE EXIT (OR already saved) " + base.name);
                if (!skipRegistredBack)
                {
                    // Skipped when the caller has already handled back navigation.
                    base.RegistredActionBack();
                }
                for (int i = 0; i < this.tabs.Length; i++)
                {
                    // Only active tabs are deactivated, each one in turn.
                    if (this.tabs[i].isActiveAndEnabled)
                    {
                        yield return (StartCoroutine(this.tabs[i].Deactivate(true)));
                    }
                }
                yield return StartCoroutine(PrivateActionBack());
                this.isLoading = false;
                // The panel is hidden only after its tabs and the base back action have finished.
                base.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Cancels the changes and back.
        /// </summary>
        private void CancelChangesAndBack()
        {
            // RestoreBackup clears needsSave, so this Deactivate pass skips the save and closes.
            this.RestoreBackup();
            StartCoroutine(this.Deactivate(false));
        }

        /// <summary>
        /// Restores the backup.
        /// </summary>
        private void RestoreBackup()
        {
            if (this.inventoryStubBackup != null)
            {
                AppData.Career.Player.Inventory = (Inventory)Utils.DeepCopy(this.inventoryStubBackup);
                // Coins are restored along with the inventory, because RoutineBuyAndSave removes
                // them before saving.
                AppData.Career.Player.Wallet.Coins = this.playerWallet;
                AppData.Career.CareerDataChanged();
            }
            this.price = 0;
            this.needsSave = new bool[]{
                false,
                false,
                false
            };
        }

        /// <summary>
        /// Retries the save and back.
        /// </summary>
        private void RetrySaveAndBack()
        {
            // The save flags are still set, so Deactivate tries the save again.
            StartCoroutine(this.Deactivate(false));
        }

        /// <summary>
        /// Routines the buy and save.
        /// </summary>
        /// <returns>The buy and save.</returns>
        private IEnumerator RoutineBuyAndSave()
        {
            // The overlay is shown and a frame is yielded before any state changes.
            LoadingController.ShowLoading("LoadingLabelSaving");
            yield return null;
            Debug.Log("saveing shopping");
            // The clicked shop row is applied to the real copy: item tabs equip it, boosts use
            // Buy, and packs equip head, boots and kit from the same row of StarsItemsData.
            if (this.currentTab < 3)
            {
                this.personalItemsList[this.currentTab].Equipe(this.shopItemsList[this.currentTab][this.currentIndex[this.currentTab]]);
            }
            else if (this.currentTab == 3)
            {
                this.personalItemsList[this.currentTab].Buy(this.shopItemsList[this.currentTab][this.currentIndex[this.currentTab]]);
            }
            else
            {
                this.personalItemsList[0].Equipe(AppData.GameData.StarsItemsData.Supplies[this.currentIndex[this.currentTab]].Head);
                this.personalItemsList[1].Equipe(AppData.GameData.StarsItemsData.Supplies[this.currentIndex[this.currentTab]].Boots);
                this.personalItemsList[2].Equipe(AppData.GameData.StarsItemsData.Supplies[this.currentIndex[this.currentTab]].Kit);
            }
            // Coins are removed before saving. If the save fails, CancelChanges restores them from
            // the backup wallet value.
            AppData.Career.Player.Wallet.RemoveCoins(this.price);
            IEnumerator<Result> saveTask = AppData.CareerService.SaveCareerPlayerAfterShopping(AppData.Career.Player.Id, this.inventoryStubReal, AppData.Career.Player.Wallet, AppData.Career);
            while (saveTask.MoveNext())
            {
                yield return (null);
            }
            // On failure, Retry runs RetrySave and Cancel runs CancelChanges.
            if (saveTask.Current.Failed)
            {
                Debug.Log("saveing failed");
                LoadingController.HideLoading();
                yield return (null);
                DialogController.Instance.ShowDialog("DialogContentSaveFail", "Sorry", this.RetrySave, this.CancelChanges, "Retry", "Cancel");
            }
            else
            {
                // Name and price for the analytics event; if the tab matches no case they stay
                // empty and -1.
                var itemName = string.Empty;
                var itemPrice = -1.0;
                switch (currentTab)
                {
                    case 0:
                        itemName = AppData.GameData.PlayerItemsData.Supplies[this.currentIndex[this.currentTab]].Name;
                        itemPrice = AppData.GameData.PlayerItemsData.Supplies[this.currentIndex[this.currentTab]].Price;
                        break;

                    case 1:
                        itemName = AppData.GameData.BootsItemsData.Supplies[this.currentIndex[this.currentTab]].Name;
                        itemPrice = AppData.GameData.BootsItemsData.Supplies[this.currentIndex[this.currentTab]].Price;
                        break;

                    case 2:
                        itemName = AppData.GameData.KitsItemsData.Supplies[this.currentIndex[this.currentTab]].Name;
                        itemPrice = AppData.GameData.KitsItemsData.Supplies[this.currentIndex[this.currentTab]].Price;
                        break;

                    case 3:
                        itemName = AppData.GameData.BoostsItemsData.Supplies[this.currentIndex[this.currentTab]].Name;
                        itemPrice = AppData.GameData.BoostsItemsData.Supplies[this.currentIndex[this.currentTab]].Price;
                        break;

                    case 4:
                        itemName = AppData.GameData.StarsItemsData.Supplies[this.currentIndex[this.currentTab]].Name;
                        itemPrice = AppData.GameData.StarsItemsData.Supplies[this.currentIndex[this.currentTab]].Price;
                        break;
                }
                Analytics.LogEvent("In Game Purchase", this.currentIndex[this.currentTab].ToString(), itemName, (int)itemPrice);

                Debug.Log("saveing done");
                // A boost keeps its price and its enabled button, so the same boost can be bought
                // again at once.
                if (this.currentTab != 3)
                {
                    this.price = 0;
                    if (buttonBuy)
                    {
                        this.buttonBuy.interactable = false;
                    }
                }
                // Pushes the new purchase into the career and takes a fresh snapshot, so later
                // rollbacks and Addr comparisons start from it.
                this.InitReal();
                this.MakeBackup();
                Debug.Log(this.lastIndex[this.currentTab]);
                Debug.Log(this.currentIndex[this.currentTab]);
                // List marks are redone with the same rules as OnClickCallBack, and the bought row
                // is then marked equipped.
                if (this.currentTab < 3)
                {
                    if (this.lastIndex[this.currentTab] == -1)
                    {
                        (tabs[currentTab] as ShopListViewController).MarkAsBought(this.shopItemsList[this.currentTab].FindIndex(delegate (Item p) { return p.Addr == this.currentItemAddrs[this.currentTab]; }));
                    }
                    else
                    {
                        if (this.personalItemsList[this.currentTab].Contains(this.shopItemsList[this.currentTab][this.lastIndex[this.currentTab]]) > -1)
                        {
                            (tabs[currentTab] as ShopListViewController).MarkAsBought(this.lastIndex[this.currentTab]);
                        }
                    }
                    (tabs[currentTab] as ShopListViewController).MarkAsEquiped(currentIndex[currentTab]);
                }
                else if (this.currentTab == 3)
                {
                    (tabs[currentTab] as BoostListController).UpdateQuantity(currentIndex[currentTab]);
                }
                else
                {
                    (tabs[currentTab] as PackListController).SetMark(this.currentIndex[this.currentTab], true);
                }
                LoadingController.HideLoading();
                yield return (null);
            }
        }

        /// <summary>
        /// Cancels the changes.
        /// </summary>
        private void CancelChanges()
        {
            // Restores the career, then snapshots it again so the view and real copies match the
            // restored state.
            this.RestoreBackup();
            this.MakeBackup();
            // Reverts the list row: the item is shown for sale again, the boost quantity is
            // refreshed, or the pack mark is cleared.
            if (this.currentTab < 3)
            {
                (tabs[currentTab] as ShopListViewController).MarkAsProduct(currentIndex[currentTab]);
            }
            else if (this.currentTab == 3)
            {
                (tabs[currentTab] as BoostListController).UpdateQuantity(currentIndex[currentTab]);
            }
            else
            {
                (tabs[currentTab] as PackListController).SetMark(this.currentIndex[this.currentTab], false);
            }
        }

        /// <summary>
        /// Retries the save.
        /// </summary>
        private void RetrySave()
        {
            // The failed attempt has already removed the coins, so the retry deducts nothing more.
            this.price = 0;
            StartCoroutine(this.RoutineBuyAndSave());
        }

        /// <summary>
        /// Datas the changed.
        /// </summary>
        /// <returns><c>true</c>, if changed was datad, <c>false</c> otherwise.</returns>
        private bool DataChanged()
        {
            // Boosts have no flag, and packs set flags 0-2.
            return (this.needsSave[0] || this.needsSave[1] || this.needsSave[2]);
        }

        /// <summary>
        /// Backs from get more.
        /// </summary>
        public void BackFromGetMore()
        {
            this.TabClick(this.lastTabBeforeGetMore);
            // The buy button is shown again on return from the get-more tab.
            this.buttonBuy.gameObject.SetActive(true);
        }

        public void ButtonShare()
        {
            // Plays the click sound before the capture starts.
            SoundController.PlayButtonClick(ButtonType.Click);
            ActionShare();
        }

        private IEnumerator CaptureCamera()
        {
            // Waits until the frame has rendered before reading pixels.
            yield return new WaitForEndOfFrame();
            // The active render texture is saved and put back after reading, so other rendering is
            // left as it was.
            RenderTexture rt = RenderTexture.active;
            // Needs a scene object named ScreenshotCamera whose camera has a target texture; that
            // texture becomes the read source.
            RenderTexture.active = GameObject.Find("ScreenshotCamera").GetComponent<Camera>().targetTexture;
            GameObject.Find("ScreenshotCamera").GetComponent<Camera>().Render();

            // Reads the whole target texture into a CPU-side texture.
            Texture2D tex = new Texture2D(RenderTexture.active.width, RenderTexture.active.height);
            tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
            tex.Apply();
            RenderTexture.active = rt;

            byte[] bytes = tex.EncodeToPNG();
            // The texture is destroyed once encoded; only the PNG bytes are kept and written to
            // the capture path.
            UnityEngine.Object.Destroy(tex);
            Debug.Log("Capture");
            File.WriteAllBytes(this.GetDataPath(), bytes);

            yield return null;
        }

        private string GetDataPath()
        {
            return AppData.PATH_CAPTURE_ANDROID;
        }

        private void ActionShare()
        {
            ShareContentType capMode = ShareContentType.PlayerProfile;
            // The capture mode is stored as an int under mfcapturemode before the capture starts.
            PlayerPrefs.SetInt("mfcapturemode", (int)capMode);
            StartCoroutine(CaptureCamera());
        }
    }

}
