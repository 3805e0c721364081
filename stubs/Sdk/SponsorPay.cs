// Stand-in for the SponsorPay (Fyber) Unity plugin classes: a plain ad network that has ads to fill.
// A request is answered at once: an interstitial or a reward video offer is available. An interstitial shown after
// its request plays (logged) and closes; a reward video started after its offer request plays (logged) to its end,
// then, if the request asked for the currency server (queryVCS), the server answers with the coins earned by the
// videos finished since its last answer. VideoReward is the ad network's coins per finished video (default 20).
// Showing without a request plays nothing and answers with the error callbacks.
// The plugin's delegate types are the game's own copy (src/Assets/Scripts/SponsorPay/SponsorPay.cs), which this
// assembly can't see, so the events use the matching System.Action types.
using System;

#pragma warning disable CS0067 // raised only for failures this network never has, and by the offer wall the game never opens

namespace SponsorPay
{
    public class RequestError
    {
        public string Message { get; set; }
    }

    public class SuccessfulCurrencyResponse
    {
        public double DeltaOfCoins { get; set; }
    }

    public class SponsorPayPlugin
    {
        public static int VideoReward = 20;

        public event Action<string> OnNativeExceptionReceived;
        public event Action<bool> OnInterstitialRequestResponseReceived;
        public event Action<string> OnInterstitialRequestErrorReceived;
        public event Action<string> OnInterstitialStatusCloseReceived;
        public event Action<string> OnInterstitialStatusErrorReceived;
        public event Action<bool> OnBrandEngageRequestResponseReceived;
        public event Action<string> OnBrandEngageRequestErrorReceived;
        public event Action<string> OnBrandEngageResultReceived;
        public event Action<string> OnOfferWallResultReceived;
        public event Action<SuccessfulCurrencyResponse> OnSuccessfulCurrencyRequestReceived;
        public event Action<RequestError> OnDeltaOfCoinsRequestFailed;

        bool logging, interstitialFilled, offerFilled, queryCurrency;
        int unpaidCoins;

        void Log(string message)
        {
            if (logging)
                UnityEngine.Debug.Log("SponsorPay: " + message);
        }

        public void EnableLogging(bool shouldEnableLogging) => logging = shouldEnableLogging;

        public void Start(string appId, string userId, string securityToken) => Log("started for app " + appId);

        public void RequestInterstitialAds()
        {
            interstitialFilled = true;
            Log("interstitial requested: filled");
            OnInterstitialRequestResponseReceived?.Invoke(true);
        }

        public void ShowInterstitialAd()
        {
            if (!interstitialFilled)
            {
                Log("show interstitial: none requested");
                OnInterstitialStatusErrorReceived?.Invoke("No interstitial ad requested");
                return;
            }
            interstitialFilled = false;
            Log("interstitial shown");
            OnInterstitialStatusCloseReceived?.Invoke("CLOSE_FINISHED");
        }

        public void RequestBrandEngageOffers(string currencyName, bool queryVCS)
        {
            offerFilled = true;
            queryCurrency = queryVCS;
            Log("reward video requested: offer available");
            OnBrandEngageRequestResponseReceived?.Invoke(true);
        }

        public void StartBrandEngage()
        {
            if (!offerFilled)
            {
                Log("start reward video: no offer");
                OnBrandEngageResultReceived?.Invoke("ERROR");
                return;
            }
            offerFilled = false;
            bool query = queryCurrency;
            unpaidCoins += VideoReward;
            Log("reward video played to its end");
            OnBrandEngageResultReceived?.Invoke("CLOSE_FINISHED");
            if (!query)
                return;
            var response = new SuccessfulCurrencyResponse { DeltaOfCoins = unpaidCoins };
            unpaidCoins = 0;
            Log("currency server: " + response.DeltaOfCoins + " coins");
            OnSuccessfulCurrencyRequestReceived?.Invoke(response);
        }
    }

    public class SponsorPayPluginMonoBehaviour : UnityEngine.MonoBehaviour
    {
        public static SponsorPayPlugin PluginInstance { get; } = new SponsorPayPlugin();
    }
}
