using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The farm's buildings and businesses, its tutorial and customisation, played from the start.
    public class FarmBuildingsTests : StartedGame
    {
        private static void EarnCoins(int count)
        {
            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward> { new Match3Level.LevelReward { type = SoftCurrencyType.Coins, count = count } });
        }

        // Bought in the journal's business tab, placed on a zone by a tap on it and the build panel's confirm.
        private static Business.BusinessItem Build(string name, string zone)
        {
            Click("UIRoot/Windows/GameUI/JournalButton");
            UnityHost.RunSeconds(1);
            UnityEngine.Object.FindObjectsOfType<Business.UISlot>().First(s => s.item.name == name).buyBtn.onClick.Invoke();
            UnityHost.RunSeconds(1);
            var screen = Camera.main.WorldToScreenPoint(GameObject.Find("BuildingZones/" + zone).transform.position);
            Program.Execute(FormattableString.Invariant($"tap {screen.x} {screen.y}"));
            Click("UIRoot/Windows/BuildWindow/ConfirmButton");
            UnityHost.RunSeconds(1);
            return GameController.Instance.BuildManager.GetItemWithName(name);
        }

        private static Business.UIBusinessCloud Cloud(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Business.UIBusinessCloud>().FirstOrDefault(c => c.gameObject.activeInHierarchy && c.item != null && c.item.name == name);
        }

        private static int Actions(string name)
        {
            return UnityEngine.Analytics.Analytics.Events.Count(e => e.Key == "OnBusinessAction" && e.Value.Values.Contains(name));
        }

        // A new player past the intro: the journal step opens the journal and starts the quest there; the quest done, the
        // chicken's step opens the journal with the chicken's food tab on, then points at the pets tab.
        [Fact]
        public void TutorialLeadsANewPlayerToTheJournalAndToTheChickensFood()
        {
            const string fue = "UIRoot/Windows/GameFUE/FUEObjects/";
            EnterFarmPastTheIntro();
            var window = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
            Assert.True(window.IsWindowVisible());
            Assert.Equal("Your journal lists what the farm needs. Open it!", window.textElement.text);
            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward> { new Match3Level.LevelReward { type = SoftCurrencyType.Stars, count = 1 } });

            Click(fue + "open_journal(Clone)/Stage1/JournalButton");
            UnityHost.RunSeconds(1);
            Assert.True(UIMainController.Instance.GetWindow("Journal").IsWindowCompletelyOpen());
            Assert.Null(GameObject.Find(fue + "open_journal(Clone)/Stage1"));
            Click(fue + "open_journal(Clone)/Stage2/StartQuestButton");
            UnityHost.RunSeconds(3);
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(2);

            Assert.Equal(Assets.Scripts.Quests.Quest.State.Complete, Assets.Scripts.Quests.QuestSystem.Instance.GetQuestByName("q2").Status);
            Assert.True(window.IsWindowVisible());
            Assert.Equal("Chicko is hungry. Open the journal!", window.textElement.text);
            Click(fue + "open_feed_chicko(Clone)/Stage1/JournalButton");
            UnityHost.RunSeconds(1);
            Assert.True(UIMainController.Instance.GetWindow("Journal").IsWindowCompletelyOpen());
            Assert.True(GameObject.Find("UIRoot/Windows/GameUI/Childs/Journal/TabButtons/ChickoFood").GetComponent<UnityEngine.UI.Toggle>().interactable);
            Assert.NotNull(GameObject.Find(fue + "open_feed_chicko(Clone)/Stage2/PetsTab"));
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
            Assert.Equal("8", Cloud("Cafe").info.text);
            Cloud("Cafe").Action();
            UnityHost.RunSeconds(1);
            Assert.Equal(coins + 8, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Null(Cloud("Cafe"));
            Assert.False(GameController.Instance.BuildManager.GetItemWithName("Cafe").Ready());

            Build("Carousel", "Zone3");
            Assert.Null(Cloud("Carousel"));
            UnityHost.RunSeconds(300);
            Cloud("Carousel").Action();
            Assert.Equal(1, Actions("Carousel"));

            Build("Market", "Zone4");
            Cloud("Market").Action();
            Assert.Equal(1, Actions("Market"));

            Build("Billboard", "Zone5");
            Assert.Null(Cloud("Billboard"));
            GameController.Instance.TrySubstractHeart();
            var hearts = GameController.Instance.GetHearts();
            IronSource.LoadRewardedVideoForTests();
            UnityHost.Run(2);
            Cloud("Billboard").Action();
            UnityHost.RunSeconds(1);
            Assert.Equal(hearts + 1, GameController.Instance.GetHearts());
            Assert.Null(Cloud("Billboard"));
            AssertNoExceptions();
        }

        // A business stays built with its timer after a match-3 trip and after a restart; one bought after the trip is built.
        [Fact]
        public void BusinessesStayBuiltAfterAMatch3TripAndARestart()
        {
            EnterFarmPastTheIntro();
            EarnCoins(100);
            var bakery = (Business.TimedBusinessItem)Build("Bakery", "Zone1");
            var startTime = bakery.startTime;
            StorageController.Instance.Progress.Match3Level = 9;
            Click("UIRoot/Windows/GameUI/PlayButton");
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/TasksForLevel/Panel/PlayButton");
            UnityHost.RunSeconds(10);
            Click(BlastCanvas.Instance.name + "/HUD/SettingsPanel/Quit");
            UnityHost.RunSeconds(5);
            Click("UIRoot/Windows/QuitMatch3PopUp/Panel/CloseButton");
            UnityHost.RunSeconds(3);
            Click("UIRoot/Windows/TryLevelAgain/Panel/CloseButton");
            UnityHost.RunSeconds(10);

            bakery = (Business.TimedBusinessItem)GameController.Instance.BuildManager.GetItemWithName("Bakery");
            Assert.Equal(Business.BusinessItem.State.Built, bakery.state);
            Assert.Equal(startTime, bakery.startTime);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Business.BusinessBuilding>(), b => b.item == bakery);
            var cafe = Build("Cafe", "Zone2");
            Assert.Equal(Business.BusinessItem.State.Built, cafe.state);
            Assert.Equal(GameObject.Find("BuildingZones/Zone2").transform.position, cafe.businessBuilding.transform.position);

            Application.Quit();
            UnityHost.Run(10);
            UnityHost.Reset();
            EnterFarm();
            bakery = (Business.TimedBusinessItem)GameController.Instance.BuildManager.GetItemWithName("Bakery");
            Assert.Equal(Business.BusinessItem.State.Built, bakery.state);
            Assert.Equal(startTime, bakery.startTime);
            Assert.Equal(GameObject.Find("BuildingZones/Zone1").transform.position, bakery.businessBuilding.transform.position);
            Assert.Equal(Business.BusinessItem.State.Built, GameController.Instance.BuildManager.GetItemWithName("Cafe").state);
            AssertNoExceptions();
        }
    }
}
