// Stand-in for the ad network: an ad of any placement plays at once and reports that it was
// watched to the end; with the GAME_ADS setting at 0 no ad is available (Show returns false and
// reports nothing).
using System;
using UnityEngine;

namespace Services
{
    public static class AdNetwork
    {
        public static bool Show(string placement, Action<bool> onClosed)
        {
            if (Engine.Setting("GAME_ADS", "1") == "0")
            {
                Debug.Log("[Ads] no ad available for " + placement);
                return false;
            }
            Debug.Log("[Ads] " + placement + " ad watched");
            if (onClosed != null)
            {
                onClosed(true);
            }
            return true;
        }
    }
}
