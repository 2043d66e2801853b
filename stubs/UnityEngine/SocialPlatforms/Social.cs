// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a plain local platform whose user authenticates through its callback.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportScore(long score, string board, Action<bool> callback);

        void ShowAchievementsUI();
    }

    internal sealed class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public string id
        {
            get { return authenticated ? SystemInfo.deviceUniqueIdentifier : "0"; }
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    internal sealed class LocalPlatform : ISocialPlatform
    {
        private readonly LocalUser _user = new LocalUser();
        internal readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        public ILocalUser localUser
        {
            get { return _user; }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            var ok = _user.authenticated;
            if (ok)
            {
                long best;
                Scores[board] = Scores.TryGetValue(board, out best) ? Math.Max(best, score) : score;
            }
            if (callback != null)
            {
                callback(ok);
            }
        }

        /// <summary>
        /// The body is empty, so nothing is shown in this stub, unlike Unity's
        /// Social.ShowAchievementsUI, which opens the active platform's achievements view.
        /// </summary>
        public void ShowAchievementsUI()
        {
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform _active;

        public static ISocialPlatform Active
        {
            get { return _active ?? (_active = new LocalPlatform()); }
            set { _active = value; }
        }
    }
}
