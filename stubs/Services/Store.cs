// Stand-in for the app store's billing: it answers unpaid. Every purchase fails as cancelled,
// unless a test has called ApproveNextPurchase, which lets exactly the next purchase through;
// nothing else (no key, no setting) does. A bought item stays owned until it is consumed, across
// runs as the store's account does (a file in the save folder), and a restore returns what is
// owned.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Services
{
    public static class Store
    {
        static int approved;

        static Store()
        {
            Engine.Cleared += () => approved = 0;
        }

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "store.json"); }
        }

        static List<string> owned
        {
            get
            {
                return File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(FilePath)) : new List<string>();
            }
            set
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(value));
            }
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
            owned = new List<string>(owned) { productId };
            return "T" + System.Guid.NewGuid().ToString("N");
        }

        public static bool Consume(string productId)
        {
            List<string> items = owned;
            bool removed = items.Remove(productId);
            owned = items;
            return removed;
        }

        public static List<string> Owned()
        {
            return owned;
        }
    }
}
