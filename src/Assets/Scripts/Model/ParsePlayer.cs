/*
 * Maps a player record stored in the Parse class "Mojo" onto typed properties. Simple fields such
 * as the name, professional flag, honors and statistics are read straight from the Parse object,
 * and some getters write a default back when a key is missing. Stats, Level, Wallet and
 * LastRunInfo are built once from their stored keys and then cached in private fields. Changes to
 * them stay in memory until Save copies them back into the Parse keys and starts SaveAsync. Wallet
 * and LastRunInfo are stored as JSON strings rather than nested objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Parse;
using Allemex.Minifootball.Career;

namespace Allemex.Minifootball.Model
{
    [JsonObject(MemberSerialization.OptIn), ParseClassName("Mojo")]
    public class ParsePlayer : ParseObject
    {
        /// <summary>
        /// Default player name, written into the Parse object by the Name getter when the "Name"
        /// key is missing.
        /// </summary>
        private string name = "localuser";

        public ParsePlayer()
        {
        }

        [JsonProperty, ParseFieldName("Name")]
        public string Name
        {
            // Reading Name has a side effect: with no stored key the default is set on the object,
            // so the next save will store it.
            get
            {
                if (ContainsKey ("Name")) {
                    name = GetProperty<string> ("Name");
                } else {
                    SetProperty (name, "Name");
                }
                return name;
            }
        }

        [ParseFieldName("IsProfessional"), JsonProperty]
        public bool IsProfessional {
            // A missing flag is stored as false, so after the first read the key exists.
            get {
                if (!ContainsKey("IsProfessional"))
                    SetProperty<bool>(false, "IsProfessional");
                return GetProperty<bool>("IsProfessional");
            }
        }

        public string LeagueId {
            // League is held as a pointer to another Parse object, and only its ObjectId is
            // exposed; null means no league is stored.
            get {
                if (ContainsKey("League")) {
                    return GetProperty<ParseObject>("League").ObjectId;
                } else {
                    return null;
                }
            }
        }

        List<Honor> honors;
        [ParseFieldName("Honors")]
        public List<Honor> Honors {
            // The list is read again on every call. When the key is missing, a new empty list is
            // returned and not stored, so adding to it does not change the object.
            get {
                if (ContainsKey ("Honors")) {
                    honors = GetProperty<List<Honor>> ("Honors");
                } else {
                    honors = new List<Honor> ();
                }
                return honors;
            }

        }

        List<HonorForView> honorsForView;

        /// <summary>
        /// Groups honors by Index into one row per competition, counting Position 1 as a title and
        /// any other position as a runner-up finish. Example: (Index 2, Position 1), (Index 2,
        /// Position 2) and (Index 2, Position 1) give one row with Index 2, Champion 2 and Runnerup
        /// 1. The result is built on the first read and cached, so honors changed afterwards are
        /// not reflected.
        /// </summary>
        public List<HonorForView> HonorsForView {
            get {
                if (honorsForView == null) {
                    honorsForView = new List<HonorForView> ();
                    foreach (var item in Honors) {
                        var honor = honorsForView.Where (p => p.Index == item.Index).FirstOrDefault ();
                        if (honor == null) {
                            honorsForView.Add (new HonorForView () { 
                            Index = item.Index, 
                            Champion = item.Position == 1 ? 1 : 0, 
                            Runnerup = item.Position == 1 ? 0 : 1 
                        });
                        } else {
                            if (item.Position == 1) {
                                honor.Champion++;
                            } else {
                                honor.Runnerup++;
                            }
                        }
                    }

                }
                return honorsForView;
            }
        }

        [JsonProperty, ParseFieldName("Statistics")]
        public ParseStatistics Statistics {
            // When no statistics are stored, each call creates a new ParseStatistics and does not
            // attach it; assign it through the setter for it to become part of this player.
            get {
                if (ContainsKey ("Statistics")) {
                    return GetProperty<ParseStatistics> ("Statistics");
                }
                return Create<ParseStatistics> ();
            }
            set {
                SetProperty<ParseStatistics>(value, "Statistics");
            }
        }

        /// <summary>
        /// Built on first read from the flat Speed, Stamina, Jump and Shoot keys, each left at its
        /// default when missing. Later reads and the setter use only the cached object, and Save
        /// writes it back.
        /// </summary>
        public Stats Stats {
            get {
                if (stats == null) {
                    stats = new Stats ();
                    if (ContainsKey ("Speed")) {
                        stats.Speed = GetProperty<int> ("Speed");
                    }
                    if (ContainsKey ("Stamina")) {
                        stats.Stamina = GetProperty<int> ("Stamina");
                    }
                    if (ContainsKey ("Jump")) {
                        stats.Jump = GetProperty<int> ("Jump");
                    }
                    if (ContainsKey ("Shoot")) {
                        stats.Shoot = GetProperty<int> ("Shoot");
                    }
                }
                return stats;
            }
            set {
                stats = value;
            }
        }

        private Stats stats;

        Level level;

        /// <summary>
        /// Built once from the stored keys. With both Level and Xp stored, both are used; with only
        /// Level, Xp starts at that level's MinXp; with neither, a default Level is used. This
        /// cache is what Save later writes to the Level and Xp keys.
        /// </summary>
        public Level Level {
            get {
                if (level == null) {
                    if (ContainsKey ("Level") && ContainsKey ("Xp")) {
                        UnityEngine.Debug.Log ("in level");
                        level = new Level () {
                            Current = GetProperty<int> ("Level"),
                            Xp = GetProperty<int> ("Xp")
                        };
                    } else if (ContainsKey ("Level")) {
                        level = new Level () {
                            Current = GetProperty<int> ("Level")
                        };
                        level.Xp = level.MinXp;
                    } else {
                        level = new Level ();
                    }
                }
                return level;
            }
            set {
                level = value;
            }
        }

        Wallet wallet;

        /// <summary>
        /// The wallet is stored as a JSON string under "Wallet"; a player with no stored wallet
        /// starts with 100 coins.
        /// </summary>
        public Wallet Wallet {
            get {
                if (wallet == null) {
                    if (ContainsKey ("Wallet")) {
                        wallet = JsonConvert.DeserializeObject<Wallet> (GetProperty<string> ("Wallet"));
                    } else {
                        wallet = new Wallet () { Coins = 100 };
                    }
                }
                return wallet;
            }
            set {
                wallet = value;
            }
        }

        LastRunInfo lastRunInfo;

        /// <summary>
        /// Stored as a JSON string; with nothing stored, the default is marked as already
        /// displayed.
        /// </summary>
        public LastRunInfo LastRunInfo {
            get {
                if (lastRunInfo == null) {
                    if (ContainsKey ("LastRunInfo")) {
                        lastRunInfo = JsonConvert.DeserializeObject<LastRunInfo> (GetProperty<string> ("LastRunInfo"));
                    } else {
                        lastRunInfo = new LastRunInfo () { Displayed = true };
                    }
                }
                return lastRunInfo;
            }
            set {
                lastRunInfo = value;
            }
        }

        /// <summary>
        /// Copies each cached value back into its Parse key before saving: the lowercased name
        /// under NormalizedName, Level and Xp, the four stat keys, and Wallet and LastRunInfo
        /// serialized to JSON. Reading a property first loads it from the stored keys if it was
        /// never touched, so unchanged values are written back as they were. The returned task
        /// completes when SaveAsync does.
        /// </summary>
        public Task Save()
        {
            this ["NormalizedName"] = Name.ToLower ();
            UnityEngine.Debug.Log ("here1");
            this ["Level"] = Level.Current;
            UnityEngine.Debug.Log ("here2");
            this ["Xp"] = Level.Xp;
            UnityEngine.Debug.Log ("here3");
            this ["Speed"] = Stats.Speed;
            UnityEngine.Debug.Log ("here4");
            this ["Stamina"] = Stats.Stamina;
            UnityEngine.Debug.Log ("here");
            this ["Jump"] = Stats.Jump;
            UnityEngine.Debug.Log ("here");
            this ["Shoot"] = Stats.Shoot;
            this ["Wallet"] = JsonConvert.SerializeObject (Wallet);
            UnityEngine.Debug.Log ("here");
            this ["LastRunInfo"] = JsonConvert.SerializeObject (LastRunInfo);
            UnityEngine.Debug.Log ("here");
            return SaveAsync ();
        }
    }
}
