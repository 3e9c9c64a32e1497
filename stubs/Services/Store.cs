// Stand-in for the app store's billing: it answers unpaid. Every purchase fails as cancelled,
// unless a test has called ApproveNextPurchase, which lets exactly the next purchase through;
// nothing else (no key, no setting) does. A bought item stays owned until it is consumed, and a
// restore returns what is owned. Nothing is kept between runs.
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
    public static class Store
    {
        static int approved;
        static readonly List<string> owned = new List<string>();

        static Store()
        {
            Engine.Cleared += () =>
            {
                approved = 0;
                owned.Clear();
            };
        }

        /// <summary>For tests only: the next purchase is paid.</summary>
        public static void ApproveNextPurchase()
        {
            approved++;
        }

        /// <summary>The transaction id of a paid purchase, or null when the player cancelled.</summary>
        public static string Purchase(string productId, string userId)
        {
            bool paid = approved > 0;
            Debug.Log("[Store] " + productId + " for '" + userId + "': " + (paid ? "paid" : "cancelled"));
            if (!paid)
            {
                return null;
            }
            approved--;
            owned.Add(productId);
            return "T" + System.Guid.NewGuid().ToString("N");
        }

        public static bool Consume(string productId)
        {
            return owned.Remove(productId);
        }

        public static List<string> Owned()
        {
            return new List<string>(owned);
        }
    }
}
