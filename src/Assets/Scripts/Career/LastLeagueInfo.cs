/*
 * Stores a league record as a Parse object with Run, Index and Players fields, where Players is a
 * JSON string that PlayersObject parses into CareerPlayerInfo entries on each read.
 */
using Newtonsoft.Json;
using Parse;
using UnityEngine;

namespace Allemex.Minifootball.Career
{
    /// <summary>
    /// OptIn limits JSON output to members marked JsonProperty, so PlayersObject is left out.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [ParseClassName("LastLeagueInfo")]
    public class LastLeagueInfo : ParseObject
    {
        /// <summary>
        /// Run.
        /// </summary>
        [JsonProperty]
        [ParseFieldName("Run")]
        public int Run
        {
            get { return GetProperty<int>("Run"); }
            set { SetProperty(value, "Run"); }
        }
        /// <summary>
        /// Index.
        /// </summary>
        [ParseFieldName("Index")]
        [JsonProperty]
        public int Index
        {
            get { return GetProperty<int>("Index"); }
            set { SetProperty(value, "Index"); }
        }
        /// <summary>
        /// Players.
        /// </summary>
        [JsonProperty]
        [ParseFieldName("Players")]
        public string Players
        {
            get { return GetProperty<string>("Players"); }
            set { SetProperty(value, "Players"); }
        }

        /// <summary>
        /// Players Object.
        /// </summary>
        public CareerPlayerInfo[] PlayersObject
        {
            get
            {
                // Parses anew on every access, so editing the returned array never changes
                // Players.
                return JsonConvert.DeserializeObject<CareerPlayerInfo[]>(Players);
            }
        }
    }
}
