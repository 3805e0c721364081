/*
 * Declares callback delegate signatures for offer-wall, brand engage, interstitial, currency and
 * error events, plus enums for a log level and for user profile fields.
 */
using Boomlagoon.JSON;
using UnityEngine;
using UnityEngine.UI;
namespace SponsorPay
{
	public delegate void BrandEngageRequestErrorReceivedHandler(string message);
	public delegate void BrandEngageRequestResponseReceivedHandler(bool offersAvailable);
	public delegate void BrandEngageResultHandler(string message);
	/// <summary>
	/// The coin change arrives as a double and comes paired with a transaction id string.
	/// </summary>
	public delegate void DeltaOfCoinsResponseReceivedHandler(double deltaOfCoins, string transactionId);
	public delegate void ErrorHandler(RequestError error);
	public delegate void InterstitialRequestErrorReceivedHandler(string message);
	public delegate void InterstitialRequestResponseReceivedHandler(bool offersAvailable);
	public delegate void InterstitialStatusCloseHandler(string closeReason);
	public delegate void InterstitialStatusErrorHandler(string message);
	public delegate void NativeExceptionHandler(string message);
	public delegate void OfferWallResultHandler(string message);
	/// <summary>
	/// Values rise from Verbose = 0 to Off = 6 in declaration order.
	/// </summary>
	public enum SPLogLevel
	{
		Verbose,
		Debug,
		Info,
		Warn,
		Error,
		Fatal,
		Off
	}
	public enum SPUserConnection
	{
		/// <summary>
		/// The member names are lowercase with underscores, so ToString yields text such as
		/// three_g.
		/// </summary>
		wifi,
		three_g
	}
	public enum SPUserEducation
	{
		other,
		none,
		high_school,
		in_college,
		some_college,
		associates,
		bachelors,
		masters,
		doctorate
	}
	public enum SPUserEthnicity
	{
		asian,
		black,
		hispanic,
		indian,
		middle_eastern,
		native_american,
		pacific_islander,
		white,
		other
	}
	public enum SPUserGender
	{
		male,
		female,
		other
	}
	public enum SPUserMaritalStatus
	{
		single,
		relationship,
		married,
		divorced,
		engaged
	}
	public enum SPUserSexualOrientation
	{
		straight,
		bisexual,
		gay,
		unknown
	}
	public delegate void SuccessfulCurrencyResponseReceivedHandler(SuccessfulCurrencyResponse response);
}
