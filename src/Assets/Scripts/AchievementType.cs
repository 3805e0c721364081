/*
 * Gives the AchievementItem values as int constants; being const, they can serve as case labels
 * and default arguments wherever an achievement is passed as an int.
 */
namespace Allemex.Minifootball
{
    public static class AchievementType
    {
        public const int FirstMatch = (int) AchievementItem.FirstMatch;
        public const int Possesion = (int) AchievementItem.Possesion70;
        public const int Stadiums = (int) AchievementItem.Stadiums;
        public const int CleanSheet = (int) AchievementItem.CleenSheet;
        public const int UpgradeStats = (int) AchievementItem.UpgradeStats;
        public const int Handicap = (int) AchievementItem.Handicup;
        public const int PrestigePro = (int) AchievementItem.WinProfessional;
        public const int World = (int) AchievementItem.WinWorldClass;
        /// <summary>
        /// Silver_1 to Silver_5 are the goal-count achievements from 20 to 1000 goals, and Gold_1
        /// to Gold_5 go on from 5000 to 500000 goals.
        /// </summary>
        public const int Silver_1 = (int) AchievementItem.Score20Goals;
        public const int Silver_2 = (int) AchievementItem.Score50Goals;
        public const int Silver_3 = (int) AchievementItem.Score100Goals;
        public const int Silver_4 = (int) AchievementItem.Score500Goals;
        public const int Silver_5 = (int) AchievementItem.Score1000Goals;
        public const int Gold_1 = (int) AchievementItem.Score5000Goals;
        public const int Gold_2 = (int) AchievementItem.Score10000Goals;
        public const int Gold_3 = (int) AchievementItem.Score50000Goals;
        public const int Gold_4 = (int) AchievementItem.Score100000Goals;
        public const int Gold_5 = (int) AchievementItem.Score500000Goals;
    }
}
