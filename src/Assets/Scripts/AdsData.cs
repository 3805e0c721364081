/*
 * Decides when an ad may be shown and which kind, using counters kept in static fields and
 * mirrored to PlayerPrefs. Before any ad has been shown, PerformFirstBootup seeds the bootup, day
 * and win counters, PerformCheckBeforeFirstAds and AddWinsWithoutAds grow them, and
 * ShouldDisplayAds compares them with the first-ad thresholds. Once the ads-displayed key exists,
 * AddGamesWithoutAds counts games and PerformCheckAfterFirstAds records each display, in a regular
 * or a purchased tier chosen by whether the purchase key is present. GetAdsType then picks
 * interstitial, offer wall or reward video by a weighted random draw limited by what FyberHandler
 * reports as loaded.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Allemex.Minifootball;

namespace Allemex.Minifootball {
    /// <summary>
    /// Instance members hold tuning values, one set for Android and one for iOS; static members
    /// hold the running counters, shared by every instance and by the static methods.
    /// </summary>
    public class AdsData {

        /// <summary>
        /// Tick count (DateTime.Ticks, 100 ns units) of the moment from which days without ads are
        /// measured; set by PerformFirstBootup and read back by PerformCheckBeforeFirstAds.
        /// </summary>
        [JsonIgnore]
        public static long lastDayWithoutAds;

        /// <summary>
        /// Tick count of the last recorded display; its age drives both the daily reset and the
        /// seconds-since checks in ShouldDisplayAds.
        /// </summary>
        [JsonIgnore]
        public static long lastAdsDisplayTimeStamp;

        /// <summary>
        /// Bootup, day and win counters matter only until the first ad, when ShouldDisplayAds
        /// returns true as soon as any one of them exceeds its threshold.
        /// </summary>
        [JsonIgnore]
        public static int bootupsWithoutAds;

        [JsonIgnore]
        public static int daysWithoutAds;

        [JsonIgnore]
        public static int winsWithoutAds;

        /// <summary>
        /// Per-tier counters after the first ad: games since the last display, displays in the
        /// current day window, and seconds since the last display; the regular fields apply while
        /// no purchase key exists, the purchased fields otherwise.
        /// </summary>
        [JsonIgnore]
        public static int gamesAfterRegularAdsDisplay;

        [JsonIgnore]
        public static int regularAdsDisplayedDuringDay;

        /// <summary>
        /// Recomputed from the stored timestamp on each ShouldDisplayAds call; the purchased twin
        /// holds the same span truncated to int.
        /// </summary>
        [JsonIgnore]
        public static long secondsAfterRegularAdsDisplay;

        [JsonIgnore]
        public static int gamesAfterPurchasedAdsDisplay;

        [JsonIgnore]
        public static int purchasedAdsDisplayedDuringDay;

        [JsonIgnore]
        public static int secondsAfterPurchasedAdsDisplay;

        /// <summary>
        /// PlayerPrefs keys; changing a value makes saved counters unreachable, so the HasKey
        /// checks below would treat the player as new.
        /// </summary>
        [JsonIgnore]
        public static string BOOTUPS_WITHOUT_ADS_KEY = "bwoak";

        [JsonIgnore]
        public static string DAYS_WITHOUT_ADS_KEY = "dwoak";

        [JsonIgnore]
        public static string WINS_WITHOUT_ADS_KEY = "wwoak";

        /// <summary>
        /// Holds the regular tier's games-since-display count: AddGamesWithoutAds increments it and
        /// PerformCheckAfterFirstAds sets it back to 0.
        /// </summary>
        [JsonIgnore]
        public static string DISPLAY_REGULAR_ADS_AFTER_GAMES_KEY = "draagk";

        /// <summary>
        /// Stores the number of regular displays within the current day window, as written by
        /// PerformCheckAfterFirstAds.
        /// </summary>
        [JsonIgnore]
        public static string DISPLAY_REGULAR_ADS_AFTER_DAYS_KEY = "draadk";

        [JsonIgnore]
        public static string DISPLAY_REGULAR_ADS_AFTER_SECONDS_KEY = "draask";

        [JsonIgnore]
        public static string DISPLAY_PURCHASED_ADS_AFTER_GAMES_KEY = "dpaagk";

        [JsonIgnore]
        public static string DISPLAY_PURCHASED_ADS_AFTER_DAYS_KEY = "dpaadk";

        [JsonIgnore]
        public static string DISPLAY_PURCHASED_ADS_AFTER_SECONDS_KEY = "dpaask";

        /// <summary>
        /// Only the presence of this key is tested; it selects the purchased tier everywhere in
        /// this class.
        /// </summary>
        [JsonIgnore]
        public static string PURCHASE_MADE_KEY = "pmk";

        /// <summary>
        /// Presence switches ShouldDisplayAds from the first-ad rules to the interval rules.
        /// </summary>
        [JsonIgnore]
        public static string ADS_DISPLAYED_KEY = "adk";

        [JsonIgnore]
        public static string LAST_DAY_WITHOUT_ADS_KEY = "ldwak";

        /// <summary>
        /// Ticks are saved as strings because PlayerPrefs has no 64-bit integer setter.
        /// </summary>
        [JsonIgnore]
        public static string LAST_ADS_DISPLAY_TIMESTAMP_KEY = "ladtk";

        /// <summary>
        /// First-ad thresholds compared with strict greater-than: with a bootup threshold of 3, the
        /// fourth counted bootup is the first to qualify.
        /// </summary>
        public int FirstAdsDayIntervalAndroid { get { return _firstAdsDayIntervalAndroid; } set { _firstAdsDayIntervalAndroid = value; } }

        public int FirstAdsBootupIntervalAndroid { get { return _firstAdsBootupIntervalAndroid; } set { _firstAdsBootupIntervalAndroid = value; } }

        public int FirstAdsWinIntervalAndroid { get { return _firstAdsWinIntervalAndroid; } set { _firstAdsWinIntervalAndroid = value; } }

        /// <summary>
        /// Regular tier limits: games since the last display to exceed, displays allowed per day
        /// window, and seconds since the last display to exceed.
        /// </summary>
        public int RegularAdsGameIntevalAndroid { get { return _regularAdsGameIntevalAndroid; } set { _regularAdsGameIntevalAndroid = value; } }

        public int RegularAdsPerDayAndroid { get { return _regularAdsPerDayAndroid; } set { _regularAdsPerDayAndroid = value; } }

        public int RegularAdsBetweenSeconsIntervalAndroid { get { return _regularAdsBetweenSeconsIntervalAndroid; } set { _regularAdsBetweenSeconsIntervalAndroid = value; } }

        public int PurchasedAdsGameIntevalAndroid { get { return _purchasedAdsGameIntevalAndroid; } set { _purchasedAdsGameIntevalAndroid = value; } }

        public int PurchasedAdsPerDayAndroid { get { return _purchasedAdsPerDayAndroid; } set { _purchasedAdsPerDayAndroid = value; } }

        public int PurchasedAdsBetweenSeconsIntervalAndroid { get { return _purchasedAdsBetweenSeconsIntervalAndroid; } set { _purchasedAdsBetweenSeconsIntervalAndroid = value; } }





        /// <summary>
        /// Weights for GetAdsType, laid end to end on [0, 1] in the order interstitial, offer wall,
        /// reward video; with 0.5, 0.2 and 0.3 the bands are [0, 0.5), [0.5, 0.7] and (0.7, 1.0].
        /// </summary>
        public double InterstitialAdsPercentAndroid { get { return _interstitialAdsPercentAndroid; } set { _interstitialAdsPercentAndroid = value; } }

        public double OfferWalAdsPercentAndroid { get { return _offerWalAdsPercentAndroid; } set { _offerWalAdsPercentAndroid = value; } }

        public double RewardVideoAdsPercentAndroid { get { return _rewardVideoAdsPercentAndroid; } set { _rewardVideoAdsPercentAndroid = value; } }

        public double RewardedCoinsAndroid { get { return _rewardedCoinsAndroid; } set { _rewardedCoinsAndroid = value; } }

        /// <summary>
        /// The iOS set mirrors the Android fields; the decision methods below read only the Android
        /// values.
        /// </summary>
        public int FirstAdsDayIntervalIOS { get { return _firstAdsDayIntervalIOS; } set { _firstAdsDayIntervalIOS = value; } }

        public int FirstAdsBootupIntervalIOS { get { return _firstAdsBootupIntervalIOS; } set { _firstAdsBootupIntervalIOS = value; } }

        public int FirstAdsWinIntervalIOS { get { return _firstAdsWinIntervalIOS; } set { _firstAdsWinIntervalIOS = value; } }

        public int RegularAdsGameIntevalIOS { get { return _regularAdsGameIntevalIOS; } set { _regularAdsGameIntevalIOS = value; } }

        public int RegularAdsPerDayIOS { get { return _regularAdsPerDayIOS; } set { _regularAdsPerDayIOS = value; } }

        public int RegularAdsBetweenSeconsIntervalIOS { get { return _regularAdsBetweenSeconsIntervalIOS; } set { _regularAdsBetweenSeconsIntervalIOS = value; } }

        public int PurchasedAdsGameIntevalIOS { get { return _purchasedAdsGameIntevalIOS; } set { _purchasedAdsGameIntevalIOS = value; } }

        public int PurchasedAdsPerDayIOS { get { return _purchasedAdsPerDayIOS; } set { _purchasedAdsPerDayIOS = value; } }

        public int PurchasedAdsBetweenSeconsIntervalIOS { get { return _purchasedAdsBetweenSeconsIntervalIOS; } set { _purchasedAdsBetweenSeconsIntervalIOS = value; } }





        public double InterstitialAdsPercentIOS { get { return _interstitialAdsPercentIOS; } set { _interstitialAdsPercentIOS = value; } }

        public double OfferWalAdsPercentIOS { get { return _offerWalAdsPercentIOS; } set { _offerWalAdsPercentIOS = value; } }

        public double RewardVideoAdsPercentIOS { get { return _rewardVideoAdsPercentIOS; } set { _rewardVideoAdsPercentIOS = value; } }

        public double RewardedCoinsIOS { get { return _rewardedCoinsIOS; } set { _rewardedCoinsIOS = value; } }

        /// <summary>
        /// Every threshold and weight starts at 0, so with nothing assigned one counted bootup
        /// already makes ShouldDisplayAds return true before the first ad.
        /// </summary>
        public AdsData() {

        }

        /// <summary>
        /// Refreshes the seconds-since and daily counters from the stored timestamp, then applies
        /// either the first-ad rule (any counter past its threshold) or the active tier's interval
        /// rule (all three limits met).
        /// </summary>
        public bool ShouldDisplayAds() {

            if (PlayerPrefs.HasKey(LAST_ADS_DISPLAY_TIMESTAMP_KEY)) {

                // long.Parse throws if the stored text is not a whole number.
                lastAdsDisplayTimeStamp = long.Parse(PlayerPrefs.GetString(LAST_ADS_DISPLAY_TIMESTAMP_KEY));

                // Example: a display 90,000 s ago gives TotalSeconds 90000 and Days 1, so both
                // daily counts reset below.
                long dateDiff = DateTime.Now.Ticks - lastAdsDisplayTimeStamp;
                TimeSpan span = new TimeSpan(dateDiff);

                secondsAfterRegularAdsDisplay = (long)span.TotalSeconds;
                secondsAfterPurchasedAdsDisplay = (int)span.TotalSeconds;

                // Only the in-memory counts are cleared here; the saved day counts change only
                // when PerformCheckAfterFirstAds runs.
                if (span.Days >= 1) {
                    regularAdsDisplayedDuringDay = 0;
                    purchasedAdsDisplayedDuringDay = 0;
                }
            }

            // First-ad rule uses OR: bootup threshold 3 with 4 bootups returns true even when days
            // and wins are still 0.
            if (!PlayerPrefs.HasKey(ADS_DISPLAYED_KEY)) {

                if (daysWithoutAds > FirstAdsDayIntervalAndroid ||
                    bootupsWithoutAds > FirstAdsBootupIntervalAndroid ||
                    winsWithoutAds > FirstAdsWinIntervalAndroid) {

                    return true;
                }

                return false;
            }
            else {

                // Interval rule uses AND: with game interval 2, 5 per day and 300 s, three games,
                // one display today and 400 s since returns true, while exactly 300 s returns
                // false.
                if (!PlayerPrefs.HasKey(PURCHASE_MADE_KEY)) {

                    if (gamesAfterRegularAdsDisplay > RegularAdsGameIntevalAndroid &&
                        regularAdsDisplayedDuringDay < RegularAdsPerDayAndroid &&
                        secondsAfterRegularAdsDisplay > RegularAdsBetweenSeconsIntervalAndroid) {

                        return true;
                    }

                    return false;
                }
                else {

                    // Same AND rule with the purchased tier's own counters and thresholds.
                    if (gamesAfterPurchasedAdsDisplay > PurchasedAdsGameIntevalAndroid &&
                        purchasedAdsDisplayedDuringDay < PurchasedAdsPerDayAndroid &&
                        secondsAfterPurchasedAdsDisplay > PurchasedAdsBetweenSeconsIntervalAndroid) {

                        return true;
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Maps one random draw onto the weight bands; offer wall is served without any
        /// availability check, while interstitial and reward video depend on GetAdsAvailability.
        /// </summary>
        public AdsType GetAdsType() {

            // Unity's Random.value lies in [0, 1], both ends included.
            double percent = UnityEngine.Random.value;

            // Draws in [I, I+O) return offer wall whatever is loaded; with I = 0.5 and O = 0.2, a
            // draw of 0.6 ends here.
            if (percent >= InterstitialAdsPercentAndroid &&
                percent < InterstitialAdsPercentAndroid + OfferWalAdsPercentAndroid) {

                return AdsType.offerWall;
            }

            switch (GetAdsAvailability()) {

                // Nothing loaded: offer wall whenever it has any weight, otherwise none.
                case AdsAvailability.none:

                    if (OfferWalAdsPercentAndroid > 0) {
                        return AdsType.offerWall;
                    }
                    else {
                        return AdsType.none;
                    }

                case AdsAvailability.onlyInterstitial:

                    // Interstitial and offer wall are rescaled to fill [0, 1]: with I = 0.5 and O
                    // = 0.2 the cut is about 0.714, so 0.3 gives interstitial and 0.8 offer wall.
                    // If both weights are 0 the ratio is NaN, every comparison fails and none is
                    // returned.
                    if (percent >= 0.0 && percent < InterstitialAdsPercentAndroid / (InterstitialAdsPercentAndroid + OfferWalAdsPercentAndroid)) {
                        return AdsType.interstitial;
                    }
                    else if (percent >= InterstitialAdsPercentAndroid / (InterstitialAdsPercentAndroid + OfferWalAdsPercentAndroid) && percent <= 1.0) {
                        return AdsType.offerWall;
                    }
                    else {
                        return AdsType.none;
                    }

                case AdsAvailability.onlyRewardVideo:

                    // Same rescaling for reward video and offer wall: with O = 0.2 and R = 0.3 the
                    // cut is 0.6, so 0.4 gives reward video and 0.9 offer wall.
                    if (percent >= 0.0 && percent < RewardVideoAdsPercentAndroid / (OfferWalAdsPercentAndroid + RewardVideoAdsPercentAndroid)) {
                        return AdsType.rewardVideo;
                    }
                    else if (percent >= RewardVideoAdsPercentAndroid / (OfferWalAdsPercentAndroid + RewardVideoAdsPercentAndroid) && percent <= 1.0) {
                        return AdsType.offerWall;
                    }
                    else {
                        return AdsType.none;
                    }

                case AdsAvailability.all:

                    // Bands are used unscaled here; draws above I+O+R return none, so weights
                    // summing below 1 leave a share of draws with no ad.
                    if (percent >= 0.0 && percent < InterstitialAdsPercentAndroid) {
                        return AdsType.interstitial;
                    }
                    else if (percent > InterstitialAdsPercentAndroid && percent <= InterstitialAdsPercentAndroid + OfferWalAdsPercentAndroid) {
                        return AdsType.offerWall;
                    }
                    else if (percent > InterstitialAdsPercentAndroid + OfferWalAdsPercentAndroid && percent <= InterstitialAdsPercentAndroid + OfferWalAdsPercentAndroid + RewardVideoAdsPercentAndroid) {
                        return AdsType.rewardVideo;
                    }
                    else {
                        return AdsType.none;
                    }

                default:
                    return AdsType.none;
            }
        }

        /// <summary>
        /// Turns FyberHandler's two loaded flags into the four availability cases; the flags are
        /// read at call time, so the result can change between calls.
        /// </summary>
        public AdsAvailability GetAdsAvailability() {

            if (FyberHandler.interstitialIsAvailable == false &&
                FyberHandler.rewardVideoOfferIsAvailable == false) {

                return AdsAvailability.none;
            }
            else if (FyberHandler.interstitialIsAvailable == true &&
                     FyberHandler.rewardVideoOfferIsAvailable == false) {

                return AdsAvailability.onlyInterstitial;
            }
            else if (FyberHandler.interstitialIsAvailable == true &&
                     FyberHandler.rewardVideoOfferIsAvailable == true) {

                return AdsAvailability.all;
            }
            else if (FyberHandler.interstitialIsAvailable == false &&
                     FyberHandler.rewardVideoOfferIsAvailable == true) {

                return AdsAvailability.onlyRewardVideo;
            }
            else {
                return AdsAvailability.none;
            }
        }

        /// <summary>
        /// Starts first-ad tracking: zeroes bootups, days and wins, stamps now as the reference day
        /// and sets the firstbootup flag. Calling it again restarts every count.
        /// </summary>
        public static void PerformFirstBootup() {

            bootupsWithoutAds = 0;
            PlayerPrefs.SetInt(BOOTUPS_WITHOUT_ADS_KEY, bootupsWithoutAds);

            daysWithoutAds = 0;
            PlayerPrefs.SetInt(DAYS_WITHOUT_ADS_KEY, daysWithoutAds);

            winsWithoutAds = 0;
            PlayerPrefs.SetInt(WINS_WITHOUT_ADS_KEY, winsWithoutAds);

            lastDayWithoutAds = DateTime.Now.Ticks;
            PlayerPrefs.SetString(LAST_DAY_WITHOUT_ADS_KEY, lastDayWithoutAds.ToString());

            PlayerPrefs.SetInt("firstbootup", 1);
        }

        /// <summary>
        /// Counts one bootup and adds the whole days elapsed since the reference stamp.
        /// PerformFirstBootup must have run first, since the reference stamp is parsed here and
        /// long.Parse throws when the key is absent.
        /// </summary>
        public static void PerformCheckBeforeFirstAds() {

            bootupsWithoutAds = PlayerPrefs.GetInt(BOOTUPS_WITHOUT_ADS_KEY);
            bootupsWithoutAds++;
            PlayerPrefs.SetInt(BOOTUPS_WITHOUT_ADS_KEY, bootupsWithoutAds);

            lastDayWithoutAds = long.Parse(PlayerPrefs.GetString(LAST_DAY_WITHOUT_ADS_KEY));

            long dateDiff = DateTime.Now.Ticks - lastDayWithoutAds;
            TimeSpan span = new TimeSpan(dateDiff);

            // Whole days only: 47 hours since the reference gives 1.
            int dateDiffInDays = span.Days;

            if (dateDiffInDays >= 1) {

                daysWithoutAds += dateDiffInDays;
                PlayerPrefs.SetInt(DAYS_WITHOUT_ADS_KEY, daysWithoutAds);
            }
        }

        /// <summary>
        /// Records one ad display for the active tier: clears its game counter and advances its day
        /// count, where the day window is measured from the previous display rather than from
        /// midnight.
        /// </summary>
        public static void PerformCheckAfterFirstAds() {

            if (!PlayerPrefs.HasKey(PURCHASE_MADE_KEY)) {

                gamesAfterRegularAdsDisplay = 0;
                PlayerPrefs.SetInt(DISPLAY_REGULAR_ADS_AFTER_GAMES_KEY, gamesAfterRegularAdsDisplay);

                // First recorded display: stamp now and start the day count at 1.
                if (!PlayerPrefs.HasKey(LAST_ADS_DISPLAY_TIMESTAMP_KEY)) {

                    lastAdsDisplayTimeStamp = DateTime.Now.Ticks;
                    PlayerPrefs.SetString(LAST_ADS_DISPLAY_TIMESTAMP_KEY, lastAdsDisplayTimeStamp.ToString());

                    regularAdsDisplayedDuringDay = 1;
                    PlayerPrefs.SetInt(DISPLAY_REGULAR_ADS_AFTER_DAYS_KEY, regularAdsDisplayedDuringDay);

                }
                else {

                    lastAdsDisplayTimeStamp = long.Parse(PlayerPrefs.GetString(LAST_ADS_DISPLAY_TIMESTAMP_KEY));

                    long dateDiff = DateTime.Now.Ticks - lastAdsDisplayTimeStamp;
                    TimeSpan span = new TimeSpan(dateDiff);

                    // Example: previous display 23 h ago gives Days 0, so a count of 2 becomes 3;
                    // 25 h ago gives Days 1, so the count restarts at 1.
                    if (span.Days < 1) {

                        regularAdsDisplayedDuringDay = PlayerPrefs.GetInt(DISPLAY_REGULAR_ADS_AFTER_DAYS_KEY);
                        regularAdsDisplayedDuringDay++;
                        PlayerPrefs.SetInt(DISPLAY_REGULAR_ADS_AFTER_DAYS_KEY, regularAdsDisplayedDuringDay);
                    }
                    else {

                        regularAdsDisplayedDuringDay = 1;
                        PlayerPrefs.SetInt(DISPLAY_REGULAR_ADS_AFTER_DAYS_KEY, regularAdsDisplayedDuringDay);
                    }

                    // The stamp moves on every display, so the 24-hour window slides with each ad.
                    PlayerPrefs.SetString(LAST_ADS_DISPLAY_TIMESTAMP_KEY, DateTime.Now.Ticks.ToString());
                }

            }
            else {

                // Purchased tier follows the same steps with its own keys and counters.
                gamesAfterPurchasedAdsDisplay = 0;
                PlayerPrefs.SetInt(DISPLAY_PURCHASED_ADS_AFTER_GAMES_KEY, gamesAfterPurchasedAdsDisplay);

                if (!PlayerPrefs.HasKey(LAST_ADS_DISPLAY_TIMESTAMP_KEY)) {

                    lastAdsDisplayTimeStamp = DateTime.Now.Ticks;
                    PlayerPrefs.SetString(LAST_ADS_DISPLAY_TIMESTAMP_KEY, lastAdsDisplayTimeStamp.ToString());

                    purchasedAdsDisplayedDuringDay = 1;
                    PlayerPrefs.SetInt(DISPLAY_PURCHASED_ADS_AFTER_DAYS_KEY, purchasedAdsDisplayedDuringDay);

                }
                else {

                    lastAdsDisplayTimeStamp = long.Parse(PlayerPrefs.GetString(LAST_ADS_DISPLAY_TIMESTAMP_KEY));

                    long dateDiff = DateTime.Now.Ticks - lastAdsDisplayTimeStamp;
                    TimeSpan span = new TimeSpan(dateDiff);

                    if (span.Days < 1) {

                        purchasedAdsDisplayedDuringDay = PlayerPrefs.GetInt(DISPLAY_PURCHASED_ADS_AFTER_DAYS_KEY);
                        purchasedAdsDisplayedDuringDay++;
                        PlayerPrefs.SetInt(DISPLAY_PURCHASED_ADS_AFTER_DAYS_KEY, purchasedAdsDisplayedDuringDay);
                    }
                    else {

                        purchasedAdsDisplayedDuringDay = 1;
                        PlayerPrefs.SetInt(DISPLAY_PURCHASED_ADS_AFTER_DAYS_KEY, purchasedAdsDisplayedDuringDay);
                    }

                    PlayerPrefs.SetString(LAST_ADS_DISPLAY_TIMESTAMP_KEY, DateTime.Now.Ticks.ToString());
                }
            }
        }

        /// <summary>
        /// Reloads from PlayerPrefs before incrementing so the count survives restarts; a missing
        /// key reads as 0, making the first win 1.
        /// </summary>
        public static void AddWinsWithoutAds() {

            winsWithoutAds = PlayerPrefs.GetInt(WINS_WITHOUT_ADS_KEY);
            winsWithoutAds++;
            PlayerPrefs.SetInt(WINS_WITHOUT_ADS_KEY, winsWithoutAds);
        }

        /// <summary>
        /// Counts one game toward whichever tier is active; when that tier has no saved count yet
        /// it starts at 1.
        /// </summary>
        public static void AddGamesWithoutAds() {

            if (!PlayerPrefs.HasKey(PURCHASE_MADE_KEY)) {

                if (!PlayerPrefs.HasKey(DISPLAY_REGULAR_ADS_AFTER_GAMES_KEY)) {

                    gamesAfterRegularAdsDisplay = 1;
                    PlayerPrefs.SetInt(DISPLAY_REGULAR_ADS_AFTER_GAMES_KEY, gamesAfterRegularAdsDisplay);
                }
                else {
                    gamesAfterRegularAdsDisplay = PlayerPrefs.GetInt(DISPLAY_REGULAR_ADS_AFTER_GAMES_KEY);
                    gamesAfterRegularAdsDisplay++;
                    PlayerPrefs.SetInt(DISPLAY_REGULAR_ADS_AFTER_GAMES_KEY, gamesAfterRegularAdsDisplay);
                }

            }
            else {

                if (!PlayerPrefs.HasKey(DISPLAY_PURCHASED_ADS_AFTER_GAMES_KEY)) {
                    gamesAfterPurchasedAdsDisplay = 1;
                    PlayerPrefs.SetInt(DISPLAY_PURCHASED_ADS_AFTER_GAMES_KEY, gamesAfterPurchasedAdsDisplay);
                }
                else {
                    gamesAfterPurchasedAdsDisplay = PlayerPrefs.GetInt(DISPLAY_PURCHASED_ADS_AFTER_GAMES_KEY);
                    gamesAfterPurchasedAdsDisplay++;
                    PlayerPrefs.SetInt(DISPLAY_PURCHASED_ADS_AFTER_GAMES_KEY, gamesAfterPurchasedAdsDisplay);
                }
            }
        }

        /// <summary>
        /// Backing fields for the per-platform properties, all 0 until assigned.
        /// </summary>
        int _firstAdsDayIntervalAndroid;
        int _firstAdsBootupIntervalAndroid;
        int _firstAdsWinIntervalAndroid;
        int _regularAdsGameIntevalAndroid;
        int _regularAdsPerDayAndroid;
        int _regularAdsBetweenSeconsIntervalAndroid;
        int _purchasedAdsGameIntevalAndroid;
        int _purchasedAdsPerDayAndroid;
        int _purchasedAdsBetweenSeconsIntervalAndroid;
        double _interstitialAdsPercentAndroid;
        double _offerWalAdsPercentAndroid;
        double _rewardVideoAdsPercentAndroid;
        double _rewardedCoinsAndroid;

        int _firstAdsDayIntervalIOS;
        int _firstAdsBootupIntervalIOS;
        int _firstAdsWinIntervalIOS;
        int _regularAdsGameIntevalIOS;
        int _regularAdsPerDayIOS;
        int _regularAdsBetweenSeconsIntervalIOS;
        int _purchasedAdsGameIntevalIOS;
        int _purchasedAdsPerDayIOS;
        int _purchasedAdsBetweenSeconsIntervalIOS;
        double _interstitialAdsPercentIOS;
        double _offerWalAdsPercentIOS;
        double _rewardVideoAdsPercentIOS;
        double _rewardedCoinsIOS;



    }



}
