using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Lives (the HUD's hearts, GetMoreLives, LivesPopup), friends' lives through the game server stand-in, reward mail and rewarded ads.
    public class LivesAndMailTests : StartedGame
    {
        /// <summary>
        /// The HUD's hearts button; it opens LivesPopup or GetMoreLives depending on whether any
        /// heart has been lost.
        /// </summary>
        private const string Hearts = "UIRoot/Windows/GameUI/Top/Hearts";

        private static T Window<T>(string name) where T : UIBaseWindow
        {
            return UIMainController.Instance.GetWindow<T>(name);
        }

        private static int Coins
        {
            get { return GameController.Instance.GetCurrency(SoftCurrencyType.Coins); }
        }

        // A Facebook user with one friend who plays, signed in from the farm.
        private static void EnterFarmSignedInToFacebook(string user, string friend, string friendName)
        {
            FB.SetTestUser(user);
            FB.AddTestFriend(friend, friendName, null);
            EnterFarmPastTheIntro();
            // The Facebook test user and friend must be set before signing in, which happens only
            // once the farm is entered.
            FacebookActions.LoginToFbWithInternetChecking();
            UnityHost.RunSeconds(2);
        }

        // The friend's device: a new player on the same game server, friend 2002 signed in with 1001 ("Bob") as a friend.
        private static void StartOnTheFriendsDevice()
        {
            // Quitting first saves the first player's progress.
            Application.Quit();
            UnityHost.Run(10);
            UnityHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "rancho-tests", Guid.NewGuid().ToString("N"));
            UnityHost.Reset();
            EnterFarmSignedInToFacebook("2002", "1001", "Bob");
            UnityHost.RunSeconds(25);
        }

        // With full hearts the hearts button opens LivesPopup; with one lost, GetMoreLives, whose buy button opens the bank
        // with too few coins (GetMoreLives comes back when it closes), else refills the hearts for oneHeartPrice coins.
        [Fact]
        public void HeartsButtonOpensLivesPopupWhenFullAndGetMoreLivesBuysTheHeartsForCoinsOrOpensTheBank()
        {
            EnterFarmPastTheIntro();
            Click(Hearts);
            UnityHost.Run(5);
            Assert.True(Window<UILivesPopup>("LivesPopup").IsWindowVisible());
            Assert.Equal("Your lives are full!", Window<UILivesPopup>("LivesPopup").GetComponentInChildren<TMPro.TMP_Text>().text);
            Click("UIRoot/Windows/LivesPopup/Panel/CloseButton");

            GameController.Instance.RemoveOneHeart();
            // Fewer than 900 coins is required, so that the buy button opens the bank instead of
            // buying.
            Assert.True(Coins < 900);
            Click(Hearts);
            UnityHost.Run(5);
            Assert.Equal("900", GameObject.Find("UIRoot/Windows/GetMoreLives/Panel/BuyMoreButton/Price").GetComponent<TMPro.TMP_Text>().text);
            Click("UIRoot/Windows/GetMoreLives/Panel/BuyMoreButton");
            UnityHost.Run(5);
            Assert.True(Window<UIBankPopup>("BankPopup").IsWindowVisible());
            // The bank path buys nothing: the hearts stay at 4, one short of the full 5.
            Assert.Equal(4, GameController.Instance.GetHearts());
            Click("UIRoot/Windows/BankPopup/Panel/CloseButton");
            UnityHost.Run(5);

            // A thousand coins cover the 900 price; GetMoreLives must have come back when the bank
            // closed.
            GameController.Instance.AddRewardCoins(1000, CurrencySource.None);
            var coins = Coins;
            Assert.True(Window<UIMoreLivesPopUp>("GetMoreLives").IsWindowVisible());
            Click("UIRoot/Windows/GetMoreLives/Panel/BuyMoreButton");
            UnityHost.Run(5);

            Assert.Equal(5, GameController.Instance.GetHearts());
            // The refill costs exactly the 900 shown on the button.
            Assert.Equal(coins - 900, Coins);
            Assert.False(Window<UIMoreLivesPopUp>("GetMoreLives").IsWindowVisible());
            AssertNoExceptions();
        }

        // Player 1001 sends a life to friend 2002 from GetMoreLives; 2002, starting later on the same game server, accepts
        // it from the inbox that the HUD's mail button opens, and gets the life.
        [Fact]
        public void LifeSentToAFriendIsAcceptedFromTheFriendsInbox()
        {
            EnterFarmSignedInToFacebook("1001", "2002", "Ann");
            GameController.Instance.RemoveOneHeart();
            Click(Hearts);
            UnityHost.Run(5);
            Click("UIRoot/Windows/GetMoreLives/Panel/SendLivesButton");
            UnityHost.Run(5);
            // Ann, the only friend, is the only entry in the list.
            Assert.Equal("Ann", GameObject.Find("UIRoot/Windows/SendLivesPopup/Panel/Friends").GetComponentInChildren<TMPro.TMP_Text>().text);
            Click("UIRoot/Windows/SendLivesPopup/Panel/SendButton");
            UnityHost.RunSeconds(2);

            StartOnTheFriendsDevice();
            // A heart is removed so that the accepted life visibly brings the hearts back to 5.
            GameController.Instance.RemoveOneHeart();
            Click("UIRoot/Windows/GameUI/Notifications/Mail");
            UnityHost.RunSeconds(2);
            var inbox = Window<UILivesInboxPopup>("LivesInboxPopup");
            Assert.Single(inbox.Requests);
            Assert.Equal("Bob", inbox.Requests[0].Sender.Name);
            Click("UIRoot/Windows/LivesInboxPopup/Panel/Requests/Request(Clone)");
            UnityHost.RunSeconds(2);

            Assert.Equal(5, GameController.Instance.GetHearts());
            Assert.False(inbox.IsWindowVisible());
            AssertNoExceptions();
        }

        // Player 1001 sends friend 2002 a life and asks for one; 2002, with a mail too, sees three items in the inbox, each with
        // its kind, the friend's name or the mail's title, and what it brings.
        [Fact]
        public void InboxShowsAGiftARequestAndAMailEachWithItsKindAndTitle()
        {
            EnterFarmSignedInToFacebook("1001", "2002", "Ann");
            GameController.Instance.RemoveOneHeart();
            // The same friend is first sent a life and then asked for one, through two popups that
            // open from the same GetMoreLives window.
            foreach (var popup in new[] { "SendLives", "AskLives" })
            {
                Click(Hearts);
                UnityHost.Run(5);
                Click("UIRoot/Windows/GetMoreLives/Panel/" + popup + "Button");
                UnityHost.Run(5);
                // Each popup names its confirm button after its own action.
                Click("UIRoot/Windows/" + popup + "Popup/Panel/" + (popup == "SendLives" ? "SendButton" : "AskButton"));
                UnityHost.RunSeconds(2);
            }

            StartOnTheFriendsDevice();
            GameController.Instance.AddMail("AliceGift");
            Click("UIRoot/Windows/GameUI/Notifications/Mail");
            UnityHost.RunSeconds(2);

            var items = Window<UILivesInboxPopup>("LivesInboxPopup").RequestsContainer.GetComponentsInChildren<UIRequestItem>();
            // Each item joins its texts with spaces: kind, sender or title, then amount. The
            // expected order is the mail first, then the request, then the gift.
            Assert.Equal(new[] { "Mail A present from Alice 200", "Asks for a life Bob 1", "Gift Bob 1" },
                items.Select(i => string.Join(" ", i.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text))));
            AssertNoExceptions();
        }

        // Back after four days away, the MissingFor3Days mail opens; its gift button pays its coins once, and saved.
        [Fact]
        public void ReturnAfterDaysAwayOpensTheReturnBonusMailWhoseRewardsArePaidOnce()
        {
            EnterFarmPastTheIntro();
            Application.Quit();
            UnityHost.Run(10);
            var saves = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false);
            // The save time is moved back four days after the quit, so the game's own quit-time
            // save cannot overwrite it.
            saves.progressData.SaveTime -= 4 * DateTimeUtils.SECONDS_IN_DAY;
            GlobalStorageController.Instance.LocalStorage.SaveUserProgress(saves);
            UnityHost.Reset();
            EnterFarm();
            UnityHost.RunSeconds(3);

            var popup = Window<UIMissingForNDaysPopup>("MissingForNDaysPopup");
            Assert.True(popup.IsWindowVisible());
            var coins = Coins;
            Click("UIRoot/Windows/GameUI/Popups/MissingForNDaysPopup/Panel/GiftButton");
            UnityHost.RunSeconds(2);
            Assert.False(popup.IsWindowVisible());
            // The return gift pays 300 coins.
            Assert.Equal(coins + 300, Coins);

            Restart();
            UnityHost.RunSeconds(3);
            // On the next start the popup is not even created, so the gift cannot be paid twice.
            Assert.False(UIMainController.Instance.HasWindow("MissingForNDaysPopup"));
            Assert.Equal(coins + 300, Coins);
            AssertNoExceptions();
        }

        // The signboard's quest leaves a mail in the HUD's inbox; claimed there, it pays its coins once and leaves the saved mail list.
        [Fact]
        public void QuestsMailClaimedFromTheInboxPaysOnceAndLeavesTheSavedMails()
        {
            EnterFarmPastTheIntro();
            // This plays the signboard quest the same way as the farm tests: win a star, pay q2,
            // then accept the closing dialogue.
            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward> { new Match3Level.LevelReward { type = SoftCurrencyType.Stars, count = 1 } });
            Click("UIRoot/Windows/GameUI/JournalButton");
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/GameUI/Childs/Journal/Tabs/Quests/List/Elements/q2/ButtonPanel/Price(Clone)");
            UnityHost.RunSeconds(3);
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(2);
            // The quest leaves exactly one mail, AliceGift.
            Assert.Equal(new[] { "AliceGift" }, GameController.Instance.GetMailIds());

            var coins = Coins;
            Click("UIRoot/Windows/GameUI/Notifications/Mail");
            UnityHost.RunSeconds(2);
            Click("UIRoot/Windows/LivesInboxPopup/Panel/Requests/Request(Clone)");
            UnityHost.RunSeconds(2);

            // The mail pays 200 coins and is removed both from memory and from the save.
            Assert.Equal(coins + 200, Coins);
            Assert.Empty(GameController.Instance.GetMailIds());
            Assert.Empty(GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false).progressData.Mails);
            // A missing object converts to false, so once no mail is left the HUD's mail button is
            // no longer found.
            Assert.False(GameObject.Find("UIRoot/Windows/GameUI/Notifications/Mail"));
            AssertNoExceptions();
        }

        // GetMoreLives' ad button stays hidden with no video; with one held it shows, and the watched ad pays a life (the open window says the hearts are full).
        [Fact]
        public void LifeForAnAdIsPaidOnlyWhenAVideoIsHeld()
        {
            EnterFarmPastTheIntro();
            GameController.Instance.RemoveOneHeart();
            Click(Hearts);
            UnityHost.Run(5);
            // With no rewarded video loaded, the ad button does not exist at all.
            Assert.Null(GameObject.Find("UIRoot/Windows/GetMoreLives/Panel/Advertisement/Button"));
            Click("UIRoot/Windows/GetMoreLives/Panel/CloseButton");
            UnityHost.Run(5);

            // Both a loaded video and an uncapped get_more_lives placement are needed before the
            // button shows.
            IronSource.LoadRewardedVideoForTests();
            IronSource.UncapPlacementForTests("get_more_lives");
            Click(Hearts);
            UnityHost.Run(5);
            Click("UIRoot/Windows/GetMoreLives/Panel/Advertisement/Button");
            UnityHost.Run(5);

            Assert.Equal(5, GameController.Instance.GetHearts());
            // After the ad pays its life, the still-open window switches to its full-lives text.
            Assert.Equal("Your lives are full!", GameObject.Find("UIRoot/Windows/GetMoreLives/Panel/FullLives").GetComponent<TMPro.TMP_Text>().text);
            AssertNoExceptions();
        }
    }
}
