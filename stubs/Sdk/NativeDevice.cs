// Stands in for the device's native share and purchase layer (the Android plugin behind the game's
// NativePlugin). It records each request; nothing was ever paid, so a restore finds no purchase.
using System.Collections.Generic;
using UnityEngine;

public static class NativeDevice
{
    // What the game asked of the device, in order
    public static readonly List<string> Requests = new List<string>();

    // Products the store answers as paid: none, unless a test adds one
    public static readonly List<string> Purchased = new List<string>();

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
        Record("restore purchases: " + Purchased.Count + " found");
        return Purchased.ToArray();
    }

    static void Record(string request)
    {
        Requests.Add(request);
        Debug.Log("Device: " + request);
    }
}
