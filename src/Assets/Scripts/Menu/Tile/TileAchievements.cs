/*
 * Shows an unlocked/total achievements count on a menu tile. The count is set when the tile loads
 * and refreshed on each unlock event while the tile is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Allemex.Minifootball.Model;

namespace Allemex.Minifootball.Menu.Tile
{
    public class TileAchievements : TileController
    {
        public Text achievmentsStats;

        public override void LoadTile()
        {
            achievmentsStats.text = string.Concat(AppData.Achievements.UnlockedAchievmentsNumber, "/", AppData.Achievements.AchievementsNumber);

            base.LoadTile();
        }

        protected override void PrivateOnEnable()
        {
            // Paired with the removal in PrivateOnDisable, so a disabled tile gets no unlock
            // updates.
            AppData.Achievements.OnAchievmentUnlocked += Achievments_OnAchievmentUnlocked;
        }

        protected override void PrivateOnDisable()
        {
            AppData.Achievements.OnAchievmentUnlocked -= Achievments_OnAchievmentUnlocked;
        }

        void Achievments_OnAchievmentUnlocked(int arg1, Achievement arg2)
        {
            achievmentsStats.text = string.Concat(AppData.Achievements.UnlockedAchievmentsNumber, "/", AppData.Achievements.AchievementsNumber);
        }
    }
}
