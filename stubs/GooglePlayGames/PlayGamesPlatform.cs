// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): sign-in to the player the start or a test sets, answered through the callback.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform _instance;
        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();

        internal static string TestPlayerId;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return _instance ?? (_instance = new PlayGamesPlatform()); }
        }

        public PlayGamesLocalUser localUser
        {
            get { return _localUser; }
        }

        ILocalUser ISocialPlatform.localUser
        {
            get { return _localUser; }
        }

        // For the start or a test: the Google Play player a sign-in reaches (null: every sign-in fails); signs out.
        public static void SetTestPlayer(string playerId)
        {
            TestPlayerId = playerId;
            Instance.SignOut();
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void SignOut()
        {
            _localUser.SignedInId = null;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            // Nothing is sent: a signed-in player's score is accepted.
            if (DebugLogEnabled)
            {
                Debug.Log("[Play Games] ReportScore " + score + " to " + board);
            }
            callback(_localUser.authenticated);
        }

        public void ShowAchievementsUI()
        {
            if (DebugLogEnabled)
            {
                Debug.Log("[Play Games] ShowAchievementsUI");
            }
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        internal string SignedInId;

        public bool authenticated
        {
            get { return SignedInId != null; }
        }

        public string id
        {
            get { return SignedInId ?? ""; }
        }

        public void Authenticate(Action<bool> callback)
        {
            SignedInId = PlayGamesPlatform.TestPlayerId;
            callback(authenticated);
        }
    }
}
