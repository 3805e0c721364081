/*
 * Drives the in-match boost picker. It extends the boost list with a preview of the player and
 * lets the user select a boost they own. On use, it removes the boost from the career inventory,
 * tells registered listeners, attaches a visual effect to the player and saves the inventory.
 * Selection state lives in the inherited currentIndex and lastIndex: OnItemClick sets them, and
 * OnClickUse reads them, resets both to -1 and rebuilds the list through the base initialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Allemex.Minifootball.Menu.Part;
using Allemex.Minifootball.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Menu.Items
{
    public class ItemInGameBoostController : BoostListController
    {
        public GameObject player;

        public GameObject buttonBuy;

        public GameObject playerWithBench;

        private bool userBuyOrUsedSomething;

        private int clickedItemIndx = -1;

        public GameObject boostEffectOnJump;

        public GameObject boostEffectOnShoot;

        public GameObject boostEffectOnSpeed;

        public GameObject boostEffectOnStamina;

        public GameObject boostEffectOnHealth;

        /// <summary>
        /// Multicast delegate built up by RegisterForUsedBoost; OnClickUse invokes it with the
        /// boost just spent.
        /// </summary>
        private Action<Item> NotifyForBoostUse;

        public void RegisterForUsedBoost(Action<Item> action)
        {
            NotifyForBoostUse += action;
        }

        protected override IEnumerator Initialize()
        {
            yield return StartCoroutine(base.Initialize());
            // The bench preview is shown only while the boost catalog holds at least one entry.
            playerWithBench.SetActive(AppData.Career.Player.Inventory.Boost.Catalog.Count != 0);
            Utils.BuildPlayerViewFromModel(player.transform, AppData.Career.Player.Inventory);
            buttonBuy.GetComponent<Button>().interactable = false;
        }

        protected override void OnItemClick(int indx)
        {
            lastIndex = currentIndex;
            currentIndex = indx;
            SetSelect(lastIndex, active: false);
            SetSelect(currentIndex, active: true);
            // The use button is disabled first and re-enabled only when the selected boost has a
            // quantity above zero, so a boost the player has none of cannot be used.
            buttonBuy.GetComponent<Button>().interactable = false;
            if (GetBoostQuantity(items[currentIndex] as Item) > 0)
            {
                buttonBuy.GetComponent<Button>().interactable = true;
                clickedItemIndx = indx;
            }
        }

        public void OnClickUse()
        {
            SetSelect(currentIndex, active: false);
            buttonBuy.GetComponent<Button>().interactable = false;
            Item item = items[currentIndex] as Item;
            // The item is taken out of the catalog before UpdateQuantity and the listeners run,
            // and the change is then persisted to player prefs.
            AppData.Career.Player.Inventory.Boost.Catalog.Remove(item);
            UpdateQuantity(currentIndex);
            NotifyForBoostUse(item);
            PlayEffectAnimation(item);
            Utils.SavePlayerInventoryInPrefs();
            lastIndex = -1;
            currentIndex = -1;
            // Rebuilds the list through the base initialization only, skipping this class's
            // override, so the player preview is not rebuilt.
            StartCoroutine(base.Initialize());
        }

        private void PlayEffectAnimation(Item item)
        {
            if (item.Name.Equals("Jump"))
            {
                GameObject effect = UnityEngine.Object.Instantiate(boostEffectOnJump);
                // With worldPositionStays false the prefab keeps its local offset relative to the
                // player, so the effect follows the player's transform.
                effect.transform.SetParent(player.transform, worldPositionStays: false);
            }
            else if (item.Name.Equals("Speed"))
            {
                GameObject effect = UnityEngine.Object.Instantiate(boostEffectOnSpeed);
                effect.transform.SetParent(player.transform, worldPositionStays: false);
            }
            else if (item.Name.Equals("Shoot"))
            {
                GameObject effect = UnityEngine.Object.Instantiate(boostEffectOnShoot);
                effect.transform.SetParent(player.transform, worldPositionStays: false);
            }
            else if (item.Name.Equals("Stamina"))
            {
                GameObject effect = UnityEngine.Object.Instantiate(boostEffectOnStamina);
                effect.transform.SetParent(player.transform, worldPositionStays: false);
            }
        }
    }
}
