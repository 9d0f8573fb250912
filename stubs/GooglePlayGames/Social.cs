// Stand-in for Unity's Social API (UnityEngine.Social): forwards to the active platform, by default one with no account.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }

    // A platform without an account: nobody signs in, scores are not reported, the UIs show nothing.
    public class Local : ISocialPlatform, ILocalUser
    {
        protected virtual string PlatformName => "Local";
        public ILocalUser localUser => this;
        public bool authenticated { get; private set; }

        /// <summary>
        /// In this stub, sign-in always fails and the callback gets false, and ReportScore always
        /// calls back false. Unity's own Local platform signs its local user in, calls back true,
        /// and then records reported scores.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            Debug.Log($"{PlatformName}: sign-in refused, no account");
            authenticated = false;
            callback?.Invoke(false);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log($"{PlatformName}: score {score} for '{board}' not reported{(authenticated ? "" : ", not signed in")}");
            callback?.Invoke(false);
        }

        public void ShowLeaderboardUI() => Debug.Log($"{PlatformName}: leaderboard UI (nothing shown)");
        public void ShowAchievementsUI() => Debug.Log($"{PlatformName}: achievements UI (nothing shown)");
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform _active;

        public static ISocialPlatform Active
        {
            get => _active ??= new Local();
            set => _active = value;
        }

        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}
