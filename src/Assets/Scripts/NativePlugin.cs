using UnityEngine;

namespace Allemex.Minifootball
{
    /// <summary>
    /// The game's bridge to the device: share sheet and in-app purchases.
    /// </summary>
    public static class NativePlugin
    {
        /// <summary>
        /// Only forwards to NativeDevice.Init.
        /// </summary>
        public static void InitAndroid()
        {
            NativeDevice.Init();
        }

        public static void OpenShare(string text, string url, string chooserTitle)
        {
            NativeDevice.Share(text, url, chooserTitle);
        }

        // A purchase the store restores counts as a purchase made (fewer ads)
        public static void InappRestore()
        {
            // Restores can only set the flag. An empty restore leaves any earlier flag in place.
            if (NativeDevice.RestorePurchases().Length > 0)
            {
                PlayerPrefs.SetInt(AdsData.PURCHASE_MADE_KEY, 1);
            }
        }
    }
}
