/*
 * Shows a horizontal list of star packs: either every pack from the star supplies or, in personal
 * mode, only packs whose head the player owns. Initialize builds the rows itself in frame-limited
 * batches, and SetContent marks owned packs. A click moves the selection and passes the index and
 * pack to OnItemClickCallBack.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Allemex.Minifootball.Model;
using UnityEngine.UI;

namespace Allemex.Minifootball.Menu.Part
{
    public class PackListController : ListViewController
    {
        protected override IEnumerator Initialize() {
            // Personal mode lists owned packs in inventory order. Otherwise every supply pack is
            // listed.
            if(isPersonal)
                items = GetBuyedPacks().ToArray();
            else 
                items = AppData.GameData.StarsItemsData.Supplies.ToArray();
            scrollBar.value = 0;
            yield return StartCoroutine(ClearContent ());
            if (items != null && items.Length > 0) {
                // The width counts every slot, null ones too. For example, 4 items with itemWidth
                // 200, spacing 20 and padding 10 give 4 * 220 + 10 = 890.
                contentWidth = items.Length * (itemWidth + spacing) + padding;
                content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,contentWidth);
                float startTime = Time.time;
                for(int i = 0; i < items.Length; i++) {
                    if (items[i] == null)
                        continue;
                    GameObject ob = GameObject.Instantiate(itemPrefab);
                    ob.transform.SetParent(content, false);
                    SetContent(ob, i, OnItemClick);
                    // Yields a frame whenever building has run longer than
                    // ROUTINE_TASK_TIME_LIMIT, so long lists are spread over several frames.
                    if(Time.time - startTime > AppData.ROUTINE_TASK_TIME_LIMIT) {
                        startTime = Time.time;
                        yield return null;
                    }
                }
                isEmpty = false;
                leftArrow.interactable = true;
                rightArrow.interactable = true;
                scrollRect.enabled = true;
                scrollBar.gameObject.SetActive(true);
                if(announcement)
                    announcement.SetActive(false);
                // Runs the scroll handler once, after all rows exist and the new width is set.
                OnScrollValueChanged();
            }
            else {
                // An empty list disables scrolling and both arrows, and shows the announcement if
                // one is assigned.
                isEmpty = true;
                leftArrow.interactable = false;
                rightArrow.interactable = false;
                scrollRect.enabled = false;
                scrollBar.gameObject.SetActive(false);
                if(announcement)
                    announcement.SetActive(true);
            }
            
        }

        /// <summary>
        /// Matches each owned face by Addr against the supply packs and takes the first pack found.
        /// Faces with no pack are skipped, and a face listed twice yields its pack twice.
        /// </summary>
        private List<Pack> GetBuyedPacks() {
            List<Pack> res = new List<Pack>();
            for (int i = 0; i < AppData.Career.Player.Inventory.Face.Catalog.Count; i++) {
                for (int j = 0; j < AppData.GameData.StarsItemsData.Supplies.Count;j++ ){
                    if(AppData.Career.Player.Inventory.Face.Catalog[i].Addr == AppData.GameData.StarsItemsData.Supplies[j].Head.Addr){
                        res.Add(AppData.GameData.StarsItemsData.Supplies[j]);
                        break;
                    }
                }
            }
            return res;
        }

        //Set single row to row view
        protected override void SetContent(GameObject ob, int i, Action<int> onItemClick) {
            Pack item = items[i] as Pack;            
            ob.GetComponent<ItemIndexerPack>().SetContent(item);
            base.SetContent(ob, i, onItemClick);
            // Contains returns -1 for a head that is not owned, so only owned packs get the mark.
            this.SetMark(i, AppData.Career.Player.Inventory.Face.Contains(item.Head) != -1);
        }

        /// <summary>
        /// Replaces the base click handling. The previous row is deselected before the new one is
        /// selected, and the callback, if set, gets the index and the pack.
        /// </summary>
        protected override void OnItemClick(int indx) {
            lastIndex = currentIndex;
            currentIndex = indx;
            SetSelect(lastIndex, false);
            SetSelect(currentIndex, true);

            if (OnItemClickCallBack != null)
                OnItemClickCallBack(currentIndex, items[currentIndex]);
        }   
    }
}
