/*
 * Keeps the trophy catalog and title counters. The catalog is loaded from the trophies list file
 * the first time it is needed. Unlocking or locking a trophy changes its Number and writes the
 * result to preferences. Unlocking also notifies subscribers through OnTrophiesUnlocked.
 */
using System;
using Newtonsoft.Json;
using System.Linq;

namespace Allemex.Minifootball.Model
{
    public class Trophies : IModel
    {
        Trophie[] catalog;

        public Trophies()
        {

        }

        event Action<int, Trophie> onTrophiesUnlocked;

        public event Action<int, Trophie> OnTrophiesUnlocked
        {
            add
            {
                onTrophiesUnlocked += value;
            }

            remove
            {
                onTrophiesUnlocked -= value;
            }
        }

        public int WorldCupTitleCount
        {
            get; set;
        }

        public int EuroCupTitleCount
        {
            get; set;
        }

        public int ChampionsLeagueTitleCount
        {
            get; set;
        }

        public int CopaAmericaTitleCount
        {
            get; set;
        }

        public int GoalsScored
        {
            get; set;
        }

        public int FastestGoalMin
        {
            get; set;
        }

        /// <summary>
        /// A null or empty catalog triggers a load from the file, so an empty array assigned
        /// through the setter is replaced on the next read.
        /// </summary>
        public Trophie[] Catalog
        {
            get
            {
                if (catalog == null || catalog.Length == 0)
                {
                    catalog = Utils.FileToObject<Trophies>(AppData.PATH_TO_TROPHIES_LIST).Catalog;
                }
                return catalog;
            }
            set
            {
                catalog = value;
            }
        }

        /// <summary>
        /// Reading Catalog first makes sure the field is loaded before the event gets
        /// catalog[index]. The event fires before the save, and index must be within the catalog.
        /// </summary>
        public void Unlock(int index)
        {
            Catalog[index].Number++;
            TrophiesUnlocked(index, catalog[index]);
            SaveInPrefs();
        }

        /// <summary>
        /// Decrements without raising any event.
        /// </summary>
        public void Lock(int index)
        {
            Catalog[index].Number--;
            SaveInPrefs();
        }


        protected void TrophiesUnlocked(int index, Trophie trophie)
        {
            if (onTrophiesUnlocked != null)
            {
                onTrophiesUnlocked(index, trophie);
            }
        }

        /// <summary>
        /// Counts trophies unlocked at least once, not total unlocks.
        /// </summary>
        public int UnlockedTrophiesNumber
        {
            get
            {
                return Catalog.Where(a => a.Number > 0).Count();
            }
        }

        public int TrophiesNumber
        {
            get
            {
                return Catalog.Length;
            }
        }

        /// <summary>
        /// Stores the ToString result under the key "trophieskey".
        /// </summary>
        public void SaveInPrefs()
        {
            PreferencesManager.Instance.SetString("trophieskey", ToString());
        }
    }
}
