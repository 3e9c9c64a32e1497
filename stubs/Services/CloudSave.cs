// Stand-in for the platform's cloud save: each user's slots are files in a folder on this machine
// (the GAME_CLOUD_DIR setting, default a "cloud" folder in the save folder), one folder a user.
// A slot this device has read or written is watched: when something else (another device) changes
// the file, Changed reports the old and new contents within a second of game time. With no
// internet (GAME_ONLINE=0) the cloud cannot be reached: a save or a load fails and no change is
// seen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Services
{
    public static class CloudSave
    {
        const int CheckFrames = 60;
        static readonly Dictionary<(string user, string key), string> seen = new Dictionary<(string, string), string>();
        static int frames;

        /// <summary>A watched slot changed elsewhere: user, key, old contents, new contents (null when gone).</summary>
        public static event Action<string, string, string, string> Changed;

        static CloudSave()
        {
            Engine.LateTick += Check;
            Engine.Cleared += () =>
            {
                seen.Clear();
                Changed = null;
            };
        }

        static string Folder(string user)
        {
            return Path.Combine(Engine.Setting("GAME_CLOUD_DIR", Path.Combine(Application.persistentDataPath, "cloud")), user);
        }

        static bool Reachable
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }

        static string Read(string user, string key)
        {
            string file = Path.Combine(Folder(user), key);
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        /// <summary>False when the cloud cannot be reached.</summary>
        public static bool Save(string user, string key, string data)
        {
            if (!Reachable)
            {
                return false;
            }
            Directory.CreateDirectory(Folder(user));
            File.WriteAllText(Path.Combine(Folder(user), key), data);
            seen[(user, key)] = data;
            return true;
        }

        /// <summary>
        /// False when the cloud cannot be reached; else data is the slot's contents, or null when
        /// the slot was never written.
        /// </summary>
        public static bool Load(string user, string key, out string data)
        {
            data = null;
            if (!Reachable)
            {
                return false;
            }
            data = seen[(user, key)] = Read(user, key);
            return true;
        }

        public static void DeleteAll(string user)
        {
            if (Directory.Exists(Folder(user)))
            {
                Directory.Delete(Folder(user), true);
            }
            foreach (var slot in seen.Keys.Where(s => s.user == user).ToList())
            {
                seen[slot] = null;
            }
        }

        static void Check()
        {
            if (++frames % CheckFrames != 0 || !Reachable)
            {
                return;
            }
            foreach (var slot in seen.ToList())
            {
                string now = Read(slot.Key.user, slot.Key.key);
                if (now != slot.Value)
                {
                    seen[slot.Key] = now;
                    Debug.Log("[Cloud] slot " + slot.Key.key + " of " + slot.Key.user + " changed elsewhere");
                    try
                    {
                        if (Changed != null)
                        {
                            Changed(slot.Key.user, slot.Key.key, slot.Value, now);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
