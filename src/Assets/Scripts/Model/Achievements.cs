/*
 * Models the achievement catalog. Each Achievement takes its display name and description from
 * localized labels by its Id. Achievements holds the array, unlocks or locks entries by index,
 * raises OnAchievmentUnlocked on a first unlock, and writes its string form to preferences after
 * every unlock or lock.
 */
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Menu;
using System;
using System.Linq;
using Newtonsoft.Json;


namespace Allemex.Minifootball.Model
{
    public class Achievement : IModel
    {
        public string Id { get; set; }
        public int Award { get; set; }
        /// <summary>
        /// Name looks up "Name" plus Id; Description formats the "Description" plus Id label with
        /// Award as argument {0}.
        /// </summary>
        public string Name{get{return AppData.Strings.Labels["Name" + Id];}}
        public string Description { get{return string.Format(AppData.Strings.Labels["Description" + Id], (object)Award);}}
        public bool IsUnlocked { get; set; }
    }

    public class Achievements : IModel
    {
        public const int PlayerNameChanged = (int) AchievementItem.ChangeYourName;
        private Achievement[] catalog;

        public event Action<int, Achievement> OnAchievmentUnlocked;



        /// <summary>
        /// These two flags and Id are excluded from JSON serialization by the JsonIgnore attribute.
        /// </summary>
        [JsonIgnore]
        public bool IsUptodate{ get; set; }

        [JsonIgnore]
        public bool IsSyncing { get; set; }

        [JsonIgnore]
        public string Id{get; set;}

        /// <summary>
        /// Falls back to AppData.AchievemntsModel.Catalog whenever the stored array is null or
        /// empty.
        /// </summary>
        public Achievement[] Catalog
        {
            get
            {
                if (catalog == null || catalog.Length == 0)
                {
                    catalog = AppData.AchievemntsModel.Catalog;
                }

                return catalog;
            }
            set
            {
                catalog = value;
            }
        }

        /// <summary>
        /// Only a change from locked to unlocked raises the event and clears IsUptodate. Saving
        /// happens on every call, and an index outside the catalog throws.
        /// </summary>
        public void Unlock(int index)
        {
            if (!Catalog[index].IsUnlocked)
            {
                Catalog[index].IsUnlocked = true;
                AchivementUnlocked(index, catalog[index]);
                IsUptodate = false;
            }
            SaveInPrefs();
        }

        public void Lock(int index)
        {
            Catalog[index].IsUnlocked = false;
            SaveInPrefs();
        }

        protected void AchivementUnlocked(int index, Achievement achievment)
        {
            if (OnAchievmentUnlocked != null)
            {
                OnAchievmentUnlocked(index, achievment);
            }
        }

        public int UnlockedAchievmentsNumber
        {
            get
            {
                return Catalog.Where(a => a.IsUnlocked).Count();
            }
        }

        public int AchievementsNumber
        {
            get
            {
                return Catalog.Length;
            }
        }

        public void SaveInPrefs()
        {
            PreferencesManager.Instance.SetString("achievmentskey", this.ToString());
        }
    }
}
