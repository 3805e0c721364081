/*
 * Connects the SponsorPay plugin to analytics and the coin wallet. Start stores the plugin
 * instance, subscribes each handler of this class to its events, starts it with the Android
 * credential fields, and requests an interstitial and a reward video. Response handlers set the
 * static availability flags, and close handlers request the next ad. The static Request, Show and
 * Launch methods use the plugin stored by Start, so Start must run before them. Earned coins are
 * added to AppData.LocalWallet and saved.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SponsorPay;

namespace Allemex.Minifootball
{
	public class FyberHandler : MonoBehaviour
	{
		// SponsorPay credentials for Android
		public string AndroidAppId = "YOUR_ANDROID_APP_ID";
		public string AndroidSecurityToken = "YOUR_ANDROID_SECURITY_TOKEN";		
		[HideInInspector]
		public string AndroidUserId;
		
		// SponsorPay credentials for iOS
		public string iOSAppId = "YOUR_IOS_APP_ID";
		public string iOSSecurityToken = "YOUR_IOS_SECURITY_TOKEN";
		[HideInInspector]
		public string iOSUserId;
		
		// SponsorPayPlugin instance
		public static SponsorPayPlugin sponsorPayPlugin = null;

		/// <summary>
		/// These flags start false and are changed only by the response handlers; the Show methods
		/// leave them as they are.
		/// </summary>
		public static bool interstitialIsAvailable = false;
		public static bool rewardVideoOfferIsAvailable = false;
		public static bool offerWallIsAvailable = false;

		void Start()
		{
			sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
			
			sponsorPayPlugin.EnableLogging(true);
			sponsorPayPlugin.OnNativeExceptionReceived += OnNativeExceptionReceivedFromSDK;
			
			sponsorPayPlugin.OnInterstitialRequestResponseReceived += OnSPInterstitialResponseReceived;
			sponsorPayPlugin.OnInterstitialRequestErrorReceived += OnSPInterstitialErrorReceived;
			sponsorPayPlugin.OnInterstitialStatusCloseReceived += OnSPInterstitialStatusCloseReceived;
			sponsorPayPlugin.OnInterstitialStatusErrorReceived += OnSPInterstitialStatusErrorReceived;
			
			sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
			sponsorPayPlugin.OnBrandEngageRequestErrorReceived += OnSPBrandEngageErrorReceived;
			sponsorPayPlugin.OnBrandEngageResultReceived += OnMBEResultReceived;
			
			sponsorPayPlugin.OnOfferWallResultReceived += OnOFWResultReceived;
			
			sponsorPayPlugin.OnSuccessfulCurrencyRequestReceived += OnSuccessfulCurrencyRequestReceived;
			sponsorPayPlugin.OnDeltaOfCoinsRequestFailed += OnSPDeltaOfCoinsRequestFailed;
			
			sponsorPayPlugin.Start(AndroidAppId, AndroidUserId, AndroidSecurityToken);
			RequestInterstitial();
			RequestRewardVideo();
		}
		
		public void OnNativeExceptionReceivedFromSDK(string message)
		{
			Analytics.LogException("Exception: " + message, "FyberHandler");
		}
		
		public void OnSPInterstitialResponseReceived(bool adsAvailable)
		{
			if (adsAvailable)
			{
				interstitialIsAvailable = true;
				Analytics.LogEvent("FyberEvent", "Response", "Ad request successfull");
			}
			else
			{
				interstitialIsAvailable = false;
				Analytics.LogEvent("FyberEvent", "Response", "No ads returned");
			}
		}
		
		public void OnSPInterstitialErrorReceived(string errorMessage)
		{
			Analytics.LogEvent("FyberEvent", "Error", "Interstitial Failed: " + errorMessage);
		}
		
		public void OnSPInterstitialStatusCloseReceived(string closeReason)
		{
			Analytics.LogEvent("FyberEvent", "Response", "Interstitial status closed: " + closeReason);
			// Requesting again after a close keeps a new interstitial on order for the next show.
			RequestInterstitial();
		}
		
		public void OnSPInterstitialStatusErrorReceived(string errorMessage)
		{
			Analytics.LogEvent("FyberEvent", "Error", "Interstitial status error: " + errorMessage);
		}
		
		public void OnSPBrandEngageResponseReceived(bool offersAvailable)
		{
			if (offersAvailable)
			{
				rewardVideoOfferIsAvailable = true;
				Analytics.LogEvent("FyberEvent", "Response", "Brand Engage request successfull");
			}
			else
			{
				rewardVideoOfferIsAvailable = false;
				Analytics.LogEvent("FyberEvent", "Response", "Brand Engage not available");
			}
		}
		
		public void OnSPBrandEngageErrorReceived(string message)
		{
			Analytics.LogEvent("FyberEvent", "Error", "Brand Engage error: " + message);
		}
		
		public static void RequestInterstitial()
		{
			sponsorPayPlugin.RequestInterstitialAds();
			Analytics.LogEvent("FyberEvent", "Request", "Request interstitial ads");
		}
		
		public static void RequestRewardVideo()
		{
			sponsorPayPlugin.RequestBrandEngageOffers(null, true);
			Analytics.LogEvent("FyberEvent", "Request", "Request reward video");
		}
		
		public static void ShowInterstitial()
		{
			sponsorPayPlugin.ShowInterstitialAd();
			// The post-ad check runs right after the show call, without waiting for the close
			// callback.
			AdsData.PerformCheckAfterFirstAds();
			Analytics.LogEvent("FyberEvent", "Show", "Show interstitial");
		}
		
		public static void ShowRewardVideo()
		{
			sponsorPayPlugin.StartBrandEngage();


			AdsData.PerformCheckAfterFirstAds();
			Analytics.LogEvent("FyberEvent", "Show", "Show Reward video");
		}
		
		public void OnMBEResultReceived(string message)
		{
			// Both finished and aborted closes request a new video; any other message is logged as
			// an error and no request is made.
			if (message == "CLOSE_FINISHED")
			{
				Analytics.LogEvent("FyberEvent", "Response", "Reward video status closed: " + message);
				RequestRewardVideo();
			}
			else if (message == "CLOSE_ABORTED")
			{
				Analytics.LogEvent("FyberEvent", "Response", "Reward video status closed: " + message);
				RequestRewardVideo();
			}
			else
			{
				Analytics.LogEvent("FyberEvent", "Response", "Reward video status error: " + message);
			}
		}
		
		public void OnSuccessfulCurrencyRequestReceived(SuccessfulCurrencyResponse response)
		{
			// The delta is cast to int before it is added, and the wallet is saved straight away
			// with SaveInPrefs.
			AppData.LocalWallet.AddCoins((int)response.DeltaOfCoins);
			AppData.LocalWallet.SaveInPrefs();
			Analytics.LogEvent("Economy", "Fyber Reward", "Coins", (int)response.DeltaOfCoins);
		}
		
		public void OnSPDeltaOfCoinsRequestFailed(RequestError error)
		{
			Analytics.LogEvent("FyberEvent", "Error", "Coin request failed with error: " + error.Message);
		}

		public static void LaunchOfferWall()
		{
			// Only runs the post-ad check; no plugin call is made here.
			AdsData.PerformCheckAfterFirstAds();
		}
		
		
		public void OnOFWResultReceived(string message)
		{
			Analytics.LogEvent("FyberEvent", "Response", "Offer wall status : " + message);	
		}

		void Update()
		{
		
		}
	}
}
