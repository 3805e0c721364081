/*
 * Tests the shop, the inventory, the free-coin offers and the ads rules. The UI tests run on a
 * directory holding a set number of coins and check the result in the saved server player, the
 * prefs and the printed wallet. The ads tests read the server config's AdsData on a new device and
 * drive the counters held in PlayerPrefs and in AdsData's static fields, so each test sets the
 * values its rule reads before calling ShouldDisplayAds.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Allemex.Minifootball;
using Newtonsoft.Json.Linq;
using Parse;
using UnityEngine;
using Xunit;

namespace MiniFootball.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Waits out the start, then opens the store tab and the kits shop, with Settle steps
        /// between loads.
        /// </summary>
        static readonly string[] ShopKits = { "wait 3", HostRun.Settle, "wait 1", "tap Canvas/PanelMain/Tabs/Store Press",
            "tap Canvas/PanelMain/Pages/Store/ShopKits Press", "wait 2", HostRun.Settle, "wait 1" };

        /// <summary>
        /// Selects kit item 1 and buys it.
        /// </summary>
        static readonly string[] BuyKit2 = { "tap Canvas/PanelShop/Kits OnItemClick 1", "tap Canvas/PanelShop/Buy Press", "wait 1", HostRun.Settle, "wait 1" };

        // The device's career player as the server keeps it.
        static JObject Saved(string dir)
        {
            // Takes the career player's id from the prefs and looks it up among the server store's
            // Player objects.
            var id = (string)JObject.Parse((string)HostRun.Prefs(dir)["careerplayerkey"])["Id"];
            return (JObject)HostRun.Store(dir)["classes"]["Player"][id];
        }

        /// <summary>
        /// The Kit part of that player's Inventory, which the server keeps as a JSON string.
        /// </summary>
        static JToken SavedKits(string dir) => JObject.Parse((string)Saved(dir)["Inventory"])["Kit"];

        [Fact]
        public void BuyingWithEnoughCoinsAddsTheItemAndTakesThePriceWithoutEnoughItIsRefused()
        {
            var dir = HostRun.WithCoins(300);
            var output = HostRun.Run(dir, ShopKits, BuyKit2,
                "tap Canvas/PanelShop/Kits OnItemClick 2", "tap Canvas/PanelShop/Buy Press", "show");
            var kits = SavedKits(dir);

            // With 300 coins, Kit 2 costs 200: Addr 2 joins 1, the equipped index moves to it and
            // 100 coins are left, which is then too few for kit item 2.
            Assert.Equal(new[] { "1", "2" }, kits["Catalog"].Select(k => (string)k["Addr"]));
            Assert.Equal(1, (int)kits["EquipedItemIndex"]);
            Assert.Equal("{\"Coins\":100}", (string)Saved(dir)["Wallet"]);
            Assert.Contains("Dialog/PanelDialog/Content: You do not have enough coins. Do you want to get more?", output);
            Assert.Contains("Canvas/GetMore/Value: 100$", output);
            Assert.DoesNotContain("Exception:", output);
        }

        [Fact]
        public void EquippingAnOwnedItemInTheInventoryChangesTheEquippedIndexAndIsKept()
        {
            // 200 coins buy Kit 2 and leave nothing.
            var dir = HostRun.WithCoins(200);
            var output = HostRun.Run(dir, ShopKits, BuyKit2,
                "tap Canvas/PanelShop/Back Press", "wait 2", "tap Canvas/ProfileBar Press", "wait 2", HostRun.Settle, "wait 1",
                "tap Canvas/PanelProfile/Inventory Press", "wait 2", "show",
                "tap Canvas/PanelInventory/Kits OnItemClick 0", "tap Canvas/PanelInventory/Back Press", "wait 3");

            Assert.Contains("Canvas/PanelInventory/Kits/Viewport/Content/Item(Clone)/Title: Kit 2", output);
            // Equipping item 0 and leaving the inventory saves index 0 and keeps both kits.
            Assert.Equal(0, (int)SavedKits(dir)["EquipedItemIndex"]);
            Assert.Equal(2, SavedKits(dir)["Catalog"].Count());
            Assert.DoesNotContain("Exception:", output);
        }

        // The game requests a video when the ad plugin starts and the next one when a video closes.
        [Fact]
        public void RateUsAndShareGrantTheirCoinsOnceAndEachVideoItsReward()
        {
            var dir = HostRun.WithCoins(0);
            var output = HostRun.Run(dir, "wait 3", HostRun.Settle, "wait 1", "tap Canvas/GetMore Press", "wait 1",
                "tap Canvas/PanelGetMore OnItemClick 2", "tap Canvas/PanelGetMore OnItemClick 2",
                "tap Canvas/PanelGetMore OnItemClick 3", "tap Canvas/PanelGetMore OnItemClick 3",
                "tap Canvas/PanelGetMore OnItemClick 0", "tap Canvas/PanelGetMore OnItemClick 0", "wait 0.5", "show");
            // Rate-us and share together give 100 however often they are tapped; item 0, tapped
            // twice, pays VideoReward each time.
            int coins = 100 + 2 * SponsorPay.SponsorPayPlugin.VideoReward;

            // Each of the two offers runs once although it is tapped twice.
            Assert.Single(Regex.Matches(output, Regex.Escape("[OpenURL] " + AppData.ANDROID_STORE_LINK)));
            Assert.Single(Regex.Matches(output, "Device: share \"Check out"));
            Assert.Contains("Canvas/GetMore/Value: " + coins + "$", output);
            Assert.Equal("{\"Coins\":" + coins + "}", (string)HostRun.Prefs(dir)["localcreditkey"]);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void RestorePurchasesRestoresNothing()
        {
            var dir = HostRun.WithCoins(0);
            var output = HostRun.Run(dir, "wait 3", HostRun.Settle, "wait 1", "tap Canvas/GetMore Press", "wait 1",
                "tap Canvas/PanelGetMore RestorePurchases");

            // RestorePurchases leaves the purchase key unset.
            Assert.Null(HostRun.Prefs(dir)[AdsData.PURCHASE_MADE_KEY]);
        }

        // The server config's catalogues and ads rules, on a new device.
        static GameSettings ServerConfig()
        {
            // Uses a fresh data directory and client, and awaits the config fetch before
            // GameSettings reads it.
            EngineHost.Configure(HostRun.NewDataDir());
            ParseClient.Reset();
            ParseConfig.GetAsync().Wait();
            return new GameSettings();
        }

        /// <summary>
        /// Sets the static availability flags that the ad-type choice reads; the finally below
        /// clears them because they outlast the test.
        /// </summary>
        static void Shown(bool interstitial, bool video)
        {
            FyberHandler.interstitialIsAvailable = interstitial;
            FyberHandler.rewardVideoOfferIsAvailable = video;
        }

        [Fact]
        public void AfterTheConfiguredGamesAnAdIsDueOfTheTypeThePercentagesGive()
        {
            var ads = ServerConfig().AdsData; // after 2 games, 10 a day, 180 s apart
            // An earlier ad is recorded, the last one five minutes ago (300 s, past 180 s), and
            // none today, so only the number of games since then decides.
            PlayerPrefs.SetInt(AdsData.ADS_DISPLAYED_KEY, 1);
            PlayerPrefs.SetString(AdsData.LAST_ADS_DISPLAY_TIMESTAMP_KEY, DateTime.Now.AddMinutes(-5).Ticks.ToString());
            AdsData.regularAdsDisplayedDuringDay = 0;
            // Two games are not more than 2; the third is.
            AdsData.AddGamesWithoutAds();
            AdsData.AddGamesWithoutAds();
            Assert.False(ads.ShouldDisplayAds());
            AdsData.AddGamesWithoutAds();
            Assert.True(ads.ShouldDisplayAds());

            try
            {
                // With neither interstitial nor video available the choice is offerWall. With both
                // available the percentages pick between them, and with neither available and the
                // offer-wall share at 0 the choice is none.
                Shown(false, false);
                Assert.Equal(AdsType.offerWall, ads.GetAdsType());
                Shown(true, true);
                ads.InterstitialAdsPercentAndroid = 1;
                Assert.Equal(AdsType.interstitial, ads.GetAdsType());
                ads.InterstitialAdsPercentAndroid = ads.OfferWalAdsPercentAndroid = 0;
                ads.RewardVideoAdsPercentAndroid = 1;
                Assert.Equal(AdsType.rewardVideo, ads.GetAdsType());
                Shown(false, false);
                Assert.Equal(AdsType.none, ads.GetAdsType());
            }
            finally { Shown(false, false); }

            AdsData.PerformCheckAfterFirstAds(); // an ad shown: the games count again, one more today
            // The game count is back at 0 and today's count is one more, so no ad is due straight
            // after.
            Assert.Equal(0, PlayerPrefs.GetInt(AdsData.DISPLAY_REGULAR_ADS_AFTER_GAMES_KEY));
            Assert.Equal(1, PlayerPrefs.GetInt(AdsData.DISPLAY_REGULAR_ADS_AFTER_DAYS_KEY));
            Assert.False(ads.ShouldDisplayAds());
        }

        [Fact]
        public void FirstAdsComeAfterMoreBootupsWinsOrDaysThanConfigured()
        {
            var ads = ServerConfig().AdsData; // more than 3 bootups, 3 wins or 1 day
            // Each first-ad rule is tried from a fresh first bootup: three starts or three wins
            // are not more than 3 and the fourth is, and a last ad-free day two days back is more
            // than 1.
            AdsData.PerformFirstBootup();
            for (int i = 0; i < 3; i++) AdsData.PerformCheckBeforeFirstAds();
            Assert.False(ads.ShouldDisplayAds());
            AdsData.PerformCheckBeforeFirstAds();
            Assert.True(ads.ShouldDisplayAds());

            AdsData.PerformFirstBootup();
            for (int i = 0; i < 3; i++) AdsData.AddWinsWithoutAds();
            Assert.False(ads.ShouldDisplayAds());
            AdsData.AddWinsWithoutAds();
            Assert.True(ads.ShouldDisplayAds());

            AdsData.PerformFirstBootup();
            PlayerPrefs.SetString(AdsData.LAST_DAY_WITHOUT_ADS_KEY, DateTime.Now.AddDays(-2).Ticks.ToString());
            AdsData.PerformCheckBeforeFirstAds();
            Assert.True(ads.ShouldDisplayAds());
        }

        [Fact]
        public void RegularAdsKeepToTheDailyAndSecondsLimitsAndAPurchaseSwitchesToItsOwnIntervals()
        {
            var ads = ServerConfig().AdsData; // regular: > 2 games, < 10 a day, > 180 s; purchased: > 5, < 3, > 600 s
            PlayerPrefs.SetInt(AdsData.ADS_DISPLAYED_KEY, 1);
            PlayerPrefs.SetString(AdsData.LAST_ADS_DISPLAY_TIMESTAMP_KEY, DateTime.Now.AddMinutes(-5).Ticks.ToString());
            // Three games pass > 2, so the daily count decides: 10 is not under 10 and 9 is; then
            // a last ad 2 minutes (120 s) ago falls inside 180 s.
            AdsData.gamesAfterRegularAdsDisplay = 3;
            AdsData.regularAdsDisplayedDuringDay = 10;
            Assert.False(ads.ShouldDisplayAds());
            AdsData.regularAdsDisplayedDuringDay = 9;
            Assert.True(ads.ShouldDisplayAds());
            PlayerPrefs.SetString(AdsData.LAST_ADS_DISPLAY_TIMESTAMP_KEY, DateTime.Now.AddMinutes(-2).Ticks.ToString());
            Assert.False(ads.ShouldDisplayAds());

            // With a purchase recorded the purchased limits apply: 11 minutes (660 s) passes 600
            // s, five more games don't bring an ad but the sixth does, and 3 today reaches the
            // daily limit.
            PlayerPrefs.SetInt(AdsData.PURCHASE_MADE_KEY, 1);
            PlayerPrefs.SetString(AdsData.LAST_ADS_DISPLAY_TIMESTAMP_KEY, DateTime.Now.AddMinutes(-11).Ticks.ToString());
            AdsData.purchasedAdsDisplayedDuringDay = 0;
            for (int i = 0; i < 5; i++) AdsData.AddGamesWithoutAds();
            Assert.False(ads.ShouldDisplayAds());
            AdsData.AddGamesWithoutAds();
            Assert.True(ads.ShouldDisplayAds());
            AdsData.purchasedAdsDisplayedDuringDay = 3;
            Assert.False(ads.ShouldDisplayAds());
        }
    }
}
