/*
 * Searches for opponents by name or by league code and forwards profile requests to the challenge
 * controller. Three input fields store their text when editing ends. OnClickSearch uses the name
 * if one is set; otherwise it checks rank and number and combines them into a league code for
 * searchResultController.
 */
namespace Allemex.Minifootball.Menu
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Career;
    using Model;
    using Panel;
    using Tile;
    using UnityEngine;
    using UnityEngine.UI;

    public class PanelFindFriend : PartialScene
    {
        public InputField InputFieldName;

        public InputField InputFieldLeagueRank;

        public InputField InputFieldLeagueNumb;

        public PanelChallangeController panelChallangeController;

        public TileSearchResultController searchResultController;

        /// <summary>
        /// Guards the listener setup so that repeated initialization does not add duplicate
        /// listeners.
        /// </summary>
        private bool loaded;

        string playerName = String.Empty;
        string leaguaRank = String.Empty;
        string leagueNumb = String.Empty;

        protected override IEnumerator Initialize()
        {
            if (!loaded)
            {
                this.InputFieldName.onEndEdit.AddListener(this.getinputFieldName);
                this.InputFieldLeagueRank.onEndEdit.AddListener(this.getinputFieldLeagueRank);
                this.InputFieldLeagueNumb.onEndEdit.AddListener(this.getinputFieldLeagueNumb);

                loaded = true;
            }

            yield break;
        }
        void getinputFieldName(string name)
        {
            playerName = name;
        }
        void getinputFieldLeagueRank(string Rank)
        {
            leaguaRank = Rank;
        }
        void getinputFieldLeagueNumb(string number)
        {
            leagueNumb = number;
        }

        public void OnClickSearch()
        {
            // A non-empty name wins, and the league fields are then ignored.
            if (playerName != String.Empty)
            {
                Analytics.LogEvent("Player", "Search Opponent", string.Empty);
                this.searchResultController.SearchPlayersByName(playerName);
            }
            else
            {
                // The rank is upper-cased first, so rank "b" with number "3" becomes the code
                // "B.3".
                leaguaRank = leaguaRank.ToUpper();
                if (LeaguaNameIsValid(leaguaRank, leagueNumb))
                {
                    this.searchResultController.SearchPlayersByLeague(leaguaRank + "." + leagueNumb);
                }
                else
                {
                    // Failed validation throws an exception rather than showing a message.
                    throw new Exception("invalidName");
                }
            }
        }

        public void ButtonSearchMasterLeague()
        {
            this.searchResultController.SearchPlayersByLeague("masterleague");
        }

        /// <summary>
        /// Accepts masterleague in any letter case when the number is empty. Otherwise both fields
        /// must be non-empty, only the first rank character must be A to Z, and the number must
        /// parse as an Int32, so "-2" passes.
        /// </summary>
        bool LeaguaNameIsValid(string leaguaRank, string leagueNumb)
        {
            if (leaguaRank.ToLower() == "masterleague" && leagueNumb == String.Empty)
            {
                return true;
            }

            if (leaguaRank == String.Empty || leagueNumb == String.Empty)
            {
                return false;
            }
            if (leaguaRank[0] < 'A' || leaguaRank[0] > 'Z')
            {
                return false;
            }
            int temp;
            bool res = Int32.TryParse(leagueNumb, out temp);
            if (!res)
            {
                return false;
            }

            return true;
        }

        List<CareerPlayer> GetPlayersByName(string name)
        {
            return new List<CareerPlayer>() { new CareerPlayer() };
        }

        List<CareerPlayer> GetPlayersByLeague(string LeagueName)
        {
            return new List<CareerPlayer>() { new CareerPlayer() };
        }

        /// <summary>
        /// Forwards to panelChallangeController, which must be assigned.
        /// </summary>
        public void ShowPlayerInfo(Model.Player player)
        {
            print("second");
            panelChallangeController.ShowPlayerInfo(player);
        }
    }
}
