// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) and the
// platform sign-in behind it: one local user whose id is the GAME_USER_ID setting (default
// "local-player") signs in on the frame after Authenticate is asked, as a real sign-in answers
// later; GAME_SIGN_IN=0 refuses it, and with no internet (GAME_ONLINE=0) it fails. Leaderboard
// scores (the best is kept) and achievement progress are kept per user in a file in the save
// folder; the leaderboard and achievement screens are written to the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's IUserProfile also has isFriend, state and image; this stub has only id and userName.
    /// </summary>
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    /// <summary>
    /// Unity's ILocalUser also has friends, underage and an Authenticate overload whose callback
    /// also gets an error string; this stub has only the one-argument Authenticate and
    /// authenticated.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    /// <summary>
    /// Unity's IAchievement also has completed, hidden and lastReportedDate, which this stub lacks.
    /// </summary>
    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        void ReportProgress(Action<bool> callback);
    }

    /// <summary>
    /// Unity's ISocialPlatform also reports and loads scores, loads achievement descriptions and
    /// shows the platform screens. This interface holds only localUser and LoadAchievements, and
    /// the other calls exist only as static members of Social.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadAchievements(Action<IAchievement[]> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly LocalPlatform platform = new LocalPlatform();

        public static ILocalUser localUser
        {
            get { return platform; }
        }

        public static ISocialPlatform Active
        {
            get { return platform; }
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("[Social] leaderboards: " + platform.List(true));
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("[Social] achievements: " + platform.List(false));
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            platform.Keep(LocalPlatform.ScorePrefix + board, score, callback);
        }

        public static void ReportProgress(string id, double progress, Action<bool> callback)
        {
            platform.Keep(id, progress, callback);
        }
    }

    /// <summary>The platform and its one local user.</summary>
    sealed class LocalPlatform : ISocialPlatform, ILocalUser
    {
        internal const string ScorePrefix = "score:";
        string userId;
        Dictionary<string, double> records = new Dictionary<string, double>();
        Action pending;

        public LocalPlatform()
        {
            Engine.LateTick += () =>
            {
                Action answer = pending;
                pending = null;
                try
                {
                    if (answer != null)
                    {
                        answer();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            };
            Engine.Cleared += () =>
            {
                userId = null;
                pending = null;
            };
        }

        public ILocalUser localUser
        {
            get { return this; }
        }

        public string id
        {
            get { return userId ?? string.Empty; }
        }

        public string userName
        {
            get { return id; }
        }

        public bool authenticated
        {
            get { return userId != null; }
        }

        string RecordFile
        {
            get { return Path.Combine(Application.persistentDataPath, "social_" + userId + ".json"); }
        }

        public void Authenticate(Action<bool> callback)
        {
            pending += () =>
            {
                bool signedIn = Engine.Setting("GAME_SIGN_IN", "1") != "0"
                    && Application.internetReachability != NetworkReachability.NotReachable;
                if (signedIn)
                {
                    userId = Engine.Setting("GAME_USER_ID", "local-player");
                    records = File.Exists(RecordFile)
                        ? JsonConvert.DeserializeObject<Dictionary<string, double>>(File.ReadAllText(RecordFile))
                        : new Dictionary<string, double>();
                }
                Debug.Log("[Social] sign-in " + (signedIn ? userId : "refused"));
                callback(signedIn);
            };
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(records.Where(r => !r.Key.StartsWith(ScorePrefix))
                .Select(r => (IAchievement)new Achievement { id = r.Key, percentCompleted = r.Value }).ToArray());
        }

        /// <summary>Keeps the higher of the stored and the reported value; only a signed-in user may report.</summary>
        internal void Keep(string key, double value, Action<bool> callback)
        {
            if (authenticated)
            {
                double old;
                records[key] = records.TryGetValue(key, out old) ? Math.Max(old, value) : value;
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(RecordFile, JsonConvert.SerializeObject(records));
            }
            if (callback != null)
            {
                callback(authenticated);
            }
        }

        internal string List(bool scores)
        {
            return string.Join(", ", records.Where(r => r.Key.StartsWith(ScorePrefix) == scores).Select(r => r.Key + " = " + r.Value));
        }
    }

    sealed class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }

        public void ReportProgress(Action<bool> callback)
        {
            Social.ReportProgress(id, percentCompleted, callback);
        }
    }
}
