/*
 * Shows the career leagues as a binary tree numbered like a heap: league 1 is the root, league n
 * sits above leagues 2n and 2n+1, and leagues on one level are numbered left to right. Six node
 * objects show a neighbourhood: the current league in mid, its parent on top, its same-level
 * neighbours left and right, and its two children below. drawTree hides any node that falls
 * outside the tree or past the number of leagues. Button clicks move currentLeagueIndex and
 * redraw, while the mid button fetches that league's players and matches, fills partLeagueMini and
 * calls the showLeagueInfo callback set through SetActions. The current position and the last
 * loaded league persist between openings of the panel.
 */
using Allemex.Minifootball.Menu.Panel;
using Allemex.Minifootball.Menu.Part;
using Allemex.Minifootball.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Career
{
    public class PanelCareerTree : PartialScene
    {
        public GameObject top;
        public GameObject left;
        public GameObject right;
        public GameObject mid;
        public GameObject bottomLeft;
        public GameObject bottomRight;

        private List<CareerPlayer> players;
        private List<CareerMatch> matches;
        public PartLeagueMini partLeagueMini;
        private CareerPlayer[] playersArray;

        private System.Action<Player> showPlayerInfo;
        private System.Action showLeagueInfo;

    
        /// <summary>
        /// Replaced in Initialize by the league count from the server status; it bounds the
        /// children and the right neighbour that drawTree shows.
        /// </summary>
        private int totalNumberOfLeagues = 20;
    
        /// <summary>
        /// -1 means no position yet, so Initialize picks a start; later openings keep wherever the
        /// player browsed to.
        /// </summary>
        private int currentLeagueIndex = -1;

        /// <summary>
        /// Index of the league whose data is in partLeagueMini; a mid click on the same league
        /// skips the fetch.
        /// </summary>
        private int lastLeagueNumb = -1;

        

        public void SetActions(System.Action<Player> showPlayerInfo, System.Action showLeagueInfo)
        {
            this.showPlayerInfo = showPlayerInfo;
            this.showLeagueInfo = showLeagueInfo;
        }

        protected override IEnumerator Initialize()
        {
            print("ae");
            totalNumberOfLeagues = AppData.Career.ServerStatus.Leagues;
            // Professionals start on their own league, and everyone else at league 1, the root.
            if (currentLeagueIndex == -1)
            {
                if (AppData.Career.Player.IsProfessional)
                {
                    currentLeagueIndex = AppData.Career.League.Index; //Mid
                }
                else
                {
                    currentLeagueIndex = 1; //Mid
                }
            }
            

            drawTree(currentLeagueIndex);
            yield return null;
        }


      
        /// <summary>
        /// Moves along the tree: 0 goes to the parent (n/2), 1 and 3 to the left and right
        /// neighbours, and 4 and 5 to the children 2n and 2n+1. Button 2 loads the current league
        /// instead of moving. For example, from 5, top gives 2, left 4, right 6 and the children 10
        /// and 11. The index is not bounded here.
        /// </summary>
        public void onButtonClick(int buttonIndex)
        {
           // Cleared on each click; drawTree turns it back on only when the parent shown is league
           // 1.
           top.transform.GetChild(2).gameObject.SetActive(false);
            if (buttonIndex == 0) //top
            {
                currentLeagueIndex = currentLeagueIndex / 2;
            }
            if (buttonIndex == 1) // left
            {
                currentLeagueIndex--;
            }
            if (buttonIndex == 2) //mid
            {
                StartCoroutine(LoadLeague(currentLeagueIndex));
            }
            if (buttonIndex == 3) // right
            {
                currentLeagueIndex++;
            }
            if (buttonIndex == 4) // below left
            {
                currentLeagueIndex = currentLeagueIndex * 2;
            }
            if (buttonIndex == 5) // below right
            {
                currentLeagueIndex = currentLeagueIndex * 2 + 1;
            }
            if (buttonIndex != 2)
            {
                drawTree(currentLeagueIndex);
            }
        }

        public IEnumerator LoadLeague(int indx)
        {
            LoadingController.ShowLoading("LoadingLabelLoading");
            // Fetches only when the league differs from the last loaded one; either way, the
            // league info callback runs at the end.
            if (lastLeagueNumb != indx)
            {

                var  taskForplayers = AppData.CareerService.GetLeagueWithPlayers(indx);

                while (taskForplayers.MoveNext())
                {
                    yield return null;
                }
                // On failure the dialog is shown, loading is hidden and the coroutine stops before
                // lastLeagueNumb is updated, so the next click retries.
                if(taskForplayers.Current.Failed){
                    DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem", null, null, true);

                    LoadingController.HideLoading();
                    yield break;
                }
                

                Result<Parse.ParseObject> result = taskForplayers.Current;

                // The league row stores its players as a list under the Players column; each entry
                // is cast to ParseObject, so an entry of any other type throws
                // InvalidCastException.
                var playersIds = result.Response.Get<List<object>>(TableLeague.Players.ToString());
                List<Parse.ParseObject> playersIdsInParseObject = new List<Parse.ParseObject>();
                foreach (var item in playersIds)
                {
                    playersIdsInParseObject.Add((Parse.ParseObject)item);
                }

                players = Utils.GetPlayersFromParseObject(playersIdsInParseObject);

                

                // Matches are requested by the league's object id and the current server run.
                var taskForMatches = AppData.CareerService.GetLeagueMatches(result.Response.ObjectId, AppData.Career.ServerStatus.Run);
                while (taskForMatches.MoveNext())
                {
                    yield return null;
                }
                if(taskForMatches.Current.Failed){
                    DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem", null, null, true);

                    LoadingController.HideLoading();
                    yield break;
                }

                // The list is copied into an array, which is then sorted against the matches
                // before the table is built.
                playersArray = new CareerPlayer[players.Count];
                this.matches = Utils.GetMatchesFromParesObjectList(taskForMatches.Current.Response);
                for (int i = 0; i < players.Count; i++)
                {
                    playersArray[i] = players[i];
                }
                Utils.SortTeams(playersArray, matches);

                // "none" is passed where the home panel passes the current player's Id.
                yield return StartCoroutine(partLeagueMini.Initilize(playersArray, OnPlayerClick, matches, "none", Utils.LeagueNumberIntoName(indx)));
            }

            lastLeagueNumb = indx;
            ShowLeagueInfo();
        }

        private void ShowLeagueInfo()
        {
            if (showLeagueInfo != null)
            {
                showLeagueInfo();
            }
        }

        private void OnPlayerClick(Player pl)
        {
            ShowPlayerInfo(pl);
        }

        public void ShowPlayerInfo(Player player)
        {
            if (showPlayerInfo != null)
            {
                showPlayerInfo(player);
            }
        }

        /*
         * Draws the tree nodes around the node we are on now.
         */
        private void drawTree(int midIndex)
        {
            MakeAllNodeVisible();
            bool topDraw = true;
            bool leftDraw = true;
            bool rightDraw = true;
            bool bottomLeftDraw = true;
            bool bottomRightDraw = true;
            // League 1 shows the MasterLeague label instead of a name from LeagueNumberIntoName.
            if (midIndex == 1){
                mid.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels["MasterLeague"];
            }else{
                DrawNode(midIndex, mid);
            }
            // Integer division gives the parent; among positive indices only league 1 yields 0,
            // which hides the top node.
            int divideByTwoIndex = midIndex / 2;
            if (divideByTwoIndex == 0)
            { 
                topDraw = false;
            }
            // A power of two is the first league on its level, so nothing lies to its left; for
            // example, 4 hides left, while 5 shows 4.
            if (isPowerOfTwo(midIndex))
            {
                leftDraw = false;
            }
           
            // A number one below a power of two is the last on its level (3, 7, 15 and so on), and
            // the highest league has no right neighbour either.
            if (midIndex == totalNumberOfLeagues ||  isPowerOfTwoMinusOne(midIndex))
            {
             rightDraw = false;
            }
            // Children are hidden when their number exceeds the league count; with 20 leagues,
            // league 10 shows 20 but not 21, and league 11 shows neither.
            if(midIndex*2 > totalNumberOfLeagues){
                bottomLeftDraw = false;
            }
            if (midIndex * 2 +1 > totalNumberOfLeagues)
            {
                bottomRightDraw = false;
            }
            
            if (topDraw)
            {
                // Extra child 2 of the top node is shown only when the parent is league 1.
                if (divideByTwoIndex == 1) 
                {
                    top.transform.GetChild(2).gameObject.SetActive(true);
                }
                DrawNode(divideByTwoIndex, top);
               
            }else{
                top.SetActive(false);
            }
            if (leftDraw)
            {
                DrawNode(midIndex - 1, left);
            }else{
                left.SetActive(false);
            }
            if (rightDraw)
            {
                DrawNode(midIndex + 1, right);
            }else{
                right.SetActive(false);
            }
            if (bottomLeftDraw)
            {
                DrawNode(midIndex * 2, bottomLeft);
            }
            else{
                    bottomLeft.SetActive(false);
            }
            if (bottomRightDraw)
            {
                DrawNode(midIndex * 2 +1, bottomRight);
            }else{
                bottomRight.SetActive(false);
            }
        }

        /// <summary>
        /// Every node is reactivated before drawing, because drawTree only ever deactivates the
        /// ones it does not need.
        /// </summary>
        private void MakeAllNodeVisible()
        {
            top.SetActive(true);
            left.SetActive(true);
            mid.SetActive(true);
            right.SetActive(true);
            bottomLeft.SetActive(true);
            bottomRight.SetActive(true);
        }

        private void DrawNode(int nodeNumb, GameObject Node)
        {
            string strLabel=Utils.LeagueNumberIntoName(nodeNumb);
           // Each node's label sits at child 1, child 0.
           Node.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = strLabel;
        
        }
        /// <summary>
        /// Tests whether log2(n) is a whole number. n = 8 gives 3.0, equal to its truncation, so
        /// true; n = 6 gives about 2.58 against 2, so false. n = 1 gives 0 and counts as a power of
        /// two.
        /// </summary>
        private bool isPowerOfTwo(int n)
        {
            double powerOfTwo = Math.Log(n, 2);
            if (powerOfTwo == (int)Math.Log(n, 2))
            {
                return true;
            }
            else {
                return false;
            }
        }
        /// <summary>
        /// True for 1, 3, 7, 15 and so on, by testing n + 1.
        /// </summary>
        private bool isPowerOfTwoMinusOne(int n)
        {
            if (isPowerOfTwo(n + 1))
            {
                return true;
            }
            else {
                 return false;
            }
        }

       
    }
}
