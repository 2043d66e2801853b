/*
 * Drives the game through its windows as a player would: each test clicks objects by their path,
 * mostly runs the host's clock for a few seconds between clicks, and then asserts on windows,
 * coins, achievements and saved progress. The Facebook and Google Play players are set up first,
 * through FB.SetTestUser, FB.AddTestFriend and PlayGamesPlatform.SetTestPlayer, so that setup must
 * come before the sign-in that a test triggers. Three tests reach the sign-in through
 * SignInFromTheJournalsInvite, and most end with AssertNoExceptions from the StartedGame base.
 */
using System.Linq;
using Assets.Scripts.Core;
using Facebook.Unity;
using GooglePlayGames;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Achievements (the unlocked popup, the journal's tab, Google Play), the Facebook sign-in and invite windows, sharing a screenshot.
    public class AchievementsAndFacebookTests : StartedGame
    {
        /// <summary>
        /// Root path of the journal window; the invite element and the tab buttons are reached by
        /// appending to it.
        /// </summary>
        private const string Journal = "UIRoot/Windows/GameUI/Childs/Journal";
        // The journal's invite element opens the invite popup; a player who never signed in is asked to, in FacebookSignIn.
        private static void SignInFromTheJournalsInvite()
        {
            EnterFarmPastTheIntro();
            Click("UIRoot/Windows/GameUI/JournalButton");
            // A second of run time follows each click, because the next click targets a button
            // inside the window that the previous click opened.
            UnityHost.RunSeconds(1);
            Click(Journal + "/Tabs/Quests/InviteFriend");
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/InvitePopup/Panel/InviteButton");
            UnityHost.RunSeconds(1);
            // The sign-in window must be visible before its login button is clicked, so a failure
            // here points at the invite path and not at the sign-in.
            Assert.True(UIMainController.Instance.GetWindow("FacebookSignIn").IsWindowVisible());
            // The result of this click depends on the caller's FB test user: "1001" signs in, and
            // null leaves the player signed out, as CancelledSignInChangesNothing checks.
            Click("UIRoot/Windows/FacebookSignIn/Panel/LoginButton");
            UnityHost.RunSeconds(1);
        }

        [Fact]
        public void NewPlayersFacebookStartReachesTheFarmWithTheFacebookAchievement()
        {
            // The test user is set before the start scene loads, so the start screen's Facebook
            // button signs in as that user.
            FB.SetTestUser("1001");
            Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.GameStart);
            UnityHost.Run(2);
            Click("UIRoot/Windows/StartScreen/FacebookButton");
            // RunUntil's result is asserted, so the test fails if the game has not started within
            // the limit of 900.
            Assert.True(UnityHost.RunUntil(() => GameController.HasInstance && GameController.Instance.GameStarted, 900));
            UnityHost.RunSeconds(3);

            // A new player who starts through Facebook has ConnectFacebook complete and then meets
            // the character dialogue.
            Assert.True(Achievements.Instance.GetOrCreateAchievement(AchievementId.ConnectFacebook).Complete);
            Assert.True(UIMainController.Instance.GetWindow("CharacterDialogue").IsWindowVisible());
            AssertNoExceptions();
        }

        [Fact]
        public void FacebookSignInUnlocksTheAchievementWhosePopupIsTappedAwayAndWhoseRewardIsClaimedOnce()
        {
            FB.SetTestUser("1001");
            SignInFromTheJournalsInvite();

            // The 100 coins come from the sign-in: the same path with no test user leaves 0 in
            // CancelledSignInChangesNothing.
            Assert.Equal(100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            var popup = UIMainController.Instance.GetWindow<UIAchievementUnlockedPopup>("AchievementUnlockedPopup");
            Assert.True(popup.IsWindowVisible());
            Assert.Equal("Social farmer", popup.AchievementTitleText.text);
            // Clicking the popup's root object closes it.
            Click("UIRoot/Windows/AchievementUnlockedPopup");
            UnityHost.RunSeconds(1);
            Assert.False(popup.IsWindowVisible());

            Click("UIRoot/Windows/GameUI/JournalButton");
            UnityHost.RunSeconds(1);
            Click(Journal + "/TabButtons/Achievements");
            UnityHost.RunSeconds(3);
            // All 17 achievements are listed. The completed Facebook one is first, at sibling
            // index 0, and the counter reads 1/17.
            var elements = UIMainController.Instance.GetWindow("Journal").GetComponentsInChildren<UIAchievementElement>();
            Assert.Equal(17, elements.Length);
            var facebook = elements.Single(e => e.Id == AchievementId.ConnectFacebook);
            Assert.Equal(0, facebook.transform.GetSiblingIndex());
            Assert.Equal("Completed: 1/17", UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").GetComponentsInChildren<TMPro.TMP_Text>().First(t => t.name == "Completed").text);
            var claim = Journal + "/Tabs/Achievements/Scroll/List/AchievementElement(Clone)/GetRewardButton";
            Click(claim);
            UnityHost.RunSeconds(3);
            // After the claim, the button is either gone or no longer interactable.
            Assert.False(GameObject.Find(claim) != null && GameObject.Find(claim).GetComponent<UnityEngine.UI.Button>().interactable);
            // Calling the handler directly a second time checks that the reward is not paid twice:
            // the mail list still holds exactly one entry.
            facebook.OnGetRewardButtonClick();
            UnityHost.RunSeconds(3);

            Assert.Equal(new[] { "achvConnectFacebook" }, StorageController.Instance.Progress.Mails);
            AssertNoExceptions();
        }

        [Fact]
        public void CancelledSignInChangesNothing()
        {
            // With no test user the login does not go through, and every check below expects the
            // state of a fresh farm.
            FB.SetTestUser(null);
            SignInFromTheJournalsInvite();

            Assert.False(FacebookActions.IsFacebookLoggedIn());
            Assert.False(UIMainController.Instance.GetWindow("BackForFb").IsWindowVisible());
            Assert.False(UIMainController.Instance.HasWindow("AchievementUnlockedPopup"));
            Assert.False(Achievements.Instance.GetOrCreateAchievement(AchievementId.ConnectFacebook).Complete);
            Assert.Equal(0, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.False(StorageController.Instance.Progress.EverLoginToFacebook);
            AssertNoExceptions();
        }

        // The reminder after a won level (GameController.CheckForLevelCompletedReminders): the sign-in window with its reward, and
        // once it is closed, the HUD's Facebook button.
        [Fact]
        public void FacebookReminderOpensAtItsLevelAndLeavesTheHudButtonThatSignsIn()
        {
            FB.SetTestUser("1001");
            EnterFarmPastTheIntro();
            StorageController.Instance.Progress.Match3Level = 2;

            GameController.Instance.CheckForLevelCompletedReminders();
            UnityHost.RunSeconds(1);
            // The reward shown, 100, matches the coins checked after the HUD sign-in below; this
            // farm starts at 0.
            Assert.Equal("100", GameObject.Find("UIRoot/Windows/FacebookSignIn/Panel/Reward/Text").GetComponent<TMPro.TMP_Text>().text);
            Click("UIRoot/Windows/FacebookSignIn/Panel/CloseButton");
            UnityHost.RunSeconds(1);
            Assert.False(UIMainController.Instance.GetWindow("FacebookSignIn").IsWindowVisible());
            Assert.True(GameObject.Find("UIRoot/Windows/GameUI/Top/FbLoginButton").GetComponent<UnityEngine.UI.Button>().enabled);
            Click("UIRoot/Windows/GameUI/Top/FbLoginButton");
            UnityHost.RunSeconds(1);

            Assert.True(FacebookActions.IsFacebookLoggedIn());
            Assert.Equal(100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            AssertNoExceptions();
            // Once signed in, the HUD button is gone or inactive. GameObject.Find returns null for
            // both, and Unity's bool conversion of a null object makes Assert.False pass.
            Assert.False(GameObject.Find("UIRoot/Windows/GameUI/Top/FbLoginButton"));
        }

        // A guest's won level 1 reaches facebook_reminder_min_level: back on the farm, once the HUD's animations end, the reminder
        // opens (UIGameWindow.AnimationsCompleted raises GameController.CheckForLevelCompletedReminders) and signs in with the reward.
        [Fact]
        public void GuestWhoWinsLevelOneMeetsTheFacebookReminderOnTheFarmAndSignsInFromIt()
        {
            FB.SetTestUser("1001");
            // A fixed seed keeps the board the same from run to run, so the taps below make the
            // same moves each time.
            UnityEngine.Random.seed = 3;
            EnterFarmPastTheIntro();
            PlayLevel(1);
            Match3Tests.Tap(3, 3);
            // Two clicks close two FUEPopup windows before the moves at (0,0) and (4,0).
            Click("UIRoot/Windows/FUEPopup");
            UnityHost.RunSeconds(3);
            Click("UIRoot/Windows/FUEPopup");
            UnityHost.RunSeconds(3);
            Match3Tests.Tap(0, 0);
            Match3Tests.Tap(4, 0);
            // Twenty seconds pass before the level-complete window's continue button is clicked.
            UnityHost.RunSeconds(20);
            Click("UIRoot/Windows/LevelComplete/ContinueButton");
            UnityHost.RunSeconds(10);

            Assert.True(UIMainController.Instance.GetWindow("FacebookSignIn").IsWindowVisible());
            Assert.Equal("Play with your Facebook friends", GameObject.Find("UIRoot/Windows/FacebookSignIn/Panel/Title").GetComponent<TMPro.TMP_Text>().text);
            // Coins are read after the level's own rewards were added, so the sign-in must add
            // exactly 100 on top.
            var coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Click("UIRoot/Windows/FacebookSignIn/Panel/LoginButton");
            UnityHost.RunSeconds(1);

            Assert.True(FacebookActions.IsFacebookLoggedIn());
            Assert.Equal(coins + 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            AssertNoExceptions();
        }

        // The journal's invite goes on after the sign-in it asked for, and again for the signed-in player: each request reaches the
        // two friends that the player picks in Facebook's selector and counts for the InviteFriend achievement.
        [Fact]
        public void JournalsInviteReachesTheFriendsAndRaisesTheInviteAchievement()
        {
            FB.SetTestUser("1001");
            FB.AddTestFriend("2002", "Ann", "");
            FB.AddTestFriend("3003", "Bob", "");
            SignInFromTheJournalsInvite();
            // The first invite, sent right after the sign-in, gives progress 1, and the second
            // gives 2. Progress therefore counts requests, not the two friends that each request
            // reaches.
            Assert.Equal(1, Achievements.Instance.GetOrCreateAchievement(AchievementId.InviteFriend).Progress);
            Assert.Equal("Tap to continue", GameObject.Find("UIRoot/Windows/AchievementUnlockedPopup/TapToContinue").GetComponent<TMPro.TMP_Text>().text);
            Click("UIRoot/Windows/AchievementUnlockedPopup");
            UnityHost.RunSeconds(1);

            // The unlocked popup is tapped away before the invite element is clicked again.
            Click(Journal + "/Tabs/Quests/InviteFriend");
            UnityHost.RunSeconds(1);
            Assert.Equal("Invite your friends to play!", GameObject.Find("UIRoot/Windows/InvitePopup/Panel/Title").GetComponent<TMPro.TMP_Text>().text);
            Click("UIRoot/Windows/InvitePopup/Panel/InviteButton");
            UnityHost.RunSeconds(1);

            Assert.Equal(2, Achievements.Instance.GetOrCreateAchievement(AchievementId.InviteFriend).Progress);
            AssertNoExceptions();
        }

        [Fact]
        public void GooglePlayButtonSignsInThePlayerOfTheStart()
        {
            PlayGamesPlatform.SetTestPlayer("g-1001");
            EnterFarmPastTheIntro();

            // Connected is checked straight after the click, with no run time between them.
            Click("UIRoot/Windows/GameUI/Top/GpButton");

            Assert.True(GplayServices.Connected);
            AssertNoExceptions();
        }
    }
}
