/*
 * Fills a list view with trophy entries and binds each cell to one of them. In league mode, each
 * honor in the career player's honors list is placed twice in items, so a two-column grid can show
 * the champion and the runner-up of the same honor side by side. Otherwise items is the trophy
 * catalog as it is. Initialize must fill items before the base coroutine runs. SetContent then
 * picks the cell component and image by the same isLeagueTrophies flag: cells need
 * ItemIndexerDoubleName in league mode and ItemIndexer otherwise.
 */
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Menu;
using Allemex.Minifootball.Menu.Part;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Allemex.Minifootball.Menu.Part
{
    public class TrophiesListController : ListViewController
    {
        /// <summary>
        /// Chooses between the career honors view and the trophy catalog view. Both Initialize and
        /// SetContent read it, so it must stay the same between them.
        /// </summary>
        public bool isLeagueTrophies = false;
        protected override IEnumerator Initialize()
        {
            if (isLeagueTrophies)
            {
                //Filling array with honor with regard to have a 2 columns grid
                items = new object[AppData.Career.Player.HonorsList.Count * 2];
                // Example: 3 honors give 6 items, with honor k stored at indices 2k and 2k+1.
                for (int k = 0; k < AppData.Career.Player.HonorsList.Count; k++)
                {
                    items[k * 2] = AppData.Career.Player.HonorsList[k];
                    items[k * 2 + 1] = AppData.Career.Player.HonorsList[k];
                }

            }
            else
            {
                items = AppData.Trophies.Catalog;
            }


            // The base coroutine runs only after items has been assigned.
            yield return StartCoroutine(base.Initialize());
        }

        protected override void OnItemClick(int indx)
        {

        }
        protected override void SetContent(GameObject ob, int i, Action<int> onItemClick)
        {
            if (isLeagueTrophies)
            {
                string resourceUrl;
                HonorForView honor = items[i] as HonorForView;

                // League index 1 gets the LeagueCup1 images, and every other index shares the
                // LeagueCupX images.
                if (honor.Index == 1)
                {
                    // Even slots show the champion and odd slots show the runner-up of the same
                    // honor.
                    if (i % 2 == 0)
                    {
                        resourceUrl = "LeagueCup1_1";
                        ob.GetComponent<ItemIndexerDoubleName>().SetContent(Utils.LeagueNumberIntoName(honor.Index), AppData.Strings.Labels["Title"] + " : " + honor.Champion, pathToImageResource + resourceUrl, AppData.Strings.Labels["Champion"]);

                    }
                    else
                    {
                        resourceUrl = "LeagueCup1_2";
                        ob.GetComponent<ItemIndexerDoubleName>().SetContent(Utils.LeagueNumberIntoName(honor.Index), AppData.Strings.Labels["Title"] + " : " + honor.Runnerup, pathToImageResource + resourceUrl, AppData.Strings.Labels["Runnerup"]);
                    }
                }
                else
                {
                    if (i % 2 == 0)
                    {
                        resourceUrl = "LeagueCupX_1";
                        ob.GetComponent<ItemIndexerDoubleName>().SetContent(Utils.LeagueNumberIntoName(honor.Index), AppData.Strings.Labels["Title"] + " : " + honor.Champion, pathToImageResource + resourceUrl, AppData.Strings.Labels["Champion"]);

                    }
                    else
                    {
                        resourceUrl = "LeagueCupX_2";
                        ob.GetComponent<ItemIndexerDoubleName>().SetContent(Utils.LeagueNumberIntoName(honor.Index), AppData.Strings.Labels["Title"] + " : " + honor.Runnerup, pathToImageResource + resourceUrl, AppData.Strings.Labels["Runnerup"]);
                    }
                }

                
            }
            else
            {
                // Catalog entries are Trophie objects, and their Id serves as both the label key
                // and the image resource name.
                Trophie trophies = items[i] as Trophie;
                ob.GetComponent<ItemIndexer>().SetContent(AppData.Strings.Labels[trophies.Id], AppData.Strings.Labels["Title"] + " : " + trophies.Number, pathToImageResource + trophies.Id);
            }

            // The base binding runs after the content is set, and the click callback is passed
            // through to it.
            base.SetContent(ob, i, onItemClick);
        }

    }
}
