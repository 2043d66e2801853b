using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The farm's buildings and businesses, its tutorial and customisation, played from the start.
    public class FarmBuildingsTests : StartedGame
    {
        /// <summary>
        /// Granted as a completed level's reward rather than set directly.
        /// </summary>
        private static void EarnCoins(int count)
        {
            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward> { new Match3Level.LevelReward { type = SoftCurrencyType.Coins, count = count } });
        }

        // Bought in the journal's business tab, placed on a zone by a tap on it and the build panel's confirm.
        private static Business.BusinessItem Build(string name, string zone)
        {
            Click("UIRoot/Windows/GameUI/JournalButton");
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/GameUI/Childs/Journal/TabButtons/Business");
            UnityHost.RunSeconds(1);
            // FindObjectsOfType returns only active slots, and First throws if the tab shows no
            // business of that name. The button's handler is invoked directly instead of being
            // tapped.
            UnityEngine.Object.FindObjectsOfType<Business.UISlot>().First(s => s.item.name == name).buyBtn.onClick.Invoke();
            UnityHost.RunSeconds(1);
            // The zone is tapped first; the build window's confirm then places the building there.
            Tap(GameObject.Find("BuildingZones/" + zone));
            Click("UIRoot/Windows/BuildWindow/ConfirmButton");
            UnityHost.RunSeconds(1);
            // Read back from BuildManager, which holds the state the tests check.
            return GameController.Instance.BuildManager.GetItemWithName(name);
        }

        /// <summary>
        /// Null when no active cloud shows for the business, which is how the tests check that a
        /// cloud has gone.
        /// </summary>
        private static Business.UIBusinessCloud Cloud(string name)
        {
            return Clouds(name).FirstOrDefault();
        }

        private static IEnumerable<Business.UIBusinessCloud> Clouds(string name)
        {
            // Only clouds that are active and bound to an item of that name count.
            return UnityEngine.Object.FindObjectsOfType<Business.UIBusinessCloud>().Where(c => c.gameObject.activeInHierarchy && c.item != null && c.item.name == name);
        }

        // The player gives up the level from the HUD's settings and is back on the farm.
        private static void QuitTheLevel()
        {
            // Each popup follows the one before it is closed: first the quit confirmation, then
            // the offer to try again. The last wait covers the way back to the farm.
            Click(BlastCanvas.Instance.name + "/HUD/SettingsPanel/Quit");
            UnityHost.RunSeconds(5);
            Click("UIRoot/Windows/QuitMatch3PopUp/Panel/CloseButton");
            UnityHost.RunSeconds(3);
            Click("UIRoot/Windows/TryLevelAgain/Panel/CloseButton");
            UnityHost.RunSeconds(10);
        }

        private static int Actions(string name)
        {
            // Counts the OnBusinessAction analytics events that name this business among their
            // values.
            return UnityEngine.Analytics.Analytics.Events.Count(e => e.Key == "OnBusinessAction" && e.Value.Values.Contains(name));
        }

        // A new player past the intro: the journal step opens the journal and starts the quest there; the quest done, the
        // chicken's step leads through the journal's pets to its food tab, where the grain is picked and given.
        [Fact]
        public void TutorialLeadsANewPlayerToTheJournalAndToFeedingTheChicken()
        {
            const string fue = "UIRoot/Windows/GameFUE/FUEObjects/";
            EnterFarmPastTheIntro();
            var window = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
            Assert.True(window.IsWindowVisible());
            Assert.Equal("Your journal lists what the farm needs. Open it!", window.textElement.text);
            // The star lets the journal's quest be bought.
            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward> { new Match3Level.LevelReward { type = SoftCurrencyType.Stars, count = 1 } });

            Click(fue + "open_journal(Clone)/Stage1/JournalButton");
            UnityHost.RunSeconds(1);
            Assert.True(UIMainController.Instance.GetWindow("Journal").IsWindowCompletelyOpen());
            // Stage1 is gone once the journal is open, so only Stage2's button leads on.
            Assert.Null(GameObject.Find(fue + "open_journal(Clone)/Stage1"));
            Click(fue + "open_journal(Clone)/Stage2/StartQuestButton");
            UnityHost.RunSeconds(3);
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(2);

            Assert.Equal(Assets.Scripts.Quests.Quest.State.Complete, Assets.Scripts.Quests.QuestSystem.Instance.GetQuestByName("q2").Status);
            Assert.True(window.IsWindowVisible());
            Assert.Equal("Chicko is hungry. Open the journal!", window.textElement.text);
            // The steps must be clicked in this order, one second apart.
            foreach (var step in new[] { "Stage1/JournalButton", "Stage2/PetsTab", "Stage3/Chicko", "Stage4/Gift", "Stage5/FoodTab", "Stage6/Feed" })
            {
                Click(fue + "open_feed_chicko(Clone)/" + step);
                UnityHost.RunSeconds(1);
            }
            Assert.True(GameObject.Find("UIRoot/Windows/GameUI/Childs/Journal/Tabs/ChickoFood").activeInHierarchy);
            Click(fue + "open_feed_chicko(Clone)/Stage7/FeedButton");
            UnityHost.RunSeconds(1);

            // One feeding is counted, and the tutorial window is closed.
            Assert.Equal(1, FeedingController.Instance.GetFeedTimes("Chicko"));
            Assert.False(window.IsWindowVisible());
            AssertNoExceptions();
        }

        // A player who quits while Chicko's step shows finds its food tab open after a restart, where the grain is bought and
        // given; two hours later it is given again; no feeding misses its finishing cutscene.
        [Fact]
        public void ChickoIsFedAgainAfterARestart()
        {
            const string feeds = "UIRoot/Windows/GameUI/Childs/Journal/Tabs/ChickoFood";
            var log = new List<string>();
            Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);
            EnterFarmPastTheIntro();
            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward> { new Match3Level.LevelReward { type = SoftCurrencyType.Stars, count = 1 } });
            BuyQuest("q2");
            Assert.True(UIMainController.Instance.GetWindow("GameFUE").IsWindowVisible());
            // Chicko's step is on screen when the game is left.
            Restart();
            EarnCoins(50);
            Click("UIRoot/Windows/GameUI/JournalButton");
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/GameUI/Childs/Journal/TabButtons/ChickoFood");
            // One frame lets the tab build its elements. The buy, apply and feed clicks then
            // follow without waiting.
            UnityHost.Step();
            Click(feeds + "/Feeds/Element(Clone)/Unlocked/Price");
            Click(feeds + "/Feeds/Element(Clone)/Bought/Apply");
            Click(feeds + "/FeedPanel/FeedButton");
            UnityHost.RunSeconds(1);
            Assert.Equal(1, FeedingController.Instance.GetFeedTimes("Chicko"));

            // Worked: CooldownEnd moves 2 × 3600 = 7200 seconds earlier, as if two hours had gone
            // by.
            Restart(saves =>
            {
                var index = saves.characterData.feedings.FindIndex(x => x.PetKey == "Chicko");
                var feeding = saves.characterData.feedings[index];
                feeding.CooldownEnd -= 2 * 3600;
                // Written back by index, which keeps the change even if the element type is a
                // struct.
                saves.characterData.feedings[index] = feeding;
            });
            Click("UIRoot/Windows/GameUI/JournalButton");
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/GameUI/Childs/Journal/TabButtons/ChickoFood");
            UnityHost.Step();
            // The grain stays selected across the restart, so feeding needs no new apply.
            Assert.NotNull(GameObject.Find(feeds + "/Feeds/Element(Clone)/Selected"));
            Click(feeds + "/FeedPanel/FeedButton");
            UnityHost.RunSeconds(1);
            Assert.Equal(2, FeedingController.Instance.GetFeedTimes("Chicko"));
            // Each feeding's finishing cutscene found its assets.
            Assert.DoesNotContain(log, line => line.StartsWith("Asset not found"));
            AssertNoExceptions();
        }

        /// <summary>
        /// A tap off screen would hit nothing, so the point is asserted on screen first. With
        /// frames above 1 a "press" is sent and held that many frames; invariant formatting keeps
        /// dots as decimal separators.
        /// </summary>
        private static void Tap(GameObject target, int frames = 1)
        {
            var screen = Camera.main.WorldToScreenPoint(target.transform.position);
            Assert.InRange(screen.x, 0, Screen.width);
            Assert.InRange(screen.y, 0, Screen.height);
            Program.Execute(FormattableString.Invariant($"{(frames > 1 ? "press" : "tap")} {screen.x} {screen.y}{(frames > 1 ? " " + frames : "")}"));
        }

        private static UICustomizeBuildingElement Skin(string name)
        {
            // First throws if the window lists no skin of that name.
            return UIMainController.Instance.GetWindow("CustomizeBuilding").GetComponentsInChildren<UICustomizeBuildingElement>().First(e => e.SkinOption.Name == name);
        }

        // A quest bought in the journal with its star; q2's dialogue (the signboard repaired) tapped through.
        private static void BuyQuest(string quest)
        {
            Click("UIRoot/Windows/GameUI/JournalButton");
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/GameUI/Childs/Journal/Tabs/Quests/List/Elements/" + quest + "/ButtonPanel/Price(Clone)");
            UnityHost.RunSeconds(3);
            if (quest == "q2")
            {
                Click(Dialogue + "/DialoguePanel/AcceptButton");
                UnityHost.RunSeconds(2);
            }
        }

        // The signboard repaired (q2), the next quest paints it: a free skin is picked, then the paint dries for an hour.
        private static Building StartPaintingTheSignboard()
        {
            EnterFarmPastTheIntro();
            // Two stars, one for each of q2 and q3.
            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward> { new Match3Level.LevelReward { type = SoftCurrencyType.Stars, count = 2 } });
            BuyQuest("q2");
            BuyQuest("q3");
            Assert.True(UIMainController.Instance.GetWindow("CustomizeBuilding").IsWindowVisible());
            // The wood skin is free, and choosing it starts the hour of drying.
            Skin("L1_Signboard_wood").acceptButton.onClick.Invoke();
            UnityHost.RunSeconds(1);
            return GameController.Instance.Locations.GetBuildingByName("L1_Signboard");
        }

        // The paint dry, a tap on the signboard completes q3; a long press on it then opens its customisation.
        private static void FinishThePaintAndOpenTheCustomisation(Building signboard)
        {
            Tap(signboard.Object.gameObject);
            UnityHost.RunSeconds(2);
            Assert.Equal(Assets.Scripts.Quests.Quest.State.Complete, Assets.Scripts.Quests.QuestSystem.Instance.GetQuestByName("q3").Status);
            Assert.Equal(Building.State.Customizeable, signboard.CurrentState);
            // Held for 40 frames: a long press rather than a tap.
            Tap(signboard.Object.gameObject, 40);
            UnityHost.RunSeconds(1);
            Assert.True(UIMainController.Instance.GetWindow("CustomizeBuilding").IsWindowVisible());
        }

        // The timed build: a tap on the building shows the speed-up, paid with coins; a tap on the finished building
        // completes the quest; a long press on it opens its customisation, where a skin is bought with coins and saved.
        [Fact]
        public void TimedBuildIsSpedUpWithCoinsThenCustomisedWithABoughtSkin()
        {
            var log = new List<string>();
            Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);
            var signboard = StartPaintingTheSignboard();
            // Worked: of the 300 coins earned, 60 pay the speed-up and 200 the painted skin,
            // leaving coins - 260.
            EarnCoins(300);
            var coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Assert.Equal(Building.State.Building, signboard.CurrentState);
            Assert.Equal("L1_Signboard_wood", signboard.CurrentSkin);

            Tap(signboard.Object.gameObject);
            UnityHost.RunSeconds(1);
            var popup = UIMainController.Instance.GetWindow<UISpeedUpPopup>("SpeedUpPopup");
            Assert.True(popup.IsWindowVisible());
            Assert.Equal("60", popup.skipPriceTextElement.text);
            Click("UIRoot/Windows/SpeedUpPopup/Panel/AcceptButton");
            UnityHost.RunSeconds(1);
            Assert.Equal(coins - 60, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            // Once paid, the build waits for a tap instead of running its timer.
            Assert.Equal(Building.State.WaitingForButton, signboard.CurrentState);
            FinishThePaintAndOpenTheCustomisation(signboard);
            Assert.DoesNotContain(log, line => line.StartsWith("Cant load bundle asset"));
            // Selecting the skin shows its hint with price and title; the accept button then buys
            // it.
            Skin("L1_Signboard_painted").button.onClick.Invoke();
            UnityHost.RunSeconds(2);
            Assert.Equal("200", Skin("L1_Signboard_painted").Hint.priceTextElement.text);
            Assert.Equal("Painted signboard:", Skin("L1_Signboard_painted").Hint.titleTextElement.text);
            Skin("L1_Signboard_painted").acceptButton.onClick.Invoke();
            UnityHost.RunSeconds(1);

            Assert.Equal(coins - 60 - 200, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal("L1_Signboard_painted", signboard.CurrentSkin);
            Assert.True(GameObject.Find("Locations/L1_Signboard/L1_Signboard_painted").activeSelf);
            // Single: the save holds exactly one building, the signboard.
            var saved = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false).buildingData.buildings.Single();
            Assert.Equal("L1_Signboard_painted", saved.CurrentSkin);

            // Two levels on, the next start shows the customisation's tutorial step.
            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward>());
            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward>());
            Restart();
            Assert.Equal(Building.State.Customizeable, GameController.Instance.Locations.GetBuildingByName("L1_Signboard").CurrentState);
            Assert.Equal("Hold your finger on the signboard to give it a new look.", UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE").textElement.text);
            Click("UIRoot/Windows/GameFUE/FUEObjects/customization(Clone)/Stage1/CustomizeButton");
            UnityHost.RunSeconds(1);
            Assert.False(UIMainController.Instance.GetWindow("GameFUE").IsWindowVisible());
            AssertNoExceptions();
        }

        // A restart while the paint dries keeps the painted signboard and its timer; after the hour a tap completes q3 and a
        // long press opens the customisation.
        [Fact]
        public void PaintInProgressIsKeptAcrossARestart()
        {
            StartPaintingTheSignboard();
            Restart();
            var signboard = GameController.Instance.Locations.GetBuildingByName("L1_Signboard");
            Assert.Equal(Building.State.Building, signboard.CurrentState);
            // The wood skin still shows while the paint dries.
            Assert.True(GameObject.Find("Locations/L1_Signboard/L1_Signboard_wood").activeSelf);
            // More than 3500 seconds left: under 100 seconds of the hour went by across the
            // restart.
            Assert.True(Assets.Scripts.Quests.QuestSystem.Instance.GetQuestByName("q3").GetRemainingTime() > 3500);

            // The player is back two hours later.
            Restart(saves =>
            {
                var index = saves.questData.quests.FindIndex(q => q.Name == "q3");
                var quest = saves.questData.quests[index];
                // Worked: EndTime 7200 seconds earlier puts the end about an hour in the past.
                quest.EndTime -= 2 * 3600;
                saves.questData.quests[index] = quest;
            });
            signboard = GameController.Instance.Locations.GetBuildingByName("L1_Signboard");
            FinishThePaintAndOpenTheCustomisation(signboard);
            Assert.Equal("L1_Signboard_wood", signboard.CurrentSkin);
            AssertNoExceptions();
        }

        // With fewer coins than the speed-up's price the timer keeps running.
        [Fact]
        public void SpeedUpWithTooFewCoinsLeavesTheTimer()
        {
            var signboard = StartPaintingTheSignboard();
            var coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            // Fewer coins than the 60 the speed-up costs.
            Assert.True(coins < 60);
            Tap(signboard.Object.gameObject);
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/SpeedUpPopup/Panel/AcceptButton");
            UnityHost.RunSeconds(1);

            Assert.Equal(coins, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(Building.State.Building, signboard.CurrentState);
            // The refused speed-up does not shorten the timer.
            Assert.True(Assets.Scripts.Quests.QuestSystem.Instance.GetQuestByName("q3").GetRemainingTime() > 3500);
            AssertNoExceptions();
        }

        // Daily coins pay at once and once a day; timed action after its time; daily action once; the ads business shows a
        // video (the ad stand-in's loaded one) and its reward, a life.
        [Fact]
        public void EachKindOfBusinessIsBuiltAndPaysAsItsCodeDoes()
        {
            EnterFarmPastTheIntro();
            EarnCoins(100);

            Build("Cafe", "Zone2");
            var coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            // The cloud shows the day's 8 coins.
            Assert.Equal("8", Cloud("Cafe").info.text);
            Cloud("Cafe").Action();
            UnityHost.RunSeconds(1);
            Assert.Equal(coins + 8, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            // Once collected, the cloud goes and the business is not ready again the same day.
            Assert.Null(Cloud("Cafe"));
            Assert.False(GameController.Instance.BuildManager.GetItemWithName("Cafe").Ready());

            Build("Carousel", "Zone3");
            // No cloud at once; it appears only after the action's time, here within 300 seconds.
            Assert.Null(Cloud("Carousel"));
            UnityHost.RunSeconds(300);
            Cloud("Carousel").Action();
            // The action is recorded as exactly one OnBusinessAction event.
            Assert.Equal(1, Actions("Carousel"));

            Build("Market", "Zone4");
            Cloud("Market").Action();
            Assert.Equal(1, Actions("Market"));

            Build("Billboard", "Zone5");
            Assert.Null(Cloud("Billboard"));
            // A heart is spent first; the reward must then add exactly one.
            GameController.Instance.TrySubstractHeart();
            var hearts = GameController.Instance.GetHearts();
            IronSource.LoadRewardedVideoForTests();
            IronSource.UncapPlacementForTests(IronSource.DefaultPlacement);
            UnityHost.Run(2);
            Cloud("Billboard").Action();
            UnityHost.RunSeconds(1);
            Assert.Equal(hearts + 1, GameController.Instance.GetHearts());
            Assert.Null(Cloud("Billboard"));
            AssertNoExceptions();
        }

        // A business stays built with its timer after a match-3 trip and after a restart; one bought after the trip is built.
        // A built Billboard with a video held shows one cloud after the trip and at the start (BuildManager.Init runs again).
        [Fact]
        public void BusinessesStayBuiltAfterAMatch3TripAndARestart()
        {
            EnterFarmPastTheIntro();
            EarnCoins(100);
            // startTime is kept to show that the timer is not restarted by the trip or by the
            // restart.
            var bakery = (Business.TimedBusinessItem)Build("Bakery", "Zone1");
            var startTime = bakery.startTime;
            Build("Billboard", "Zone5");
            // A video is held before the trip, so the Billboard has a cloud to show.
            IronSource.LoadRewardedVideoForTests();
            PlayLevel(9);
            QuitTheLevel();
            // Exactly one cloud: BuildManager.Init running again on return must not add a second.
            Assert.Single(Clouds("Billboard"));

            bakery = (Business.TimedBusinessItem)GameController.Instance.BuildManager.GetItemWithName("Bakery");
            Assert.Equal(Business.BusinessItem.State.Built, bakery.state);
            Assert.Equal(startTime, bakery.startTime);
            // One building object for the bakery, not one per Init.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Business.BusinessBuilding>(), b => b.item == bakery);
            var cafe = Build("Cafe", "Zone2");
            Assert.Equal(Business.BusinessItem.State.Built, cafe.state);
            // Bought after the trip, the Cafe stands on the zone that was tapped.
            Assert.Equal(GameObject.Find("BuildingZones/Zone2").transform.position, cafe.businessBuilding.transform.position);

            Restart();
            bakery = (Business.TimedBusinessItem)GameController.Instance.BuildManager.GetItemWithName("Bakery");
            Assert.Equal(Business.BusinessItem.State.Built, bakery.state);
            Assert.Equal(startTime, bakery.startTime);
            Assert.Equal(GameObject.Find("BuildingZones/Zone1").transform.position, bakery.businessBuilding.transform.position);
            Assert.Equal(Business.BusinessItem.State.Built, GameController.Instance.BuildManager.GetItemWithName("Cafe").state);
            Assert.Single(Clouds("Billboard"));
            AssertNoExceptions();
        }
    }
}
