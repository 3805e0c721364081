using Allemex.Minifootball.Menu;
using Allemex.Minifootball.Model;
using System.Collections;
using UnityEngine;

namespace Allemex.Minifootball.Menu.Panel
{
    /// <summary>
    /// Class to organize two boxes for selecting one object from two list (home/away)
    /// </summary>
    public class PanelSelectionController : PartialScene
    {  
        public SelectionController selectionHome;

        public SelectionController selectionAway;

        protected League[] teamsHome;

        protected League[] teamsAway;

        /// <summary>
        /// Only stores the arrays. Initialize reads them later, so this must be called before
        /// initialization. Away defaults to null for a panel with a single list.
        /// </summary>
        public virtual void SetContent(League[] teamsHome, League[] teamsAway = null)
        {
            this.teamsHome = teamsHome;
            this.teamsAway = teamsAway;
        }

        protected override IEnumerator Initialize()
        {
            yield return StartCoroutine(InitializeTeams(teamsHome, teamsAway));
        }

        /// <summary>
        /// Helper method for initializing list of teams. As we can have this class with different 
        /// content structure, this method is used on different structure.
        /// </summary>
        /// <param name="teamsHome"></param>
        /// <param name="teamsAway"></param>
        /// <returns></returns>
        public IEnumerator InitializeTeams(League[] teamsHome, League[] teamsAway = null)
        {
            // Home is fully initialized before away starts, because each coroutine is awaited in
            // turn.
            yield return StartCoroutine(selectionHome.InitializeTeams(teamsHome));

            // With no away list, the away box is left untouched rather than given an empty list.
            if (teamsAway != null)
            {
                yield return StartCoroutine(selectionAway.InitializeTeams(teamsAway));
            }
        }

        /// <summary>
        /// Get the array with the position for home selection cursor;
        /// </summary>
        public int[] SelectedCursorHome
        {
            get
            {
                return selectionHome.SelectedCursor;
            }
        }

        /// <summary>
        /// Get the array with the position for away selection cursor;
        /// </summary>
        public int[] SelectedCursorAway
        {
            get
            {
                // Returns null only when no away controller is assigned. Passing a null away list
                // to SetContent does not make this null.
                if (selectionAway == null)
                {
                    return null;
                }
                return selectionAway.SelectedCursor;
            }
        }

        /// <summary>
        /// Home team id
        /// </summary>
        public string HomeTeamId
        {
            get
            {
                return selectionHome.SelectedId;
            }
        }

        /// <summary>
        /// Away team id
        /// </summary>
        public string AwayTeamId
        {
            get
            {
                // Same rule as SelectedCursorAway: null only when no away controller is assigned.
                if (selectionAway == null)
                {
                    return null;
                }
                return selectionAway.SelectedId;
            }
        }
    }
}
