// Stand-in for Unity's Social and UnityEngine.SocialPlatforms(.GameCenter) (UnityEngine.GameCenterModule): no game service here, so sign-in and reports fail.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    internal class LocalUserStandIn : ILocalUser
    {
        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Social: no game service on this platform, sign-in fails");
            if (callback != null) callback(false);
        }

        public bool authenticated => false;
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        public static void ShowDefaultAchievementCompletionBanner(bool value) { }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly SocialPlatforms.ILocalUser user = new SocialPlatforms.LocalUserStandIn();

        public static SocialPlatforms.ILocalUser localUser => user;

        /// <summary>
        /// Does nothing in this stub, while Unity shows the active social platform's achievements
        /// view.
        /// </summary>
        public static void ShowAchievementsUI() { }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }
}
