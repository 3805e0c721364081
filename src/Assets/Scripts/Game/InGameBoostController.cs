/*
 * Drives the four in-match boost buttons from the player's saved boost inventory. NormalizeList
 * collapses the inventory into one item per name and counts the copies into fixed slots: Jump 0,
 * Shoot 1, Speed 2, and any other name 3. UpdateView and UpdateCount then set each slot's button,
 * count label and shop button from that result. Using a boost removes one copy, saves the
 * inventory, notifies the listener, rebuilds the slots and runs a coroutine that shows the effect
 * and drains a cooldown cover, while itemsInUse keeps the slot locked.
 */
namespace Allemex.Minifootball.Game
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using Allemex.Minifootball.Model;

    public class InGameBoostController : MonoBehaviour
    {

        public GameObject boostEffectOnJump;
        public GameObject boostEffectOnShoot;
        public GameObject boostEffectOnSpeed;
        public GameObject boostEffectOnStamina;

        public Transform player;

        /// <summary>
        /// Reference to the inventory's boost catalog, re-read on every Initialize and UpdateCount.
        /// </summary>
        List<Model.Item> myItems;

        /// <summary>
        /// Slot-indexed distinct items after NormalizeList. A null entry means the player owns none
        /// of that boost.
        /// </summary>
        Model.Item[] items;
        /// <summary>
        /// Copies owned per slot, using the same indices as items. It is recreated at zero before
        /// each NormalizeList.
        /// </summary>
        int[] itemsCount;

        public Button[] boostButtons;
        public Button[] boostShop;
        public Image[] boostButtonsCover;
        public Text[] boostCounts;
        public GameObject[] boostTips;


        /// <summary>
        /// Set only through RegisterForUsedBoost. UseBoost calls it without a null check, so a
        /// listener must be registered before any boost is used.
        /// </summary>
        Action<Model.Item> NotifyForBoostUse = null;
        Action<string> NotifyForBoostShop = null;


        /// <summary>
        /// Recounts the inventory and refreshes the labels and shop buttons. It never re-enables
        /// the button of a slot whose cooldown is running.
        /// </summary>
        public void UpdateCount()
        {
            myItems = AppData.Career.Player.Inventory.Boost.Catalog;

            itemsCount = new int[4] { 0, 0, 0, 0 };

            NormalizeList();

            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i] != null)
                    {
                        boostCounts[i].text = itemsCount[i] + "";
                        boostCounts[i].gameObject.SetActive(itemsCount[i] > 0);

                        boostShop[i].gameObject.SetActive(itemsCount[i] == 0);
                        // A slot in cooldown keeps its button disabled. AnimateBooost restores the
                        // button when the cover drains.
                        if (!itemsInUse[i])
                        {
                            boostButtons[i].interactable = itemsCount[i] > 0;
                        }
                    }
                }
            }
        }

        public void UpdateView()
        {
            if (items == null || items.Length == 0)
            {
                for (int i = 0; i < boostButtons.Length; i++)
                {
                    boostButtons[i].interactable = false;
                    boostShop[i].gameObject.SetActive(true);

                    boostCounts[i].gameObject.SetActive(false);
                }
            }
            else
            {
                // A slot is clickable only when owned and not cooling down. Its shop button is
                // changed only while the slot is idle, and is shown just when nothing is owned.
                for (int i = 0; i < items.Length; i++)
                {
                    boostButtons[i].interactable = items[i] != null && !itemsInUse[i];

                    if (!itemsInUse[i])
                    {
                        boostShop[i].gameObject.SetActive(items[i] == null);

                    }

                    boostCounts[i].gameObject.SetActive(items[i] != null);

                    if (items[i] != null)
                    {
                        boostCounts[i].text = itemsCount[i] + "";
                    }
                }
            }
        }


        /// <summary>
        /// Walks the inventory once, counting each item into its slot by name and keeping the first
        /// item of each name. Because distinctItems holds one item per name, each copy matches at
        /// most one entry and is counted once. Example: catalog Jump, Speed, Jump gives itemsCount
        /// {2,0,1,0} and items {Jump, null, Speed, null}.
        /// </summary>
        void NormalizeList()
        {
            List<Model.Item> distinctItems = new List<Model.Item>();

            for (int i = 0; i < myItems.Count; i++)
            {
                bool found = false;
                for (int j = 0; j < distinctItems.Count; j++)
                {
                    if (ItemEquals(myItems[i], distinctItems[j]))
                    {
                        found = true;

                        switch (myItems[i].Name)
                        {
                            case "Jump": itemsCount[0]++; break;
                            case "Shoot": itemsCount[1]++; break;
                            case "Speed": itemsCount[2]++; break;
                            default: itemsCount[3]++; break;
                        }
                    }
                }
                if (!found)
                {
                    switch (myItems[i].Name)
                    {
                        case "Jump": itemsCount[0]++; break;
                        case "Shoot": itemsCount[1]++; break;
                        case "Speed": itemsCount[2]++; break;
                        default: itemsCount[3]++; break;
                    }
                    distinctItems.Add(myItems[i]);
                }
            }


            //Order by name
            items = distinctItems.OrderBy(b => b.Name).ToArray();
            // The name ordering is replaced by fixed slot positions. Every name other than Jump,
            // Shoot or Speed lands in slot 3, so if there are several such names, the
            // alphabetically last one holds the slot.
            Model.Item[] orderedItems = new Model.Item[4];
            for (int i = 0; i < items.Length; i++)
            {
                print(items[i].Name);
                if (items[i].Name == "Jump")
                {
                    orderedItems[0] = items[i];
                }
                else if (items[i].Name == "Shoot")
                {
                    orderedItems[1] = items[i];
                }
                else if (items[i].Name == "Speed")
                {
                    orderedItems[2] = items[i];
                }
                else
                {
                    orderedItems[3] = items[i];
                }
            }
            items = orderedItems;
        }

        /// <summary>
        /// Two items count as the same boost when their names match. No other field is compared.
        /// </summary>
        bool ItemEquals(Model.Item a, Model.Item b)
        {
            if (a.Name == b.Name)
                return true;
            return false;
        }

        void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Full rebuild: re-read the catalog, zero the counts, regroup the items and redraw.
        /// UseBoost calls this after removing a copy.
        /// </summary>
        void Initialize()
        {
            myItems = AppData.Career.Player.Inventory.Boost.Catalog;
            itemsCount = new int[4] { 0, 0, 0, 0 };
            NormalizeList();
            UpdateView();
        }

        /// <summary>
        /// Per-slot cooldown flags. AnimateBooost sets a flag for the length of the boost, and
        /// UpdateView and UpdateCount leave a flagged slot's button disabled.
        /// </summary>
        bool[] itemsInUse = new bool[4];
        /// <summary>
        /// indx is a slot number from 0 to 3. For an empty slot, this only disables the button.
        /// Otherwise the kept item is removed from the catalog and the inventory is saved before
        /// the listener is told. The slots are then rebuilt so the count drops before the cooldown
        /// starts.
        /// </summary>
        public void UseBoost(int indx)
        {
            print("Use boost: " + boostButtons[indx].name);
            boostButtons[indx].interactable = false;
            Item currBoost = items[indx];
            if (currBoost != null)
            {
                AppData.Career.Player.Inventory.Boost.Catalog.Remove(currBoost);
                Utils.SavePlayerInventoryInPrefs();

                NotifyForBoostUse(currBoost);
                Initialize();

                // Initialize may have just shown the shop button for a slot that is now empty,
                // because itemsInUse is not yet set. This hides it again.
                boostShop[indx].gameObject.SetActive(false);

                StartCoroutine(AnimateBooost(currBoost, indx));
            }
        }

        /// <summary>
        /// Casts the slot index to the Boosts enum and sends that member's name to the shop
        /// listener.
        /// </summary>
        public void ShopBoost(int indx)
        {
            Model.Boost.Boosts currBoost = (Model.Boost.Boosts)indx;
            NotifyForBoostShop(currBoost.ToString());
        }

        /// <summary>
        /// Waits one frame so it runs after UseBoost's rebuild. It then locks the slot, spawns the
        /// matching effect under the player, and drains the cover. A name matching none of the four
        /// boosts spawns no effect.
        /// </summary>
        IEnumerator AnimateBooost(Item currBoost, int indx)
        {
            yield return null;
            boostShop[indx].gameObject.SetActive(false);

            itemsInUse[indx] = true;
            boostButtons[indx].interactable = false;
            boostButtonsCover[indx].fillAmount = 1f;
            if (currBoost.Name.Equals("Jump"))
            {
                GameObject effect = Instantiate(boostEffectOnJump);
                effect.transform.SetParent(player, false);
            }
            else if (currBoost.Name.Equals("Speed"))
            {
                GameObject effect = Instantiate(boostEffectOnSpeed);
                effect.transform.SetParent(player, false);
            }
            else if (currBoost.Name.Equals("Shoot"))
            {
                GameObject effect = Instantiate(boostEffectOnShoot);
                effect.transform.SetParent(player, false);
            }
            else if (currBoost.Name.Equals("Stamina"))
            {
                GameObject effect = Instantiate(boostEffectOnStamina);
                effect.transform.SetParent(player, false);
            }
            // Lerp with t = Time.deltaTime lowers the fill by incr × deltaTime each frame, so the
            // cover empties in about BoostDuration seconds. With BoostDuration 10, incr is 0.1 and
            // a 0.02 s frame removes 0.002. The exact == 0 test is reached because Image clamps
            // fillAmount at 0.
            float incr = 1f / AppData.GameData.GameParams.BoostDuration;
            while (true)
            {
                boostButtonsCover[indx].fillAmount = Mathf.Lerp(boostButtonsCover[indx].fillAmount,
                    boostButtonsCover[indx].fillAmount - incr, Time.deltaTime * 1);
                if (boostButtonsCover[indx].fillAmount == 0)
                {
                    break;
                }
                yield return null;
            }
            // With the cooldown over, the button and shop button follow the counts from the last
            // rebuild.
            itemsInUse[indx] = false;
            boostButtons[indx].interactable = itemsCount[indx] > 0;
            boostShop[indx].gameObject.SetActive(itemsCount[indx] == 0);
        }

        /// <summary>
        /// Listeners are added rather than replaced, so registering twice makes each notification
        /// fire twice.
        /// </summary>
        public void RegisterForUsedBoost(Action<Item> boostUse, Action<string> boostShop)
        {
            NotifyForBoostUse += boostUse;
            NotifyForBoostShop += boostShop;
        }
        public GameObject shopPanel;

        public void ShowTip(int index)
        {
        }

        public void HideTip(int index)
        {
        }
    }
}
