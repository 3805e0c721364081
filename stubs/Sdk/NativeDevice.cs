// Stands in for the device's native share and purchase layer (the Android plugin behind the game's
// NativePlugin). It logs each request; nothing was ever paid, so a restore finds no purchase.
using UnityEngine;

public static class NativeDevice
{
    public static void Init()
    {
        Record("init");
    }

    public static void Share(string text, string url, string chooserTitle)
    {
        Record("share \"" + text + "\" " + url + " via \"" + chooserTitle + "\"");
    }

    public static string[] RestorePurchases()
    {
        Record("restore purchases: 0 found");
        return new string[0];
    }

    static void Record(string request) => Debug.Log("Device: " + request);
}
