using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Core;
using Assets.Scripts.Server;
using Facebook.Unity;
using Host;
using RanchoBlastAnalytics;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ServicesTests : IDisposable
    {
        public ServicesTests()
        {
            UnityHost.Reset();
            UnityHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "rancho-tests", Guid.NewGuid().ToString("N"));
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/" + UIConstants.WINDOW_UI_ROOT)).name = UIConstants.WINDOW_UI_ROOT;
        }

        public void Dispose()
        {
            UnityHost.Reset();
        }

        [Fact]
        public void FacebookLogInAnswersThroughTheGameCallbackWithTheFriends()
        {
            using (Program.StartGameServer())
            {
                var game = new GameObject("Game");
                game.AddComponent<GameServerAPI>();
                game.AddComponent<GameServerUpdater>().enabled = false;
                FB.SetTestUser("1001");
                FB.AddTestFriend("2002", "Ann", "");
                bool? loggedIn = null;
                List<FacebookActions.FriendInfo> friends = null;
                FacebookActions.InitFbSdk();
                FacebookActions.OnFbLogin += ok => loggedIn = ok;
                FacebookActions.OnFacebookFriendsReady = list => friends = list;

                FacebookActions.LoginToFbWithInternetChecking();
                UnityHost.RunUntil(() => loggedIn.HasValue, 300);

                Assert.True(loggedIn);
                Assert.Equal("1001", FacebookActions.GetUserId());
                Assert.Equal("Ann", Assert.Single(friends).Name);
                Assert.True(friends[0].PictureIsSilhouette);
            }
        }

        // The bank starts as the game starts it: the special offers come from the game server, then the payment system
        // opens with the store products and the offers' products.
        [Fact]
        public void PurchaseThroughTheBillingStandInAnswersUnpaid()
        {
            using (Program.StartGameServer())
            {
                var game = new GameObject("Game");
                game.AddComponent<GameServerAPI>();
                game.AddComponent<GameServerUpdater>().enabled = false;
                game.AddComponent<RanchoBlastAnalyticsController>();
                var bundleList = false;
                game.AddComponent<Server>().GetBundleList(() => bundleList = true);
                Assert.True(UnityHost.RunUntil(() => bundleList, 300));
                var gameController = game.AddComponent<GameController>();
                gameController.enabled = false;
                StorageController.Instance.ReadAll();
                var coins = gameController.GetCurrency(SoftCurrencyType.Coins);
                gameController.SpecialOffers = new SpecialOffersController();
                var iap = IapController.CreateInstance(true);
                Assert.True(UnityHost.RunUntil(() => iap.IsInitialized(), 300));
                var product = iap.GetAvaliableProducts()[0];
                TXN_RESULT? answer = null;

                iap.BuyProductID(product, (p, result) => answer = result);

                Assert.Equal(TXN_RESULT.Refused, answer);
                Assert.Equal(0, StorageController.Instance.IAPHistory.GetTotalDepositsCount());
                Assert.Equal(coins, gameController.GetCurrency(SoftCurrencyType.Coins));
            }
        }
    }
}
