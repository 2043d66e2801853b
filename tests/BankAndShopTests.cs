using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Host;
using Shop;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The bank, the journal's soft-currency shops and the special offers, reached from the farm as a player reaches them.
    public class BankAndShopTests : StartedGame
    {
        private const string Journal = "UIRoot/Windows/GameUI/Childs/Journal";

        private static UIBankPopup Bank
        {
            get { return UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup"); }
        }

        private static int Coins
        {
            get { return GameController.Instance.GetCurrency(SoftCurrencyType.Coins); }
        }

        private static string Text(string path)
        {
            return GameObject.Find(path).GetComponent<TMP_Text>().text;
        }

        private static void OpenJournalTab(string tab)
        {
            Click("UIRoot/Windows/GameUI/JournalButton");
            UnityHost.RunSeconds(1);
            Click(Journal + "/TabButtons/" + tab);
            UnityHost.RunSeconds(1);
        }

        // The products come from StoreProductsData through IapController, priced by the store (the offer's too); the billing
        // stand-in answers unpaid, and only a purchase that the test approves pays the product's coins.
        [Fact]
        public void CoinsButtonOpensTheBankWhosePurchasePaysOnlyWhenApproved()
        {
            EnterFarmPastTheIntro();

            Click("UIRoot/Windows/GameUI/Top/CoinsButton");
            UnityHost.RunSeconds(1);

            Assert.True(Bank.IsWindowVisible());
            var products = Bank.productsContainer.GetComponentsInChildren<UIProduct>();
            Assert.Equal(new[] { "100", "550", "1 200" }, products.Select(p => p.coinsTextElement.text));
            Assert.Equal(new[] { "0.99 USD", "4.99 USD", "9.99 USD" }, products.Select(p => p.priceTextElement.text));
            Assert.Equal("0.99 USD", Text("UIRoot/Windows/BankPopup/Panel/Scroll/Content/Offers/DefaultBankOffer(Clone)/BuyButton/NewPrice"));
            var coins = Coins;
            Click("UIRoot/Windows/BankPopup/Panel/Scroll/Content/Products/Product(Clone)/BuyButton");
            UnityHost.RunSeconds(1);

            Assert.Equal(coins, Coins);
            Assert.Equal(0, StorageController.Instance.IAPHistory.GetTotalDepositsCount());
            Assert.False(UIMainController.Instance.GetWindow("WaitBackground").IsWindowVisible());

            UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchaseForTests("coins_pack_1");
            Click("UIRoot/Windows/BankPopup/Panel/Scroll/Content/Products/Product(Clone)/BuyButton");
            UnityHost.RunSeconds(2);
            Assert.Equal(coins + 100, Coins);
            Assert.Equal(1, StorageController.Instance.IAPHistory.GetTotalDepositsCount());
            AssertNoExceptions();
        }

        // A booster bought in the match-3 with too few coins opens the bank (level 9: past the tutorials that keep the HUD's
        // boosters off).
        [Fact]
        public void BoosterBoughtWithTooFewCoinsOpensTheBank()
        {
            EnterFarmPastTheIntro();
            PlayLevel(9);

            Click(BlastCanvas.Instance.name + "/HUD/BoosterPanel/Lasso");
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/BuyBooster/Panel/BuyButton");
            UnityHost.RunSeconds(1);

            Assert.True(Bank.IsWindowVisible());
            Assert.Equal(0, GameController.Instance.GetBoosterCount(BoosterType.Lasso));
            AssertNoExceptions();
        }

        // A decor bought with too few coins opens the bank; with enough it takes its price, places its skin on the farm
        // and stays bought after a restart.
        [Fact]
        public void DecorFromTheJournalShopIsPaidPlacedAndSaved()
        {
            EnterFarmPastTheIntro();
            OpenJournalTab("Shop");
            var decor = Journal + "/Tabs/Shop/Decor/Element(Clone)";
            Assert.Equal("Flowerbed", Text(decor + "/Title"));
            Assert.Equal("30", Text(decor + "/Unlocked/Price/Text"));
            var fountain = GameObject.Find(Journal + "/Tabs/Shop/Decor").transform.GetChild(1);
            Assert.True(fountain.Find("Locked").gameObject.activeSelf);
            Assert.False(fountain.Find("Unlocked").gameObject.activeSelf);

            Click(decor + "/Unlocked/Price");
            UnityHost.RunSeconds(1);
            Assert.True(Bank.IsWindowVisible());
            Assert.Equal(Status.unlocked, ShopController.Instance.GetShopItemByKey("Flowerbed").status);
            Click("UIRoot/Windows/BankPopup/Panel/CloseButton");
            UnityHost.RunSeconds(1);

            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward> { new Match3Level.LevelReward { type = SoftCurrencyType.Coins, count = 100 } });
            Click(decor + "/Unlocked/Price");
            UnityHost.RunSeconds(2);

            Assert.Equal(70, Coins);
            Assert.Equal(Status.bought, ShopController.Instance.GetShopItemByKey("Flowerbed").status);
            Assert.Equal("L1_Flowerbed_flowers", GameController.Instance.Locations.GetBuildingByName("L1_Flowerbed").CurrentSkin);
            Assert.True(new GameObject().AddComponent<UIDecorShopApplied>().ShouldDisplay(ShopController.Instance.GetShopItemByKey("Flowerbed")));
            Restart();
            Assert.Equal(Status.bought, ShopController.Instance.GetShopItemByKey("Flowerbed").status);
            Assert.Equal("L1_Flowerbed_flowers", GameController.Instance.Locations.GetBuildingByName("L1_Flowerbed").CurrentSkin);
            Assert.Equal(70, Coins);
            AssertNoExceptions();
        }

        // A decor marked bought whose skin is not on the farm shows as bought, not as applied.
        [Fact]
        public void DecorBoughtButNotPlacedIsNotShownApplied()
        {
            EnterFarmPastTheIntro();
            ShopController.Instance.BuyShopItem("Flowerbed");

            Assert.False(new GameObject().AddComponent<UIDecorShopApplied>().ShouldDisplay(ShopController.Instance.GetShopItemByKey("Flowerbed")));
            AssertNoExceptions();
        }

        // The pets tab: a pet's shop opens from its item, and the pet bought comes to the farm and stays after a restart; the
        // farm animal too. Each finds its character actions.
        [Fact]
        public void PetBoughtInThePetsTabComesToTheFarm()
        {
            var log = new List<string>();
            Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);
            EnterFarmPastTheIntro();
            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward> { new Match3Level.LevelReward { type = SoftCurrencyType.Coins, count = 140 } });
            OpenJournalTab("Pets");

            Click(Journal + "/Tabs/Pets/Pets/Available");
            UnityHost.RunSeconds(1);
            Assert.True(GameObject.Find(Journal + "/Tabs/Pets/Pets/Applied").activeSelf);
            Assert.Null(GameObject.Find(Journal + "/Tabs/Pets/AnimalsShop"));
            Click(Journal + "/Tabs/Pets/PetsShop/List/Element(Clone)/Unlocked/Price");
            UnityHost.RunSeconds(2);
            Assert.Equal(90, Coins);
            OpenJournalTab("Pets");
            Click(Journal + "/Tabs/Pets/Animals/Available");
            UnityHost.RunSeconds(1);
            Click(Journal + "/Tabs/Pets/AnimalsShop/List/Element(Clone)/Unlocked/Price");
            UnityHost.RunSeconds(2);

            Assert.Equal(10, Coins);
            Assert.Equal(Status.bought, ShopController.Instance.GetShopItemByKey("Dog").status);
            Assert.NotNull(GameController.Instance.GetCharacterByName("Dog"));
            Assert.NotNull(GameController.Instance.GetCharacterByName("Cow"));
            Restart();
            Assert.Equal(Status.bought, ShopController.Instance.GetShopItemByKey("Dog").status);
            Assert.NotNull(GameController.Instance.GetCharacterByName("Dog"));
            Assert.NotNull(GameController.Instance.GetCharacterByName("Cow"));
            Assert.DoesNotContain(log, line => line.StartsWith("Cant load bundle asset") && line.Contains("CharacterActions"));
            AssertNoExceptions();
        }

        // The game server stand-in serves the offers of SpecialOffers.txt: the farm shows the sale notification, which opens
        // the bank with the offer; buying it goes through IapController and answers unpaid.
        [Fact]
        public void SpecialOfferShowsItsNotificationAndOpensInTheBank()
        {
            EnterFarmPastTheIntro();
            var notification = "UIRoot/Windows/GameUI/Notifications/Sale/salenotification(Clone)";
            Assert.True(UnityHost.RunUntil(() => GameObject.Find(notification) != null, 300));
            Assert.Equal("50%", Text(notification + "/Percent"));

            Click(notification);
            UnityHost.RunSeconds(1);

            Assert.True(Bank.IsWindowVisible());
            var offer = "UIRoot/Windows/BankPopup/Panel/Scroll/Content/Offers/DefaultBankOffer(Clone)";
            Assert.Equal("Starter pack", Text(offer + "/Title"));
            Assert.Equal("200", Text(offer + "/Coins/Text"));
            Assert.Equal("x1", Text(offer + "/Boosters/Reward(Clone)/Amount"));
            var coins = Coins;
            Click(offer + "/BuyButton");
            UnityHost.RunSeconds(1);
            Assert.Equal(coins, Coins);
            Assert.Equal(0, GameController.Instance.GetBoosterCount(BoosterType.Bomb_line));
            Assert.Equal(0, StorageController.Instance.IAPHistory.GetTotalDepositsCount());
            AssertNoExceptions();
        }

        // A player 40 days in, past the newcomers' segment, is offered nothing: SpecialOffers.txt holds no offer that the game
        // cannot show (the group offer), so the bank lists none and no sale notification stays on the farm.
        [Fact]
        public void PlayerPastTheNewcomersSegmentIsOfferedNothing()
        {
            EnterFarmPastTheIntro();
            StorageController.Instance.IAPHistory.StartUnixTime -= 40 * DateTimeUtils.SECONDS_IN_DAY;

            Click("UIRoot/Windows/GameUI/Top/CoinsButton");
            UnityHost.RunSeconds(1);
            Assert.False(Bank.OffersContainer.gameObject.activeSelf);
            Click("UIRoot/Windows/BankPopup/Panel/CloseButton");
            UnityHost.RunSeconds(1);

            Assert.Null(GameObject.Find("UIRoot/Windows/GameUI/Notifications/Sale/salenotification(Clone)"));
            AssertNoExceptions();
        }

        // The third day of the daily bonus gives a booster, which flies to its place with its icon from GameIconsSettings.
        [Fact]
        public void DailyBonusBoosterDayAddsTheBooster()
        {
            EnterFarmPastTheIntro();
            DailyBonus.Instance.CheckDailyBonus(0, 2, DateTimeUtils.GetCurrentTime() - DateTimeUtils.SECONDS_IN_DAY);
            UnityHost.RunSeconds(1);

            Click("UIRoot/Windows/DailyBonus/Panel/CollectButton");
            UnityHost.RunSeconds(3);

            Assert.Equal(1, GameController.Instance.GetBoosterCount(BoosterType.Bomb_line));
            AssertNoExceptions();
        }

        // An offer's random-coins reward, which names only its amount, pays that amount.
        [Fact]
        public void RandomCoinsRewardOfAnOfferPaysItsAmount()
        {
            EnterFarmPastTheIntro();
            var coins = Coins;

            new RewardsList(SimpleJSON.JSON.Parse("[ { \"id\": \"RandomCoins\", \"amount\": \"50\" } ]").AsArray).ReceiveAllRewards();

            Assert.Equal(coins + 50, Coins);
            AssertNoExceptions();
        }
    }
}
