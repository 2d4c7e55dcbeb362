// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (Unity's engine and the platforms' sign-in services
// are absent): the local user signs in at once, and the active platform keeps each achievement's progress in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Every call goes to Active, which becomes a LocalPlatform on first use unless one was set.
    /// </summary>
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get { return active ?? (active = new LocalPlatform()); }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        string userName { get; }
        string id { get; }
        bool underage { get; }
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadAchievements(Action<IAchievement[]> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }

    /// <summary>A platform that keeps the local user's achievements in memory.</summary>
    public class LocalPlatform : ISocialPlatform, ILocalUser
    {
        class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
        }

        readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public ILocalUser localUser { get { return this; } }
        public string userName { get { return Environment.UserName; } }
        public string id { get { return "0"; } }
        public bool underage { get { return false; } }

        public void Authenticate(Action<bool> callback) { callback(true); }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(progress.Select(p => (IAchievement)new Achievement { id = p.Key, percentCompleted = p.Value }).ToArray());
        }

        public virtual void ReportProgress(string achievementID, double percent, Action<bool> callback)
        {
            progress[achievementID] = Math.Max(progress.TryGetValue(achievementID, out var p) ? p : 0.0, percent);
            Debug.Log("[" + GetType().Name + "] " + achievementID + " at " + progress[achievementID] + "%");
            callback(true);
        }

        /// <summary>
        /// This only logs, while Unity opens the platform's achievements screen.
        /// </summary>
        public void ShowAchievementsUI() { Debug.Log("[" + GetType().Name + "] achievements shown"); }
    }
}
