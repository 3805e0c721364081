/*
 * Displays one player or team as a 3D model, stat bars and a name label with a badge.
 * InitializeTeams sets the shown player and the game mode. RefreshView then draws the model, the
 * stats and the label in that order, yielding between steps whenever a step overruns the routine
 * time limit. Last, it calls ExtraRefresh for subclasses.
 */
using System.Collections;
using Allemex.Minifootball.Model;
using UnityEngine;
using UnityEngine.UI;
using Allemex.Minifootball.Career;

namespace Allemex.Minifootball.Menu
{
    public class TeamViewController : MonoBehaviour
    {
        public Transform playerModel;
        public StatViewController playerStatsView;
        public Text playerLabel;
        public Text leagueLabel;
        public Image playerBadge;

        /// <summary>
        /// Protected so subclasses such as SelectionController can change the shown player before
        /// refreshing.
        /// </summary>
        protected Player selectedTeam;
        protected GameMode mode;

        public void InitializeTeams(Player player, GameMode mode)
        {
            selectedTeam = player;
            this.mode = mode;
        }

        public IEnumerator RefreshView()
        {
            float taskTime = Time.realtimeSinceStartup;
            // ExtraRefresh runs only after all drawing steps have finished.
            yield return StartCoroutine(DrawCurrentView());
            ExtraRefresh();
            if (Time.realtimeSinceStartup - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT) { taskTime = Time.realtimeSinceStartup; yield return null; };
        }

        IEnumerator DrawCurrentView()
        {
            float taskTime = Time.realtimeSinceStartup;
            DrawPlayerModel();
            if (Time.realtimeSinceStartup - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT) { taskTime = Time.realtimeSinceStartup; yield return null; };

            DrawPlayerStats();
            if (Time.realtimeSinceStartup - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT) { taskTime = Time.realtimeSinceStartup; yield return null; };

            DrawPlayerLabel();
            if (Time.realtimeSinceStartup - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT) { taskTime = Time.realtimeSinceStartup; yield return null; };
        }

        void DrawPlayerStats()
        {
            Stats stats = null;
            // The team with Id Georgia uses these fixed stats in place of its own Stats.
            if (selectedTeam.Id == "Georgia")
            {
                stats = new Stats()
                {
                    Jump = 60,
                    Shoot = 62,
                    Speed = 66,
                    Stamina = 54
                };
            }
            else
            {
                stats = selectedTeam.Stats;
            }

            // Face and boot items come from the player's inventory and add their bonuses on top of
            // the base stats.
            playerStatsView.RefreshView(stats, selectedTeam.Inventory.Face.CurrentItemAddres, selectedTeam.Inventory.Boot.CurrentItemAddres);
        }

        void DrawPlayerLabel()
        {
            playerLabel.text = selectedTeam.Name;

            // League, Qualification and Friendly modes show the career level in the badge text,
            // which needs selectedTeam to be a CareerPlayer. Other modes show a flag sprite loaded
            // by the player Id.
            if (mode == GameMode.League || mode == GameMode.Qualification || mode == GameMode.Friendly)
            {
                playerBadge.transform.GetChild(0).GetComponent<Text>().text = string.Empty + (selectedTeam as CareerPlayer).Level.Current;
            }
            else
            {
                playerBadge.sprite = Resources.Load<Sprite>("Textures/Flags/" + selectedTeam.Id);
                playerBadge.color = Color.white;
                playerBadge.enabled = true;
            }
        }

        void DrawPlayerModel()
        {
            Utils.BuildPlayerViewFromModel(playerModel.transform, selectedTeam.Inventory);
        }

        /// <summary>
        /// A hook for subclasses, empty here.
        /// </summary>
        protected virtual void ExtraRefresh()
        {
        }
    }
}
