/*
 * Stand-in for the Chartboost ad SDK (ChartboostSDK.Chartboost, CBLocation): it records and prints
 * the interstitials cached and shown. No ad is fetched or shown.
 */
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        readonly string location;
        CBLocation(string location) { this.location = location; }
        public static readonly CBLocation Default = new CBLocation("Default");
        public override string ToString() => location;
    }

    public static class Chartboost
    {
        public static readonly List<string> cached = new List<string>(), shown = new List<string>();
        public static void cacheInterstitial(CBLocation location)
        {
            cached.Add(location.ToString());
            UnityEngine.Debug.Log("Chartboost: interstitial cached at " + location);
        }
        public static void showInterstitial(CBLocation location)
        {
            shown.Add(location.ToString());
            UnityEngine.Debug.Log("Chartboost: interstitial shown at " + location);
        }
    }
}
