/*
 * Holds the hint tuning values that Json.NET reads and writes, together with static streak,
 * timestamp and key-string fields marked JsonIgnore so they stay out of that JSON. The private
 * fields supply the defaults used when the JSON omits a value. The public properties are the
 * members Json.NET actually reads and writes.
 */
using Newtonsoft.Json;

namespace Allemex.Minifootball
{
    public class HintData
    {
        /// <summary>
        /// Static and ignored, so every HintData instance shares one value and deserialization
        /// never changes it.
        /// </summary>
        [JsonIgnore]
        public static long lastHintTimestamp;

        [JsonIgnore] public static int winningSteak;

        [JsonIgnore] public static int losingSteak;

        bool _shouldLoopHints = false;

        int _hintDisplayInterval = 1;

        int _winningSteakLimit = 3;

        int _losingSteakLimit = 3;

        /// <summary>
        /// Default order of 13 hint indices. A HintPriorities value in the JSON replaces the whole
        /// array.
        /// </summary>
        int[] _hintPriorities =
        {
            0, 12, 11, 5, 4, 9, 3, 10, 8, 7, 6, 2, 1
        };

        /// <summary>
        /// These key strings are static and ignored, so they are never written to or read from the
        /// JSON.
        /// </summary>
        [JsonIgnore]
        public static string WINNING_STEAK_KEY = "wsk";

        [JsonIgnore]
        public static string LOSING_STEAK_KEY = "lsk";

        [JsonIgnore]
        public static string WINNING_STEAK_COUNT_KEY = "wsck";

        [JsonIgnore]
        public static string LOSING_STEAK_COUNT_KEY = "lsck";

        [JsonIgnore]
        public static string QUEUED_HINT_KEY = "qhk";

        [JsonIgnore]
        public static string LAST_HINT_TIMESTAMP_KEY = "lhtk";

        [JsonIgnore]
        public static string hintPrefix = "Hint_";

        public int HintDisplayInterval
        {
            get
            {
                return _hintDisplayInterval;
            }

            set
            {
                _hintDisplayInterval = value;
            }
        }

        public int WinningSteakLimit
        {
            get
            {
                return _winningSteakLimit;
            }

            set
            {
                _winningSteakLimit = value;
            }
        }

        public int LosingSteakLimit
        {
            get
            {
                return _losingSteakLimit;
            }

            set
            {
                _losingSteakLimit = value;
            }
        }

        public int[] HintPriorities
        {
            get
            {
                return _hintPriorities;
            }

            set
            {
                _hintPriorities = value;
            }
        }

        public bool ShouldLoopHints
        {
            get
            {
                return _shouldLoopHints;
            }

            set
            {
                _shouldLoopHints = value;
            }
        }
    }
}
