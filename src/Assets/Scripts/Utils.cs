/*
 * Static helpers shared across the game: they paint a player's sprites and stat bars onto Unity
 * view hierarchies by fixed child positions, convert between career model objects and Parse server
 * objects, and run JSON round trips through Newtonsoft.Json. Model objects such as Stats,
 * Inventory, Wallet and LastRunInfo travel to the server as strings from ToString, and the readers
 * parse them back with ToObject, so both sides must agree on that format. It also converts league
 * numbers to names and back, builds a per-player opponent order by coprime stepping, and ranks a
 * league table from match results. The device's user id and password come from a cached username,
 * the Parse session or the device, plus PlayerPrefs.
 */
using System.Linq;
using UnityEngine.UI;
using Newtonsoft.Json;
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Career;
using Parse;
using UnityEngine.Networking;
using System.Threading.Tasks;

namespace Allemex.Minifootball
{
    public static class Utils
    {

        public static string ServerStatusLink { get { return "serverStatusAndroid"; } }
        public static string AppVersionLink { get { return "AppVersionAndroid"; } }
        public static string SettingsVersionLink { get { return "SettingsAndroid"; } }

        /// <summary>
        /// Username cached by SetLastUserId; once set, GetUserId returns it ahead of the live Parse
        /// session for the rest of the run.
        /// </summary>
        private static string lastUserId;

        /// <summary>
        /// Shared by every ToObject call, which sets its ObjectCreationHandling before each use;
        /// ToJson does not use it.
        /// </summary>
        private static JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
        /// <summary>
        /// Writes the inventory's look onto a world-space player by child position: child 0 and
        /// child 1/0 take the two kit sprites, child 2 the body with the head at 2/0, and child 3's
        /// first two children the boots. Reordering the prefab's children puts sprites on the wrong
        /// parts or throws.
        /// </summary>
        public static void BuildPlayerViewFromModel(Transform player, Inventory inventory)
        {
            // LoadAll returns every sprite sliced from the kit texture; at least two are needed,
            // or index 1 throws.
            Sprite[] KitSprites = Resources.LoadAll<Sprite>("Textures/Player/Kit/Kit_" + inventory.Kit.CurrentItemAddres.Addr);
            player.GetChild(0).GetComponent<SpriteRenderer>().sprite = KitSprites[0];
            player.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().sprite = KitSprites[1];
            // The body is always Body_1, whatever the inventory holds.
            player.GetChild(2).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/Player/Body/Body_" + 1);
            player.GetChild(2).GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/Heads/Head_" + inventory.Face.CurrentItemAddres.Addr);
            // Both boot renderers get the same sprite.
            player.GetChild(3).GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/Player/Boot/Boot" + inventory.Boot.CurrentItemAddres.Addr);
            player.GetChild(3).GetChild(1).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/Player/Boot/Boot" + inventory.Boot.CurrentItemAddres.Addr);
        }
        /// <summary>
        /// Same assets as BuildPlayerViewFromModel, but on UI Images that are direct children: 0
        /// body, 2 and 4 kit, 3 head, 7 and 8 boots.
        /// </summary>
        public static void BuildPlayerUIViewFromModel(Transform player, Inventory inventory)
        {
            Sprite[] KitSprites = Resources.LoadAll<Sprite>("Textures/Player/Kit/Kit_" + inventory.Kit.CurrentItemAddres.Addr);
            player.GetChild(2).GetComponent<UnityEngine.UI.Image>().sprite = KitSprites[0];
            player.GetChild(4).GetComponent<UnityEngine.UI.Image>().sprite = KitSprites[1];
            player.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Textures/Player/Body/Body_" + 1);
            player.GetChild(3).GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Textures/Heads/Head_" + inventory.Face.CurrentItemAddres.Addr);
            player.GetChild(8).GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Textures/Player/Boot/Boot" + inventory.Boot.CurrentItemAddres.Addr);
            player.GetChild(7).GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Textures/Player/Boot/Boot" + inventory.Boot.CurrentItemAddres.Addr);
        }

        /// <summary>
        /// Profile version with only the first kit sprite (child 0) and the head (child 1); boots
        /// and body are left as they are.
        /// </summary>
        public static void BuildProfilePlayerViewFromModelOnlyKits(Transform player, Inventory inventory)
        {
            Sprite[] KitSprites = Resources.LoadAll<Sprite>("Textures/Player/Kit/Kit_" + inventory.Kit.CurrentItemAddres.Addr);
            player.GetChild(0).transform.GetComponent<SpriteRenderer>().sprite = KitSprites[0];
            player.GetChild(1).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/Heads/Head_" + inventory.Face.CurrentItemAddres.Addr);
        }
        /// <summary>
        /// UI counterpart of BuildProfilePlayerViewFromModelOnlyKits, with kit on child 1 and head
        /// on child 2.
        /// </summary>
        public static void BuildProfilePlayerViewFromModelOnlyKitsUI(Transform player, Inventory inventory)
        {
            Sprite[] KitSprites = Resources.LoadAll<Sprite>("Textures/Player/Kit/Kit_" + inventory.Kit.CurrentItemAddres.Addr);
            player.GetChild(1).transform.GetComponent<UnityEngine.UI.Image>().sprite = KitSprites[0];
            player.GetChild(2).GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Textures/Heads/Head_" + inventory.Face.CurrentItemAddres.Addr);
        }

        /// <summary>
        /// Each StatsParts value, cast to int, is the child index of that stat's row in statsView.
        /// </summary>
        public static void BuildPlayerStatsFromModel(Transform statsView, Stats stats)
        {
            UpdateStat(statsView, stats.Speed, (int)StatsParts.Speed);
            UpdateStat(statsView, stats.Stamina, (int)StatsParts.Stamina);
            UpdateStat(statsView, stats.Jump, (int)StatsParts.Jump);
            UpdateStat(statsView, stats.Shoot, (int)StatsParts.Shoot);
        }
        /// <summary>
        /// Maps a 0 to 100 score onto a slider: 75 gives 0.75, the label "75" and the top colour
        /// band. Row layout: child 1 is the slider, whose child 1/0 is the fill image.
        /// </summary>
        public static void UpdateStat(Transform statsView, int statScore, int statNumb)
        {

            float value = ((float)statScore / 100);
            statsView.GetChild(statNumb).GetChild(1).GetComponent<Slider>().value = value;
            // The label is tried at the row's child 2; if that child is missing, GetChild throws,
            // and if it has no Text the null component throws on .text. Either way the catch
            // writes to the Text under the slider instead.
            try
            {
                statsView.GetChild(statNumb).GetChild(2).GetComponent<Text>().text = statScore + "";
            }
            catch (Exception)
            {
                statsView.GetChild(statNumb).GetChild(1).GetChild(2).GetComponent<Text>().text = statScore + "";
            }
            statsView.GetChild(statNumb).transform.GetChild(1).transform.GetChild(1).transform.GetChild(0).GetComponent<Image>().color = GetProperColor(value);
        }
        /// <summary>
        /// Three bands chosen by strict comparisons: above 0.7 the first colour, above 0.3 the
        /// second, otherwise the third. Exactly 0.7 therefore falls in the middle band and exactly
        /// 0.3 in the lowest. Components are byte values divided by 255.
        /// </summary>
        static Color GetProperColor(float value)
        {
            Color result;
            if (value > 0.7f)
                result = new Color((float)0, (float)209 / 255, (float)35 / 255);
            else if (value > 0.3f)
                result = new Color((float)255 / 255, (float)(13 * 17) / 255, (float)0);
            else
                result = new Color((float)255 / 255, (float)102 / 255, (float)0);
            return result;
        }



        /// <summary>
        /// Base stats are drawn first and the preview only when additional is non-null. The order
        /// matters: UpdateShopStatsAdditional writes the same label, so the label ends up showing
        /// base plus bonus.
        /// </summary>
        public static void BuildShopPlayerStatsFromModel(Transform statsView, Stats stats, Stats additional)
        {
            UpdateStat(statsView, stats.Speed, (int)StatsParts.Speed);
            UpdateStat(statsView, stats.Stamina, (int)StatsParts.Stamina);
            UpdateStat(statsView, stats.Jump, (int)StatsParts.Jump);
            UpdateStat(statsView, stats.Shoot, (int)StatsParts.Shoot);
            if (additional != null)
            {
                UpdateShopStatsAdditional(statsView, stats.Speed, additional.Speed, (int)StatsParts.Speed);
                UpdateShopStatsAdditional(statsView, stats.Stamina, additional.Stamina, (int)StatsParts.Stamina);
                UpdateShopStatsAdditional(statsView, stats.Jump, additional.Jump, (int)StatsParts.Jump);
                UpdateShopStatsAdditional(statsView, stats.Shoot, additional.Shoot, (int)StatsParts.Shoot);
            }
        }


        /// <summary>
        /// Draws the bonus preview on a second slider at the row's child 2, filled to base plus
        /// bonus but tinted with the base value's band at half alpha. For example, score 60 and
        /// bonus 15 set the slider to 0.75, use the middle band (0.6) for the colour, and write
        /// "75".
        /// </summary>
        public static void UpdateShopStatsAdditional(Transform statsView, int statScore, int statAdditional, int statNumb)
        {
            float value = ((float)statScore / 100);
            float value2 = ((float)statScore + (float)statAdditional) / 100;
            statsView.GetChild(statNumb).GetChild(2).GetComponent<Slider>().value = value2;
            Color color = GetProperColor(value);
            color.a = 0.5f;
            statsView.GetChild(statNumb).transform.GetChild(2).transform.GetChild(1).transform.GetChild(0).GetComponent<Image>().color = color;
            // Same fallback as UpdateStat: if child 2 holds the overlay slider and no Text, the
            // catch writes under child 1.
            try
            {
                statsView.GetChild(statNumb).GetChild(2).GetComponent<Text>().text = (statScore + statAdditional) + "";
            }
            catch (Exception)
            {
                statsView.GetChild(statNumb).GetChild(1).GetChild(2).GetComponent<Text>().text = (statScore + statAdditional) + "";
            }

        }

        /// <summary>
        /// Numbers leagues as a binary tree: 1 is the top league, and each later tier holds twice
        /// as many as the one above. Rank is floor(log2 n) + 1, the letter starts at 'A' for rank
        /// 2, and Div is the position within the tier from 1. Examples: 2 gives "A.1", 3 gives
        /// "A.2", 4 gives "B.1", 7 gives "B.4". LeagueNameIntoNumber reverses it.
        /// </summary>
        public static string LeagueNumberIntoName(int numb)
        {


            if (numb == 1)
                return "Master League";

            int Rank = ((int)System.Math.Log(numb, 2)) + 1;
            int Div = numb - ((int)System.Math.Pow(2, Rank - 1)) + 1;
            char Latin = (char)('A' - 2 + Rank);
            return string.Empty+Latin + "." + Div;


        }

        /// <summary>
        /// Inverse of LeagueNumberIntoName: "B.3" gives Rank 3 and 2^2 + 3 - 1 = 6, which converts
        /// back to "B.3". The top league name matches regardless of case, spaces and trailing dots.
        /// Any other name must be "Letter.Number": with no dot arr[1] throws, and a non-numeric
        /// division makes int.Parse throw.
        /// </summary>
        public static int LeagueNameIntoNumber(string name)
        {
            if(name.ToLower().Replace(" ", string.Empty).TrimEnd('.')=="masterleague")
            return 1;
            string[] arr =name.Split('.');
            int Rank = arr[0][0]-'A'+2;
            int Numb = ((int)Math.Pow(2,Rank-1))+int.Parse(arr[1])-1;
            return Numb;
        }

        /// <summary>
        /// Copies by a JSON round trip, so the copy holds only what Json.NET serializes.
        /// Serialization uses default settings and the read back uses the shared settings from
        /// ToObject.
        /// </summary>
        public static T DeepCopy<T>(T other)
        {
            string serializedImage = ToJson(other);
            return ToObject<T>(serializedImage);
        }

        /// <summary>
        /// The path is relative to a Resources folder, without extension. If no TextAsset is found,
        /// data is null and the NullReferenceException is rethrown to the caller.
        /// </summary>
        static public T FileToObject<T>(string path)
        {
            try
            {
                TextAsset data = Resources.Load(path) as TextAsset;
                return ToObject<T>(data.text);
            }
            catch (Exception op)
            {

                throw op;
            }
        }

        static public string ToJson(object ob)
        {
            return JsonConvert.SerializeObject(ob);
        }

        static public T ToObject<T>(string json)
        {
            // With Replace, Json.NET builds new lists and objects instead of filling ones a
            // constructor already made. Otherwise defaults created in constructors would gain the
            // JSON items on top.
            serializerSettings.ObjectCreationHandling = ObjectCreationHandling.Replace;
            return JsonConvert.DeserializeObject<T>(json, serializerSettings);

        }




        /// <summary>
        /// Reads every object with the full career-match reader, so a missing field in any one of
        /// them throws out of the whole call.
        /// </summary>
        public static List<CareerMatch> GetMatchesFromParesObjectList(IEnumerable<ParseObject> ob)
        {
            CareerMatch[] matches = new CareerMatch[ob.Count()];
            for (int i = 0; i < ob.Count(); i++)
            {
                matches[i] = GetCareerMatchFormParseObject(ob.ElementAt(i));
                matches[i].IsPlayed = true;
            }
            return matches.ToList();
        }

        /// <summary>
        /// No per-item error handling: a field GetPlayerFromParseObject requires being absent
        /// aborts the whole list.
        /// </summary>
        public static List<CareerPlayer> GetPlayersFromParseObject(IEnumerable<ParseObject> ob)
        {
            List<CareerPlayer> players = new List<CareerPlayer>();
            for (int i = 0; i < ob.Count(); i++)
            {
                players.Add(GetPlayerFromParseObject(ob.ElementAt(i)));
            }
            return players;
        }
        /// <summary>
        /// On any exception the error is logged and null is returned, so callers get null rather
        /// than a partly filled challenge. The away match is read only when IsFinished is true.
        /// GetMatchFormParseObject always builds a CareerMatch, so the as casts yield the object.
        /// </summary>
        private static ChallangeMatch GetChallangeMatchFormParseObject(ParseObject ob)
        {
            ChallangeMatch ch = new ChallangeMatch();
            try
            {
                ch.Id = ob.ObjectId;
                ch.HomePlayer = GetPlayerFromParseObject(ob.Get<ParseObject>(TableChallanges.HomePlayer.ToString()));
                ch.AwayPlayer = GetPlayerFromParseObject(ob.Get<ParseObject>(TableChallanges.AwayPlayer.ToString()));

                ch.HomeMatch = GetMatchFormParseObject(ob.Get<ParseObject>(TableChallanges.HomeMatch.ToString())) as CareerMatch;
                ch.IsFinished = ob.Get<bool>(TableChallanges.IsFinished.ToString());
                ch.Claim = ob.Get<bool>(TableChallanges.Claim.ToString());
                if (ch.IsFinished)
                    ch.AwayMatch = GetMatchFormParseObject(ob.Get<ParseObject>(TableChallanges.AwayMatch.ToString())) as CareerMatch;
                ch.Data = ob;
            }
            catch (Exception)
            {
                Debug.LogError("Was Erro for Challange " + ob.ObjectId);
                ch = null;
            }
            return ch;
        }

        /// <summary>
        /// Light reader using literal field names: players carry only their ids, and summaries and
        /// Run are not read.
        /// </summary>
        public static Match GetMatchFormParseObject(ParseObject ob)
        {

            CareerMatch match = new CareerMatch()
            {
                Id = ob.ObjectId,
                HomePlayer = new CareerPlayer() { Id = ob.Get<ParseObject>("HomePlayer").ObjectId },
                AwayPlayer = new CareerPlayer() { Id = ob.Get<ParseObject>("AwayPlayer").ObjectId },
                HomeScore = ob.Get<int>("HomeScore"),
                AwayScore = ob.Get<int>("AwayScore"),
                IsPlayed = true
            };

            return match;
        }
        /// <summary>
        /// Full reader: both summaries are read through the pointed-to summary objects, and the raw
        /// object is kept in Data.
        /// </summary>
        private static CareerMatch GetCareerMatchFormParseObject(ParseObject ob)
        {
            CareerMatch match = new CareerMatch()
            {
                Id = ob.ObjectId,
                HomePlayer = new CareerPlayer() { Id = ob.Get<ParseObject>(TableMatch.HomePlayer.ToString()).ObjectId },
                AwayPlayer = new CareerPlayer() { Id = ob.Get<ParseObject>(TableMatch.AwayPlayer.ToString()).ObjectId },
                HomeSumarry = GetSummarryFromParseObject(ob.Get<ParseObject>(TableMatch.HomeSumarry.ToString())),
                AwaySumarry = GetSummarryFromParseObject(ob.Get<ParseObject>(TableMatch.AwaySumarry.ToString())),
                HomeScore = ob.Get<int>(TableMatch.HomeScore.ToString()),
                AwayScore = ob.Get<int>(TableMatch.AwayScore.ToString()),
                Run = ob.Get<int>(TableMatch.Run.ToString()),
                IsPlayed = true,
                Data = ob
            };
            return match;


        }

        /// <summary>
        /// Possession is read as a float; the other counts as ints.
        /// </summary>
        private static Sumarry GetSummarryFromParseObject(ParseObject ob)
        {

            return new Sumarry()
            {
                OutsCount = ob.Get<int>("OutsCount"),
                SaveCount = ob.Get<int>("SaveCount"),
                ShootCount = ob.Get<int>("ShootCount"),
                BarHitCount = ob.Get<int>("BarHitCount"),
                PossesionCount = ob.Get<float>("PossesionCount")
            };
        }



        /// <summary>
        /// Coroutine that waits a frame at a time until the task ends, since IsCompleted is also
        /// true for faulted and canceled tasks. Its last yielded value is the result: the first
        /// inner exception on fault, a new OperationCanceledException when canceled (a canceled
        /// task has no Exception), or the task itself on success. Callers read it from Current.
        /// </summary>
        private static IEnumerator RoutineParseServerTask(Task task)
        {

            while (!task.IsCompleted && !task.IsCanceled && !task.IsFaulted)
            {
                yield return null;
            }
            if (task.IsFaulted || task.IsCanceled)
            {
                yield return task.Exception != null ? task.Exception.InnerExceptions[0] : new OperationCanceledException();
            }
            else
            if (task.IsCompleted)
            {
                yield return task;
            }
        }


        /// <summary>
        /// Needs a signed-in Parse user; with none, reading Username throws NullReferenceException.
        /// </summary>
        public static void SetLastUserId()
        {
            lastUserId = ParseUser.CurrentUser.Username;
        }

        /// <summary>
        /// Resolution order: the cached username, then the current Parse user's username, then
        /// Unity's device identifier.
        /// </summary>
        public static string GetUserId()
        {
            if (!string.IsNullOrEmpty(lastUserId))
                return lastUserId;
            // Any exception while reading the Parse session is swallowed, so the device identifier
            // is used instead.
            try
            {
                if (ParseUser.CurrentUser != null)
                    return ParseUser.CurrentUser.Username;
            }
            catch (Exception)
            {

            }

            return SystemInfo.deviceUniqueIdentifier;

        }

        // The password of the device's server user: a new user's is made at random and kept on the device; a user with
        // none kept (made before, or one the server made) has the built-in one.
        public static string GetUserPassword(bool newUser = false)
        {
            // The key includes GetUserId, so the stored password belongs to whichever id that
            // returns at call time. Calling before SetLastUserId may look up a different key.
            string key = "userpasswordkey" + GetUserId();
            if (newUser && !PlayerPrefs.HasKey(key))
            {
                // 24 bytes from a cryptographic generator give a 32-character Base64 string. Save
                // writes the prefs to disk at once instead of waiting for Unity to do so.
                byte[] secret = new byte[24];
                using (var random = System.Security.Cryptography.RandomNumberGenerator.Create())
                    random.GetBytes(secret);
                PlayerPrefs.SetString(key, Convert.ToBase64String(secret));
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetString(key, "Allemex");
        }

        /// <summary>
        /// The most complete save shape, and the only one that writes IsProfessional.
        /// </summary>
        public static ParseObject GetParseObjectForPlayer(CareerPlayer player)
        {
            ParseObject ob = new ParseObject(DbTable.Player.ToString());

            ob[TablePlayer.IsProfessional.ToString()] = player.IsProfessional;
            ob[TablePlayer.Name.ToString()] = player.Name;
            // Lowercase copy of the name; a null Name throws here.
            ob[TablePlayer.NormalizedName.ToString()] = player.Name.ToLower();
            ob[TablePlayer.Games.ToString()] = player.Statistics.Games;
            ob[TablePlayer.Win.ToString()] = player.Statistics.Win;
            ob[TablePlayer.Draw.ToString()] = player.Statistics.Draw;
            ob[TablePlayer.Lose.ToString()] = player.Statistics.Lose;
            ob[TablePlayer.Score.ToString()] = player.Statistics.Score;
            ob[TablePlayer.GoalsFor.ToString()] = player.Statistics.GoalsFor;
            ob[TablePlayer.GoalsAgainst.ToString()] = player.Statistics.GoalsAgainst;
            ob[TablePlayer.GoalsDifference.ToString()] = player.Statistics.GoalsDifference;
            // Nested models are stored as their ToString text. GetPlayerFromParseObject parses
            // these fields back with ToObject, so that text must stay JSON the same types can
            // read.
            ob[TablePlayer.Stats.ToString()] = player.Stats.ToString();
            ob[TablePlayer.Inventory.ToString()] = player.Inventory.ToString();
            ob[TablePlayer.Level.ToString()] = player.Level.Current;
            ob[TablePlayer.Xp.ToString()] = player.Level.Xp;
            ob[TablePlayer.LastRunInfo.ToString()] = player.LastRunInfo.ToString();
            ob[TablePlayer.Wallet.ToString()] = player.Wallet.ToString();


            // ObjectId is set only for a known Id. Without one, saving the object makes a new
            // Parse record instead of updating one.
            if (!object.ReferenceEquals(player.Id, null))
            {
                ob.ObjectId = player.Id;
            }

            return ob;
        }


        /// <summary>
        /// Carries only Stats, so saving it changes that field alone.
        /// </summary>
        public static ParseObject GetParseObjectForPlayerAfterLevelUp(CareerPlayer player)
        {
            ParseObject ob = new ParseObject(DbTable.Player.ToString());
            ob[TablePlayer.Stats.ToString()] = player.Stats.ToString();


            if (!object.ReferenceEquals(player.Id, null))
            {
                ob.ObjectId = player.Id;
            }

            return ob;
        }

        /// <summary>
        /// Carries the match results and level/XP, without Stats, Inventory, Wallet or LastRunInfo.
        /// </summary>
        public static ParseObject GetParseObjectForPlayerForMatchSave(CareerPlayer player)
        {
            ParseObject ob = new ParseObject(DbTable.Player.ToString());
            ob[TablePlayer.Games.ToString()] = player.Statistics.Games;
            ob[TablePlayer.Win.ToString()] = player.Statistics.Win;
            ob[TablePlayer.Draw.ToString()] = player.Statistics.Draw;
            ob[TablePlayer.Lose.ToString()] = player.Statistics.Lose;
            ob[TablePlayer.Score.ToString()] = player.Statistics.Score;
            ob[TablePlayer.GoalsFor.ToString()] = player.Statistics.GoalsFor;
            ob[TablePlayer.GoalsAgainst.ToString()] = player.Statistics.GoalsAgainst;
            ob[TablePlayer.GoalsDifference.ToString()] = player.Statistics.GoalsDifference;
            ob[TablePlayer.Level.ToString()] = player.Level.Current;
            ob[TablePlayer.Xp.ToString()] = player.Level.Xp;

            if (!object.ReferenceEquals(player.Id, null))
            {
                ob.ObjectId = player.Id;
            }

            return ob;
        }

        /// <summary>
        /// Sets ObjectId without a null check, and omits Name, NormalizedName and IsProfessional.
        /// </summary>
        public static ParseObject GetParseObjectForPlayerShort(CareerPlayer player)
        {
            ParseObject ob = new ParseObject(DbTable.Player.ToString());
            ob.ObjectId = player.Id;
            ob[TablePlayer.Games.ToString()] = player.Statistics.Games;
            ob[TablePlayer.Win.ToString()] = player.Statistics.Win;
            ob[TablePlayer.Draw.ToString()] = player.Statistics.Draw;
            ob[TablePlayer.Lose.ToString()] = player.Statistics.Lose;
            ob[TablePlayer.Score.ToString()] = player.Statistics.Score;
            ob[TablePlayer.GoalsFor.ToString()] = player.Statistics.GoalsFor;
            ob[TablePlayer.GoalsAgainst.ToString()] = player.Statistics.GoalsAgainst;
            ob[TablePlayer.GoalsDifference.ToString()] = player.Statistics.GoalsDifference;
            ob[TablePlayer.Stats.ToString()] = player.Stats.ToString();
            ob[TablePlayer.Level.ToString()] = player.Level.Current;
            ob[TablePlayer.Xp.ToString()] = player.Level.Xp;
            ob[TablePlayer.Inventory.ToString()] = player.Inventory.ToString();
            ob[TablePlayer.LastRunInfo.ToString()] = player.LastRunInfo.ToString();
            ob[TablePlayer.Wallet.ToString()] = player.Wallet.ToString();

            return ob;
        }

        /// <summary>
        /// Like GetParseObjectForPlayer, but without IsProfessional and with ObjectId set
        /// unconditionally.
        /// </summary>
        public static ParseObject GetParseObjectForPlayerFull(CareerPlayer player)
        {
            ParseObject ob = new ParseObject(DbTable.Player.ToString());
            ob.ObjectId = player.Id;
            ob[TablePlayer.Name.ToString()] = player.Name;
            ob[TablePlayer.NormalizedName.ToString()] = player.Name.ToLower();
            ob[TablePlayer.Games.ToString()] = player.Statistics.Games;
            ob[TablePlayer.Win.ToString()] = player.Statistics.Win;
            ob[TablePlayer.Draw.ToString()] = player.Statistics.Draw;
            ob[TablePlayer.Lose.ToString()] = player.Statistics.Lose;
            ob[TablePlayer.Score.ToString()] = player.Statistics.Score;
            ob[TablePlayer.GoalsFor.ToString()] = player.Statistics.GoalsFor;
            ob[TablePlayer.GoalsAgainst.ToString()] = player.Statistics.GoalsAgainst;
            ob[TablePlayer.GoalsDifference.ToString()] = player.Statistics.GoalsDifference;
            ob[TablePlayer.Stats.ToString()] = player.Stats.ToString();
            ob[TablePlayer.Inventory.ToString()] = player.Inventory.ToString();
            ob[TablePlayer.Level.ToString()] = player.Level.Current;
            ob[TablePlayer.Xp.ToString()] = player.Level.Xp;
            ob[TablePlayer.LastRunInfo.ToString()] = player.LastRunInfo.ToString();
            ob[TablePlayer.Wallet.ToString()] = player.Wallet.ToString();

            return ob;
        }


        /// <summary>
        /// Links the summary to its player's object and logs the summary on every call.
        /// </summary>
        public static ParseObject GetParseObjectForSumarry(Sumarry sum, ParseObject player)
        {
            ParseObject ob = new ParseObject(DbTable.Sumarry.ToString());
            Debug.Log(sum);
            ob[TableSumarry.OutsCount.ToString()] = sum.OutsCount;
            ob[TableSumarry.SaveCount.ToString()] = sum.SaveCount;
            ob[TableSumarry.ShootCount.ToString()] = sum.ShootCount;
            ob[TableSumarry.BarHitCount.ToString()] = sum.BarHitCount;
            ob[TableSumarry.PossesionCount.ToString()] = sum.PossesionCount;
            ob[TableSumarry.Player.ToString()] = player;

            return ob;
        }

        /// <summary>
        /// The player objects carry only an ObjectId and act as pointers to existing players. Each
        /// summary points at the same object as its side of the match. Category is stored as text;
        /// Run is not written here.
        /// </summary>
        public static ParseObject GetParseObjectForMatch(Match match)
        {
            ParseObject ob = new ParseObject(DbTable.Match.ToString());
            ParseObject homePlayer = new ParseObject(DbTable.Player.ToString());
            homePlayer.ObjectId = match.HomePlayer.Id;
            ParseObject awayPlayer = new ParseObject(DbTable.Player.ToString());
            awayPlayer.ObjectId = match.AwayPlayer.Id;

            ob[TableMatch.HomePlayer.ToString()] = homePlayer;
            ob[TableMatch.AwayPlayer.ToString()] = awayPlayer;
            ob[TableMatch.HomeScore.ToString()] = match.HomeScore;
            ob[TableMatch.AwayScore.ToString()] = match.AwayScore;
            ob[TableMatch.Category.ToString()] = match.Category.ToString();
            ob[TableMatch.HomeSumarry.ToString()] = GetParseObjectForSumarry(match.HomeSumarry, homePlayer);
            ob[TableMatch.AwaySumarry.ToString()] = GetParseObjectForSumarry(match.AwaySumarry, awayPlayer);
            return ob;
        }

        /// <summary>
        /// Name may be absent: any exception reading it is ignored. League may be absent, but only
        /// KeyNotFoundException is caught there. From the statistics, only Games, Win, Draw,
        /// GoalsFor and GoalsAgainst are read back, though the savers also write Lose, Score and
        /// GoalsDifference.
        /// </summary>
        public static CareerPlayer GetPlayerFromParseObject(ParseObject ob)
        {
            CareerPlayer player = new CareerPlayer();
            player.Id = ob.ObjectId;
            try
            {
                player.Name = ob.Get<string>(TablePlayer.Name.ToString());
            }
            catch (Exception)
            {

            }
            player.IsProfessional = ob.Get<bool>(TablePlayer.IsProfessional.ToString());
            try
            {
                player.LeagueId = ob.Get<ParseObject>(TablePlayer.League.ToString()).ObjectId;
            }
            catch (KeyNotFoundException)
            {

            }

            player.Statistics = new Statistics();

            player.Statistics.Games = ob.Get<int>(TablePlayer.Games.ToString());
            player.Statistics.Win = ob.Get<int>(TablePlayer.Win.ToString());
            player.Statistics.Draw = ob.Get<int>(TablePlayer.Draw.ToString());
            player.Statistics.GoalsFor = ob.Get<int>(TablePlayer.GoalsFor.ToString());
            player.Statistics.GoalsAgainst = ob.Get<int>(TablePlayer.GoalsAgainst.ToString());
            player.Level = new Level();
            player.Level.Current = ob.Get<int>(TablePlayer.Level.ToString());
            player.Level.Xp = ob.Get<int>(TablePlayer.Xp.ToString());
            player.Stats = ToObject<Stats>(ob.Get<string>(TablePlayer.Stats.ToString()));
            player.Inventory = ToObject<Inventory>(ob.Get<string>(TablePlayer.Inventory.ToString()));
            // Honors is optional; a player without it gets an empty list rather than null.
            if (ob.ContainsKey(TablePlayer.Honors.ToString()))
            {
                player.HonorsList = ToObject<List<HonorForView>>(ob.Get<string>(TablePlayer.Honors.ToString()));
            }
            else
            {
                player.HonorsList = new List<HonorForView>();
            }
            player.Wallet = ToObject<Wallet>(ob.Get<string>(TablePlayer.Wallet.ToString()));
            player.LastRunInfo = ToObject<LastRunInfo>(ob.Get<string>(TablePlayer.LastRunInfo.ToString()));

            player.Data = ob;
            return player;
        }




        /// <summary>
        /// Players is a list of pointers. Each element must be a ParseObject, or the cast throws,
        /// and each must carry every field GetPlayerFromParseObject requires.
        /// </summary>
        public static CareerLeague GetLeagueFromParseObject(ParseObject ob)
        {

            CareerLeague league = new CareerLeague()
            {
                Name = ob.Get<string>(TableLeague.Name.ToString()),
                Index = ob.Get<int>(TableLeague.Index.ToString()),
                Id = ob.ObjectId,
                Data = ob
            };
            List<object> players = ob.Get<List<object>>(TableLeague.Players.ToString());
            league.Players = new CareerPlayer[players.Count];
            for (int i = 0; i < players.Count; i++)
            {
                league.Players[i] = GetPlayerFromParseObject((ParseObject)players[i]);
            }

            return league;
        }
        public static void SaveChallangeMatchInPrefsBeforeStart(ChallangeMatch match)
        {
            PlayerPrefs.SetString("lastMatchChallange", match.ToString());
        }

        /// <summary>
        /// Gives the order in which the team at myPos meets every other team. For example, with 4
        /// teams and myPos 1, the coprimes of 4 from 2 upward are 3, 5, 7, 9. The pick is 5, and
        /// steps 1..4 give 1 (skipped), 2, 3, 0, so the result is [2, 3, 0].
        /// </summary>
        public static List<int> GetMatchListByIndex(int myPos, int teamsLength)
        {
            List<int> indexList = new List<int>();
            int[] coPrimes = new int[teamsLength];
            int found = 0;
            // Gathers teamsLength numbers coprime to teamsLength, starting at teamsLength/2, so
            // each position gets its own step. Different positions therefore get different orders.
            for (int i = teamsLength / 2; i < 1000000; i++)
            {
                if (GCD(i, teamsLength) == 1)
                {
                    coPrimes[found] = i;

                    found++;
                    if (found >= teamsLength)
                        break;
                }
            }
            // myPos must be below teamsLength.
            int coPrime = coPrimes[myPos];
            // Because coPrime shares no factor with teamsLength, i*coPrime mod n over i = 1..n
            // hits each index 0..n-1 exactly once. Skipping myPos leaves n-1 opponents, each once.
            for (int i = 1; i < teamsLength + 1; i++)
            {
                int result = (i * coPrime) % teamsLength;
                if (result == myPos)
                    continue;
                indexList.Add(result);
            }
            return indexList;
        }


        /// <summary>
        /// Counts a game and the goals for both sides, then a Win or a Draw for each; Lose is never
        /// changed.
        /// </summary>
        private static void SetStatisticsToPlayers(ref CareerPlayer homeTeam, ref CareerPlayer awayTeam, ref Match match)
        {
            homeTeam.Statistics.Games++;
            awayTeam.Statistics.Games++;
            homeTeam.Statistics.GoalsFor += match.HomeScore;
            homeTeam.Statistics.GoalsAgainst += match.AwayScore;
            awayTeam.Statistics.GoalsFor += match.AwayScore;
            awayTeam.Statistics.GoalsAgainst += match.HomeScore;
            if (match.HomeScore > match.AwayScore)
            {
                homeTeam.Statistics.Win++;
            }
            else
            if (match.HomeScore < match.AwayScore)
            {
                awayTeam.Statistics.Win++;
            }
            else
            {
                homeTeam.Statistics.Draw++;
                awayTeam.Statistics.Draw++;
            }
        }


        /// <summary>
        /// Builds one slot per opponent, in the order given by myOpponentIndexes, which needs
        /// exactly Players.Length - 1 entries. Matches already recorded where the career player is
        /// at home fill their opponent's slot. Every slot not marked played then gets the career
        /// player at home and the scheduled opponent away.
        /// </summary>
        public static CareerMatch[] MergeAndSetPlayersMatches(Career.Career career, List<int> myOpponentIndexes, int myPlayerIndex)
        {

            CareerMatch[] matches = new CareerMatch[career.League.Players.Length - 1];
            for (int m = 0; m < matches.Length; m++)
            {
                matches[m] = new CareerMatch(career.ServerStatus.Run);
            }
            for (int i = 0; i < career.League.Matches.Count; i++)
            {
                CareerMatch match = career.League.Matches[i];
                if (match.HomePlayer.Id == career.Player.Id)
                {
                    int index = FindPlayerIndexById(career.League.Players, match.AwayPlayer.Id);
                    if (index == -1)
                        continue;
                    // findex ends as the last position holding the opponent's index. If the
                    // opponent is not in the list, it stays -1 and the assignment throws.
                    int findex = -1;
                    for (int ii = 0; ii < myOpponentIndexes.Count; ii++)
                    {
                        if (myOpponentIndexes[ii] == index)
                            findex = ii;
                    }
                    matches[findex] = match;
                }
            }

            for (int i = 0; i < matches.Length; i++)
            {
                if (!matches[i].IsPlayed)
                {
                    matches[i].HomePlayer = career.League.Players[myPlayerIndex];
                    matches[i].AwayPlayer = career.League.Players[myOpponentIndexes[i]];
                }
            }

            return matches;
        }

        /// <summary>
        /// Adds the face and boot bonuses to each base stat and caps it at 100: 80 + 15 + 10 = 105
        /// becomes 100. There is no lower bound, so negative bonuses pass through.
        /// </summary>
        public static Stats GetStatsWithItems(Stats stats, Inventory inv)
        {
            return new Stats()
            {
                Jump = stats.Jump + inv.Face.CurrentItemAddres.Jump + inv.Boot.CurrentItemAddres.Jump < 100 ? stats.Jump + inv.Face.CurrentItemAddres.Jump + inv.Boot.CurrentItemAddres.Jump : 100,
                Speed = stats.Speed + inv.Face.CurrentItemAddres.Speed + inv.Boot.CurrentItemAddres.Speed < 100 ? stats.Speed + inv.Face.CurrentItemAddres.Speed + inv.Boot.CurrentItemAddres.Speed : 100,
                Stamina = stats.Stamina + inv.Face.CurrentItemAddres.Stamina + inv.Boot.CurrentItemAddres.Stamina < 100 ? stats.Stamina + inv.Face.CurrentItemAddres.Stamina + inv.Boot.CurrentItemAddres.Stamina : 100,
                Shoot = stats.Shoot + inv.Face.CurrentItemAddres.Shoot + inv.Boot.CurrentItemAddres.Shoot < 100 ? stats.Shoot + inv.Face.CurrentItemAddres.Shoot + inv.Boot.CurrentItemAddres.Shoot : 100
            };
        }

        /// <summary>
        /// Euclid's algorithm by recursion: GCD(12, 8) goes to GCD(8, 4), then GCD(4, 0), and
        /// returns 4. Negative input throws, and GCD(0, 0) returns 0.
        /// </summary>
        public static int GCD(int a, int b)
        {
            int answer = a;
            if (a < 0 || b < 0)
            {
                throw new System.Exception("gcd arguments are negative");
            }
            if (b == 0)
                answer = a;
            else
                answer = GCD(b, a % b);
            return answer;
        }


        /// <summary>
        /// Returns the first index whose Id matches. On a miss it logs an error and returns -1, so
        /// callers must check for -1.
        /// </summary>
        public static int FindPlayerIndexById(CareerPlayer[] leaguePlayers, string id)
        {
            int index = -1;
            for (int i = 0; i < leaguePlayers.Length; i++)
            {
                if (leaguePlayers[i].Id == id)
                {
                    index = i;
                    break;
                }

            }
            if (index == -1) Debug.LogError("The Player of this Id coulnd't found in League");
            return index;
        }

        /// <summary>
        /// Reads AppData.Career.Player, which must already be loaded.
        /// </summary>
        public static void SavePlayerInventoryInPrefs()
        {
            PlayerPrefs.SetString("playerinventorykey", AppData.Career.Player.Inventory.ToString());
        }

        /// <summary>
        /// Ranks Teams in place by league-only results: score first, then goal difference, then
        /// goals for. Each team's totals are rebuilt from Matches into a parallel array. Only
        /// Games, Win, Draw, GoalsFor and GoalsAgainst are copied; Score and GoalsDifference are
        /// read as Statistics exposes them.
        /// </summary>
        public static void SortTeams(Model.Player[] Teams, List<CareerMatch> Matches)
        {

            Model.Player[] tempTeams = new Model.Player[Teams.Length];
            for (int i = 0; i < Teams.Length; i++)
            {
                Statistics temStat = GetOnlyLeagueStatistic(Teams[i].Id, Matches);
                tempTeams[i] = new Model.Player();
                tempTeams[i].Statistics.Games = temStat.Games;
                tempTeams[i].Statistics.Win = temStat.Win;
                tempTeams[i].Statistics.Draw = temStat.Draw;
                tempTeams[i].Statistics.GoalsFor = temStat.GoalsFor;
                tempTeams[i].Statistics.GoalsAgainst = temStat.GoalsAgainst;
            }

            // Bubble sort: n passes over adjacent pairs are enough to finish. Every swap is made
            // in both arrays so each team stays aligned with its totals. Teams equal on all three
            // keys keep their order.
            for (int i = 0; i < tempTeams.Length; i++)
            {
                for (int j = 1; j < tempTeams.Length; j++)
                {
                    if ((tempTeams[j].Statistics.Score) > (tempTeams[j - 1].Statistics.Score))
                    {
                        Model.Player.SwapTeams(tempTeams, j, j - 1);
                        Model.Player.SwapTeams(Teams, j, j - 1);
                    }
                    else if (tempTeams[j].Statistics.Score == tempTeams[j - 1].Statistics.Score && (tempTeams[j].Statistics.GoalsDifference) > (tempTeams[j - 1].Statistics.GoalsDifference))
                    {
                        Model.Player.SwapTeams(tempTeams, j, j - 1);
                        Model.Player.SwapTeams(Teams, j, j - 1);
                    }
                    else if (tempTeams[j].Statistics.Score == tempTeams[j - 1].Statistics.Score && tempTeams[j].Statistics.GoalsDifference == tempTeams[j - 1].Statistics.GoalsDifference && (tempTeams[j].Statistics.GoalsFor) > (tempTeams[j - 1].Statistics.GoalsFor))
                    {
                        Model.Player.SwapTeams(tempTeams, j, j - 1);
                        Model.Player.SwapTeams(Teams, j, j - 1);
                    }
                }
            }


            // MainPlayerIndex is updated only when the career player is in this table; otherwise
            // it keeps its old value.
            if (Teams.Where(p => p.Id == AppData.Career.Player.Id).Count() > 0)
                for (int i = 0; i < Teams.Length; i++)
                {
                    if ((Teams[i]).Id == AppData.Career.Player.Id)
                    {
                        AppData.Career.League.MainPlayerIndex = i;
                        break;
                    }
                }
        }

        /// <summary>
        /// Losses are not counted. A match is counted from the home side when the Id is at home,
        /// otherwise from the away side, so a match never counts twice.
        /// </summary>
        public static Statistics GetOnlyLeagueStatistic(string Id, List<CareerMatch> Matches)
        {
            Statistics statistic = new Statistics();
            for (int i = 0; i < Matches.Count; i++)
            {
                CareerMatch match = Matches[i];
                if (match.HomePlayer.Id.Equals(Id))
                {
                    statistic.Games++;
                    statistic.GoalsFor += match.HomeScore;
                    statistic.GoalsAgainst += match.AwayScore;
                    if (match.HomeScore > match.AwayScore)
                    {
                        statistic.Win++;
                    }
                    else if (match.HomeScore == match.AwayScore)
                    {
                        statistic.Draw++;
                    }
                }
                else
                if (match.AwayPlayer.Id.Equals(Id))
                {
                    statistic.Games++;
                    statistic.GoalsFor += match.AwayScore;
                    statistic.GoalsAgainst += match.HomeScore;
                    if (match.AwayScore > match.HomeScore)
                    {
                        statistic.Win++;
                    }
                    else if (match.AwayScore == match.HomeScore)
                    {
                        statistic.Draw++;
                    }
                }
            }

            return statistic;
        }

        /// <summary>
        /// Milliseconds from DateTime's zero tick in local time, not from the Unix epoch; it suits
        /// differences between two readings, not timestamps shared with a server.
        /// </summary>
        public static long CurrentTimeMilliseconds()
        {
            return (System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond);
        }


    }


}
