/*
 * Forwards analytics calls to two services at once: the GoogleAnalyticsV3 component on the same
 * GameObject and Leanplum. One instance is kept across scene loads; the public static methods
 * check that it exists and then call protected instance methods, which tag each hit with the id
 * from Utils.GetUserId. Calls made before Start has set the instance are dropped without error.
 * Helper overloads build standard events for game modes, errors, clicks and launches, and the
 * launch helper also counts launches in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using Parse;
using UnityEngine;
using UnityEngine.Networking;
using LeanplumSDK;
using Allemex.Minifootball.ParseServices;

namespace Allemex.Minifootball {
    /*
     * This class uses the GoogleAnalyticsUnity plugin. Do no remove the files within the GoogleAnalyticsV3_Unity folder
     * More information about this plugin can be found here: https://github.com/playgameservices/google-analytics-plugin-for-unity
     */
    public class Analytics : MonoBehaviour {

        /// <summary>
        /// Set by the first Start to run and null until then.
        /// </summary>
        protected static Analytics Instance;
        // GoogleAnalytics 
        private GoogleAnalyticsV3 _gAnalytics;

        /// <summary>
        /// A later copy of this object destroys itself when its own Start runs, so only the first
        /// survives scene changes.
        /// </summary>
        private void Start() {
            // Singleton
            if (ReferenceEquals(Instance, null)) {
                print("DontDestroyOnLoad: " + gameObject.name);
                DontDestroyOnLoad(gameObject);
                Instance = this;
                // The GoogleAnalyticsV3 component must sit on this GameObject, because every
                // logging method dereferences _gAnalytics.
                _gAnalytics = GetComponent<GoogleAnalyticsV3>();
            }
            else if (!ReferenceEquals(Instance, this)) {
                print("Destroy: " + gameObject.name);
                Destroy(gameObject);
            }
        }

        public static void LogEvent(string eventCategory, string eventAction, string eventLabel, int quantity) {
            // Unity's bool conversion is false for null or a destroyed instance, so nothing is
            // sent in either case.
            if (Instance) {
                Instance._LogEvent(eventCategory, eventAction, eventLabel, quantity);
            }
        }

        public static void LogEvent(string eventCategory, string eventAction, string eventLabel) {
            LogEvent(eventCategory, eventAction, eventLabel, 1);
        }

        protected void _LogEvent(string eventCategory, string eventAction, string eventLabel, int quantity) {
            // The user id is set before each hit, so a changed id from Utils.GetUserId applies to
            // the very next event.
            _gAnalytics.SetOnTracker(Fields.USER_ID, Utils.GetUserId());
            _gAnalytics.LogEvent(eventCategory, eventAction, eventLabel, quantity);

            //Leanplum
            var dictionary = new Dictionary<string, object> { { "Action", eventAction }, { "Label", eventLabel } };
            // Leanplum receives the category as event name with action and label as parameters;
            // quantity goes only to Google Analytics.
            Leanplum.Track(eventCategory, dictionary);
        }

        protected void _LogEvent(string eventCategory, string eventAction, string eventLabel) {
            _LogEvent(eventCategory, eventAction, eventLabel, 1);
        }

        /// <summary>
        /// Each scene load yields two records: an event in category Scene with the scene name as
        /// action and label Load, plus a screen view.
        /// </summary>
        public static void LogScene(Scene scene) {
            if (Instance) {
                Instance._LogEvent("Scene", scene.ToString(), "Load");
                Instance._LogScene(scene.ToString());
            }
        }

        public static void LogScene(string scene) {
            if (Instance) {
                Instance._LogEvent("Scene", scene, "Load");
                Instance._LogScene(scene);
            }
        }

        protected void _LogScene(string title) {
            _gAnalytics.SetOnTracker(Fields.USER_ID, Utils.GetUserId());
            _gAnalytics.LogScreen(title);

            //Leanplum
            Leanplum.Track(title);
        }

        public static void LogItem(string transId, string name, string SKU, string category, double price, long quantity, string currencyCode) {
            if (Instance) {
                Instance._LogItem(transId, name, SKU, category, price, quantity, currencyCode);
            }
        }

        protected void _LogItem(string transId, string name, string SKU, string category, double price, long quantity, string currencyCode) {
            _gAnalytics.SetOnTracker(Fields.USER_ID, Utils.GetUserId());
            // Leanplum gets one event named transaction id plus item name, valued at the price;
            // SKU, category, quantity and currency reach only Google Analytics.
            _gAnalytics.LogItem(new ItemHitBuilder()
                .SetTransactionID(transId)
                .SetName(name)
                .SetSKU(SKU)
                .SetCategory(category)
                .SetPrice(price)
                .SetQuantity(quantity)
                .SetCurrencyCode(currencyCode));

            //Leanplum
            Leanplum.Track(transId + " - " + name, price);
        }

        public static void LogTransaction(string transId, string affiliation, double revenue, double tax, double shipping, string currencyCode) {
            if (Instance) {
                Instance._LogTransactions(transId, affiliation, revenue, tax, shipping, currencyCode);
            }
        }

        protected void _LogTransactions(string transId, string affiliation, double revenue, double tax, double shipping, string currencyCode) {
            _gAnalytics.SetOnTracker(Fields.USER_ID, Utils.GetUserId());
            // Leanplum gets transaction id plus affiliation valued at revenue; tax, shipping and
            // currency reach only Google Analytics.
            _gAnalytics.LogTransaction(new TransactionHitBuilder()
                .SetTransactionID(transId)
                .SetAffiliation(affiliation)
                .SetRevenue(revenue)
                .SetTax(tax)
                .SetShipping(shipping)
                .SetCurrencyCode(currencyCode));

            //Leanplum
            Leanplum.Track(transId + " - " + affiliation, revenue);
        }

        public static void LogEventWithCustomDimension(string category, string action, string label, long value, int dimensionIndex, string dimensionValue) {
            if (Instance) {
                Instance._LogEventWithCustomDimension(category, action, label, value, dimensionIndex, dimensionValue);
            }
        }

        protected void _LogEventWithCustomDimension(string category, string action, string label, long value, int dimensionIndex, string dimensionValue) {
            // https://support.google.com/analytics/answer/2709829?hl=en&ref_topic=2709832
            _gAnalytics.SetOnTracker(Fields.USER_ID, Utils.GetUserId());
            // The value and custom dimension go only to Google Analytics; Leanplum receives the
            // same category, action and label shape as LogEvent.
            _gAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory(category)
                .SetEventAction(action)
                .SetEventLabel(label)
                .SetEventValue(value)
                .SetCustomDimension(dimensionIndex, dimensionValue)
            );

            //Leanplum
            var dictionary = new Dictionary<string, object> { { "Action", action }, { "Label", label } };
            Leanplum.Track(category, dictionary);
        }

        public static void LogGameMode(GameMode mode) {
            LogEvent("Match", "Game Mode - " + mode, string.Empty);
        }

        public static void LogException(ParseException.ErrorCode exception, string location) {
            LogEvent("Error", location, "ParseException - " + exception + " For: " + Utils.GetUserId());
        }

        public static void LogException(Exception exception, string location) {
            // Non-Parse exceptions, and any exception whose message equals a LocalException name,
            // are logged with their full text; other ParseExceptions are logged by error code, so
            // a ParseException with message Timeout takes the first path.
            if (exception.Message.Equals(LocalException.Unknown.ToString()) ||
                exception.Message.Equals(LocalException.Timeout.ToString()) ||
                exception.Message.Equals(LocalException.None.ToString()) ||
                !(exception is ParseException)) {

                LogEvent("Error", location, exception + " For: " + Utils.GetUserId());
            }
            else {
                ParseException e = (ParseException)exception;
                LogException(e.Code, location);
            }
        }

        public static void LogException(string exception, string location) {
            LogEvent("Error", location, exception);
        }

        public static void LogEventClick(string button) {
            if (Instance) {
                Instance._LogEventClick(button);
            }
        }

        protected void _LogEventClick(string button) {
            // Goes through the static LogEvent, so the instance check is repeated.
            LogEvent("Click", button, string.Empty);
        }

        public static void LogEventLaunch() {
            if (Instance) {
                Instance._LogEventLaunch();
            }
        }

        /// <summary>
        /// First launch logs label First and stores 2; later launches read n, log n and store n+1,
        /// so the third launch logs 3.
        /// </summary>
        protected void _LogEventLaunch() {
            string key = "Launch";
            string launch = "First";

            if (PlayerPrefs.HasKey(key)) {
                int prefsInt = PlayerPrefs.GetInt(key);
                launch = prefsInt + string.Empty;
                PlayerPrefs.SetInt(key, prefsInt + 1);
            }
            else {
                PlayerPrefs.SetInt(key, 2);
            }

            // Written immediately so the count persists even if the app stops before PlayerPrefs
            // would otherwise be saved.
            PlayerPrefs.Save();

            LogEvent("Launch", launch, string.Empty);
        }
    }
}
