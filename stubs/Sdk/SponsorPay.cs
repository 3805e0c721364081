// Stand-in for the SponsorPay (Fyber) Unity plugin classes. There is never an ad or offer to show: requests
// answer "none available", showing answers with the error callbacks, and no currency is ever granted.
// The plugin's delegate types are the game's own copy (src/Decompiled/SponsorPay.cs), which this assembly can't
// see, so the events use the matching System.Action types.
using System;

#pragma warning disable CS0067 // the plugin raises these only for ads and offers, and there are none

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

        bool logging;

        void Log(string message)
        {
            if (logging)
                UnityEngine.Debug.Log("SponsorPay: " + message);
        }

        public void EnableLogging(bool shouldEnableLogging) => logging = shouldEnableLogging;

        public void Start(string appId, string userId, string securityToken) => Log("started for app " + appId);

        public void RequestInterstitialAds()
        {
            Log("interstitial requested: none available");
            OnInterstitialRequestResponseReceived?.Invoke(false);
        }

        public void ShowInterstitialAd()
        {
            Log("show interstitial: none available");
            OnInterstitialStatusErrorReceived?.Invoke("No interstitial ad available");
        }

        public void RequestBrandEngageOffers(string currencyName, bool queryVCS)
        {
            Log("reward video requested: no offers");
            OnBrandEngageRequestResponseReceived?.Invoke(false);
        }

        public void StartBrandEngage()
        {
            Log("start reward video: no offer");
            OnBrandEngageResultReceived?.Invoke("ERROR");
        }
    }

    public class SponsorPayPluginMonoBehaviour : UnityEngine.MonoBehaviour
    {
        public static SponsorPayPlugin PluginInstance { get; } = new SponsorPayPlugin();
    }
}
