/*
 * Fills a scrolling list with career players found either by name or by league, and forwards a
 * tapped row to panelFindFriend. Each public search method starts a coroutine that shows loading
 * and steps the service enumerator to completion. It then converts the Parse objects into the
 * shared players list, clears the old rows, resizes the content and instantiates one simpleRow
 * copy per player. A failed request logs the exception and leaves an empty list, so the old rows
 * are still cleared.
 */
namespace Allemex.Minifootball.Menu.Tile
{
    using Allemex.Minifootball.Career;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Parse;
    using Allemex.Minifootball.Model;
    using Allemex.Minifootball.Menu.Part;
    using System;

    public class TileSearchResultController : TileController
    {
        public GameObject simpleRow;
        public Transform content;
        /// <summary>
        /// Results of the most recent search; each coroutine overwrites it before building rows.
        /// </summary>
        List<Allemex.Minifootball.Career.CareerPlayer> players;

        public PanelFindFriend panelFindFriend;

        public void SearchPlayersByName(string playerName)
        {
            StartCoroutine(getLeaguePlayersByName(playerName));
        }

        public void SearchPlayersByLeague( string LeagueName)
        {
            StartCoroutine(getLeaguePlayersByLeagueName( LeagueName));
        }

        /// <summary>
        /// Left empty, so the list is filled only by the explicit search calls.
        /// </summary>
        public override void LoadTile()
        {
            
        }

        /// <summary>
        /// leagueName is turned into a league number by Utils.LeagueNameIntoNumber before the
        /// request is made.
        /// </summary>
        public IEnumerator getLeaguePlayersByLeagueName(string leagueName)
        {
          
            ShowLoading();
            print(Utils.LeagueNameIntoNumber(leagueName));
            IEnumerator<Result<ParseObject>> taskGetPlayers = 
                AppData.CareerService.GetLeagueWithPlayers(Utils.LeagueNameIntoNumber(leagueName));

            // The service call is a hand-driven enumerator that is stepped once per frame until it
            // is exhausted; its last Current value is the result.
            while (taskGetPlayers.MoveNext())
            {
                yield return null;
            }
            Result<ParseObject> resGetLeagueWithPlayers = taskGetPlayers.Current;

            if (resGetLeagueWithPlayers.Failed)
            {
                print("Fail");
                Analytics.LogException(resGetLeagueWithPlayers.Exception, "GetLeagueWithPlayers");
                players = new List<Allemex.Minifootball.Career.CareerPlayer>();
            }
            else
            {
                // The league's Players column is read as a sequence of objects, and each element
                // is cast to ParseObject, so any element of another type throws
                // InvalidCastException.
                IEnumerable<System.Object> playerList = resGetLeagueWithPlayers.Response.Get<IEnumerable<System.Object>>(TableLeague.Players.ToString());
                List<ParseObject> playerObjects = new List<ParseObject>();
                foreach (System.Object item in playerList)
                {
                    playerObjects.Add((ParseObject)item);
                }
                players =
                     Utils.GetPlayersFromParseObject(playerObjects);
                
            }

            float taskTime = Time.time;
            // Unity's Destroy takes effect only at the end of the frame, so the child count is
            // captured once and children are destroyed from the last index down instead of relying
            // on childCount shrinking.
            if (content.childCount > 0)
            {
                int count = content.childCount;
                while (count > 0)
                {
                    Destroy(content.GetChild(count - 1).gameObject);
                    count--;
                }
            }


            // Each row takes 130 units plus a fixed 10, so 4 players give 530 and an empty result
            // gives 10.
            int contentHeight = players.Count * 130 + 10;
            content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentHeight);


            taskTime = Time.time;
            for (int i = 0; i < players.Count; i++)
            {
                GameObject ob = Instantiate(simpleRow);
                ob.transform.SetParent(content, false);
                ob.GetComponent<Image>().color = Color.black;
                // Each row receives its index i and the onClick callback, and is activated only
                // after initialization.
                ob.GetComponent<PartFindPlayerMiniRow>().Initialize(players[i], i, onClick);
                ob.SetActive(true);
                if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
                {
                    taskTime = Time.time;
                    yield return null;
                }
            }
            HideLoading(true);
            yield return null;
        }

        public IEnumerator getLeaguePlayersByName(string playerName)
        {
            ShowLoading();
            IEnumerator<Result<IEnumerable<ParseObject>>> taskGetPlayers = AppData.CareerService.GetPlayersByName(playerName);

            while (taskGetPlayers.MoveNext())
            {
                yield return null;
            }
            Result<IEnumerable<ParseObject>> resGetCareerPlayersByName = taskGetPlayers.Current;


            if (resGetCareerPlayersByName.Failed)
            {
                Analytics.LogException(resGetCareerPlayersByName.Exception, "GetPlayersByName");
                players = new List<Allemex.Minifootball.Career.CareerPlayer>();
            }
            else
            {
                players =
                     Utils.GetPlayersFromParseObject(resGetCareerPlayersByName.Response);
                
            }

            float taskTime = Time.time;
            if (content.childCount > 0)
            {
                int count = content.childCount;
                while (count > 0)
                {
                    Destroy(content.GetChild(count - 1).gameObject);
                    count--;
                }
            }


            int contentHeight = players.Count * 130 + 10;
            content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentHeight);


            taskTime = Time.time;
            for (int i = 0; i < players.Count; i++)
            {
                GameObject ob = Instantiate(simpleRow);
                ob.transform.SetParent(content, false);
                ob.GetComponent<Image>().color = Color.black;
                ob.GetComponent<PartFindPlayerMiniRow>().Initialize(players[i], i, onClick);
                ob.SetActive(true);
                if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
                {
                    taskTime = Time.time;
                    yield return null;
                }
            }
            HideLoading(true);
            yield return null;
        }

        /// <summary>
        /// Row callback that plays the click sound, then opens the player's details through
        /// ShowPlayerInfo.
        /// </summary>
        private void onClick(Allemex.Minifootball.Model.Player player)
        {
            SoundController.PlayButtonClick(ButtonType.Click);
            ShowPlayerInfo(player);
        }


        public void ShowPlayerInfo(Allemex.Minifootball.Model.Player player)
        {

            print("first");
            panelFindFriend.ShowPlayerInfo(player);
        }

    }
}
