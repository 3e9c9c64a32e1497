// TEMPORARY signature skeleton (issue 5); replaced by the real stand-in, then deleted.
using System;
using UnityEngine.SocialPlatforms;
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile { string id { get; } string userName { get; } }
    public interface ILocalUser : IUserProfile { void Authenticate(Action<bool> callback); bool authenticated { get; } }
    public interface IAchievement { string id { get; set; } double percentCompleted { get; set; } void ReportProgress(Action<bool> callback); }
    public interface ISocialPlatform { ILocalUser localUser { get; } void LoadAchievements(Action<IAchievement[]> callback); }
}
namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get { return null; } }
        public static ISocialPlatform Active { get { return null; } }
        public static void ShowLeaderboardUI() {}
        public static void ShowAchievementsUI() {}
        public static void ReportScore(long score, string board, Action<bool> callback) {}
        public static void ReportProgress(string id, double progress, Action<bool> callback) {}
    }
}
namespace Services
{
    public static class NativeDialog { public static string Pending; public static void Answer(bool ok) {} }
}
