/*
 * Drives the farm scene through the paths a player uses. Each test enters the farm, then clicks UI
 * objects found by their hierarchy path or executes tap and drag commands. It advances the game
 * loop by seconds or by runs before asserting on windows, controllers and the local save. State is
 * shared through the game's singletons (GameController, UIMainController, StorageController and
 * the like), so a test sets currency or progress directly first, for example by completing a
 * match-3 level with a chosen reward. Restart, or Application.Quit followed by running the host,
 * checks that state survives into the save. Every test but the last ends with AssertNoExceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Quests;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // The farm ("Level_scene") entered from the start screen, its bundles and saves from the game server stand-in.
    public class FarmTests : StartedGame
    {
        [Fact]
        public void FirstQuestPlaysItsIntroDialogueUntilTheAcceptButtonIsClicked()
        {
            // EnterFarm is used here rather than EnterFarmPastTheIntro, so the first quest's
            // dialogue is what the farm shows first.
            EnterFarm();
            UnityHost.RunSeconds(3);

            // By three seconds in, the loading screen must be gone and the dialogue already up
            // with its text and speaker.
            Assert.False(UIMainController.Instance.GetWindow("SceneLoadingScreen").IsWindowVisible());
            var dialogue = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            Assert.True(dialogue.IsWindowVisible());
            Assert.Equal("Welcome to the farm! Let's fix it up together.", dialogue.dialogueTextElement.text);
            Assert.Equal("Alice", dialogue.characterNameTextElement.text);
            Assert.NotNull(GameController.Instance.GetCharacterByName("Alice"));
            // Five more seconds pass before checking again, so the window is shown to stay open by
            // itself until the click rather than close on a timer.
            UnityHost.RunSeconds(5);
            Assert.True(dialogue.IsWindowVisible());

            // The accept click is what completes q1 and makes q2 available; q2's title then
            // appears in the game window's quest notification.
            Assert.True(Program.Click(Dialogue + "/DialoguePanel/AcceptButton"));
            UnityHost.RunSeconds(2);

            Assert.False(dialogue.IsWindowVisible());
            Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("q1").Status);
            Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("q2").Status);
            Assert.Equal("Repair the signboard", UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").questNotification.questTitle.text);
            AssertNoExceptions();
        }

        [Fact]
        public void JournalOpensFromTheJournalButtonAndListsTheQuestsToDo()
        {
            EnterFarmPastTheIntro();

            Assert.True(Program.Click("UIRoot/Windows/GameUI/JournalButton"));
            UnityHost.RunSeconds(1);

            var journal = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
            Assert.True(journal.IsWindowCompletelyOpen());
            // Assert.Single fails unless exactly one quest element is listed, and again unless
            // that element holds exactly one price item.
            var element = Assert.Single(journal.GetComponentsInChildren<UIQuestElement>());
            Assert.Equal("Repair the signboard", element.questTitle.text);
            var price = Assert.Single(element.GetComponentsInChildren<UICurrencyItem>());
            Assert.Equal(SoftCurrencyType.Stars, price.type);
            Assert.Equal("1", price.text.text);
            AssertNoExceptions();
        }

        // The star comes from a won match-3 level (the level-complete window's reward); the quest costs it and its start
        // repairs the signboard.
        [Fact]
        public void NextQuestPaidWithItsStarRepairsTheSignboard()
        {
            EnterFarmPastTheIntro();
            // One star from a completed level is exactly what q2 costs, so the star balance must
            // be back to 0 once the quest is paid.
            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward> { new Match3Level.LevelReward { type = SoftCurrencyType.Stars, count = 1 } });
            Assert.True(Program.Click("UIRoot/Windows/GameUI/JournalButton"));
            UnityHost.RunSeconds(1);

            // The path picks q2's price button by the element's name. The click pays the star,
            // closes the journal and starts the quest, which swaps the signboard's broken child
            // for the repaired one.
            Assert.True(Program.Click("UIRoot/Windows/GameUI/Childs/Journal/Tabs/Quests/List/Elements/q2/ButtonPanel/Price(Clone)"));
            UnityHost.RunSeconds(3);

            // Checked right after the wait and before the dialogue is answered, so an error raised
            // while starting the quest is reported at this point.
            AssertNoExceptions();
            Assert.Equal(0, GameController.Instance.GetCurrency(SoftCurrencyType.Stars));
            Assert.False(UIMainController.Instance.GetWindow("Journal").IsWindowVisible());
            var signboard = GameObject.Find("Locations/L1_Signboard").transform;
            Assert.False(signboard.Find("L1_Signboard_broken").gameObject.activeSelf);
            Assert.True(signboard.Find("L1_Signboard_repaired").gameObject.activeSelf);
            var dialogue = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            Assert.Equal("The signboard looks like new. Thank you!", dialogue.dialogueTextElement.text);
            Assert.True(Program.Click(Dialogue + "/DialoguePanel/AcceptButton"));
            UnityHost.RunSeconds(2);

            Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("q2").Status);
            // GetLocalSaves(false) reads the saved building data; Assert.Single also requires the
            // signboard to be the only building saved.
            var saved = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false).buildingData.buildings;
            Assert.Equal("L1_Signboard_repaired", Assert.Single(saved).CurrentSkin);
            AssertNoExceptions();
        }

        // The daily bonus comes once the player is past the third match-3 level: on the first start of a day it opens
        // with the day's reward, which the collect button pays; the next start on the same day shows none.
        [Fact]
        public void DailyBonusOpensOnceADayAndPaysTheDaysReward()
        {
            EnterFarmPastTheIntro();
            // Three completed levels with no rewards move match-3 progress past level 3; the
            // Restart then starts the game afresh with that progress, which is when the bonus is
            // offered.
            for (var level = 0; level < 3; level++)
            {
                GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward>());
            }
            Restart();
            UnityHost.RunSeconds(2);

            var bonus = UIMainController.Instance.GetWindow<UIDailyBonusWindow>("DailyBonus");
            Assert.True(bonus.IsWindowVisible());
            // The balance is read before collecting, so the day's reward is checked as a
            // difference: 50 coins for the first day.
            var coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Assert.True(Program.Click("UIRoot/Windows/DailyBonus/Panel/CollectButton"));
            UnityHost.RunSeconds(2);

            Assert.False(bonus.IsWindowVisible());
            Assert.Equal(coins + 50, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            // LastDailyBonusDay of 1 records the day just paid; the second Restart on the same day
            // must show no bonus and leave the coins unchanged.
            Assert.Equal(1, GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false).progressData.LastDailyBonusDay);
            Restart();
            UnityHost.RunSeconds(2);
            Assert.False(UIMainController.Instance.GetWindow("DailyBonus").IsWindowVisible());
            Assert.Equal(coins + 50, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            AssertNoExceptions();
        }

        // A business is bought in the journal's business tab and placed on a free zone of the farm (a tap on it, then the
        // build panel's confirm); when its time has passed, a cloud over it shows the income, and a tap on the cloud pays it.
        [Fact]
        public void BusinessBuiltOnTheFarmPaysItsIncomeWhenItsTimeHasPassed()
        {
            EnterFarmPastTheIntro();
            // Twenty coins cover the Bakery's price of 10, so the balance after building is known
            // exactly.
            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward> { new Match3Level.LevelReward { type = SoftCurrencyType.Coins, count = 20 } });
            var coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Assert.True(Program.Click("UIRoot/Windows/GameUI/JournalButton"));
            UnityHost.RunSeconds(1);
            Assert.True(Program.Click("UIRoot/Windows/GameUI/Childs/Journal/TabButtons/Business"));
            UnityHost.RunSeconds(1);
            var slot = GameObject.Find("UIRoot/Windows/GameUI/Childs/Journal/Tabs/Business/Slots/Slot(Clone)").GetComponent<Business.UISlot>();
            Assert.Equal("Bakery", slot.title.text);
            Assert.Equal("10", slot.price.text);
            Assert.True(Program.Click("UIRoot/Windows/GameUI/Childs/Journal/Tabs/Business/Slots/Slot(Clone)/Buy"));
            UnityHost.RunSeconds(1);
            var zone = GameObject.Find("BuildingZones/Zone1").transform;
            // The zone's world position is turned into screen pixels for the tap command.
            // FormattableString.Invariant keeps a dot as the decimal separator whatever the
            // machine's culture.
            var screen = Camera.main.WorldToScreenPoint(zone.position);
            Program.Execute(FormattableString.Invariant($"tap {screen.x} {screen.y}"));
            Assert.True(Program.Click("UIRoot/Windows/BuildWindow/ConfirmButton"));
            UnityHost.RunSeconds(1);

            Assert.Equal(coins - 10, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            var bakery = GameController.Instance.BuildManager.GetItemWithName("Bakery");
            Assert.Equal(Business.BusinessItem.State.Built, bakery.state);
            Assert.Equal(zone.position, bakery.businessBuilding.transform.position);
            Assert.Null(GameObject.Find("UIRoot/Windows/GameUI/BusinessClouds/Cloud(Clone)"));

            ((Business.TimedBusinessItem)bakery).startTime -= 600;
            // With startTime moved 600 seconds back just above, the business's time counts as
            // passed without waiting. Running the host then lets the cloud with its 5-coin income
            // appear.
            UnityHost.Run(2);
            var cloud = GameObject.Find("UIRoot/Windows/GameUI/BusinessClouds/Cloud(Clone)").GetComponent<Business.UIBusinessCloud>();
            Assert.Equal("5", cloud.info.text);
            Assert.True(Program.Click("UIRoot/Windows/GameUI/BusinessClouds/Cloud(Clone)"));
            UnityHost.RunSeconds(2);

            // Final balance: the starting coins, less the 10-coin price, plus the 5-coin income.
            // The cloud is removed once paid.
            Assert.Equal(coins - 10 + 5, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Null(GameObject.Find("UIRoot/Windows/GameUI/BusinessClouds/Cloud(Clone)"));
            AssertNoExceptions();
        }

        // The chicken's food tab of the journal (opened as the pets' first-time guide opens it): the grain is bought with
        // coins, given to the chicken, and the chicken is fed once; the feeding counts toward its reward and is saved.
        [Fact]
        public void ChickenIsFedWithGrainBoughtInTheJournal()
        {
            const string feeds = "UIRoot/Windows/GameUI/Childs/Journal/Tabs/ChickoFood";
            EnterFarmPastTheIntro();
            // Sixty coins cover the grain's price of 50.
            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward> { new Match3Level.LevelReward { type = SoftCurrencyType.Coins, count = 60 } });
            var coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Assert.True(Program.Click("UIRoot/Windows/GameUI/JournalButton"));
            UnityHost.RunSeconds(1);
            // OpenChickoFoodTab(true) opens the food tab directly, as the pets' guide does; one
            // Step lets its elements build before their texts are read.
            UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenChickoFoodTab(true);
            UnityHost.Step();
            Assert.Equal("50", GameObject.Find(feeds + "/Feeds/Element(Clone)/Unlocked/Price/Text").GetComponent<TMPro.TMP_Text>().text);

            Assert.True(Program.Click(feeds + "/Feeds/Element(Clone)/Unlocked/Price"));
            // Checked straight after the click, with no host run in between, so the price must be
            // taken within the click itself.
            Assert.Equal(coins - 50, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            // Apply selects the bought grain, which enables the feed button: its Deactivated child
            // is absent before feeding and present again after it.
            Assert.True(Program.Click(feeds + "/Feeds/Element(Clone)/Bought/Apply"));
            Assert.NotNull(GameObject.Find(feeds + "/Feeds/Element(Clone)/Selected"));
            Assert.Null(GameObject.Find(feeds + "/FeedPanel/FeedButton/Deactivated"));
            Assert.True(Program.Click(feeds + "/FeedPanel/FeedButton"));
            UnityHost.RunSeconds(1);

            Assert.Equal(1, FeedingController.Instance.GetFeedTimes("Chicko"));
            Assert.NotNull(GameObject.Find(feeds + "/FeedPanel/Stages/Stage1"));
            Assert.NotNull(GameObject.Find(feeds + "/FeedPanel/FeedButton/Deactivated"));
            // The timer right after feeding reads one hour, or just under it if the clock has
            // ticked. The pattern accepts 01:00:00, and 59:ss with or without a leading 00:.
            Assert.Matches(@"^(01:00:00|(00:)?59:\d\d)$", GameObject.Find(feeds + "/FeedPanel/Timer").GetComponent<TMPro.TMP_Text>().text);
            var saved = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false).characterData.feedings;
            Assert.Equal(1, saved.Find(x => x.PetKey == "Chicko").FeedTimes);
            AssertNoExceptions();
        }

        // The farm's camera moves against a drag: one to the left takes Zone5 off screen, a shorter one back brings it on
        // again; the camera's place is kept in the save.
        [Fact]
        public void DragOnTheFarmMovesTheCamera()
        {
            EnterFarmPastTheIntro();
            var zone = GameObject.Find("BuildingZones/Zone5").transform.position;
            // A drag from (540, 960) to (240, 960), 300 pixels to the left, moves the camera right
            // past x 5, so Zone5 projects to a negative screen x.
            Program.Execute("drag 540 960 240 960 15");
            UnityHost.RunSeconds(2);
            Assert.True(CameraController.Instance.transform.position.x > 5);
            Assert.True(Camera.main.WorldToScreenPoint(zone).x < 0);

            // The return drag is 250 pixels, 50 short of the first, so the camera does not fully
            // come back; Zone5 must nevertheless be within the screen's width again.
            Program.Execute("drag 240 960 490 960 15");
            UnityHost.RunSeconds(2);
            Assert.InRange(Camera.main.WorldToScreenPoint(zone).x, 0, Screen.width);
            // Quitting and then running the host lets the game write its save. The saved camera
            // position must equal the live camera's.
            Application.Quit();
            UnityHost.Run(10);
            var saved = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false).userData.cameraPosition;
            Assert.True(saved.x > 1);
            Assert.Equal(CameraController.Instance.transform.position, saved);
            AssertNoExceptions();
        }

        // The Play button shows the next match-3 level's tasks; their play button loads the match-3 scene over the farm,
        // whose objects are hidden meanwhile.
        [Fact]
        public void PlayButtonOpensTheLevelTasksAndLoadsTheMatch3OverTheFarm()
        {
            EnterFarmPastTheIntro();

            Assert.True(Program.Click("UIRoot/Windows/GameUI/PlayButton"));
            UnityHost.RunSeconds(1);
            var tasks = UIMainController.Instance.GetWindow<UIMatch3TaskWindow>("TasksForLevel");
            Assert.True(tasks.IsWindowVisible());
            Assert.Equal("Level 1", tasks.LevelNum.text);
            Assert.True(Program.Click("UIRoot/Windows/GameUI/Childs/TasksForLevel/Panel/PlayButton"));
            // Six seconds let the match-3 scene load while the farm scene stays loaded, with the
            // match-3 one current.
            UnityHost.RunSeconds(6);

            Assert.True(SceneManager.GetSceneByName(Scenes.ToyToyScene).isLoaded);
            Assert.True(SceneManager.GetSceneByName(Scenes.LevelScene).isLoaded);
            Assert.Equal(Scenes.ToyToyScene, SceneLoader.Instance.CurrentSceneName);
            Assert.NotNull(GameObject.Find("ToyToyField"));
            Assert.Equal("12", HUDController.Instance.ProgressPanel.MovesCountLabel.text);
            Assert.Equal("0/6", HUDController.GetCollectPanelSlot(1).Counter.text);
            // GameObject.Find skips inactive objects, so a null here shows that the farm's
            // Locations object is inactive while the match-3 runs.
            Assert.Null(GameObject.Find("Locations"));
            Assert.False(UIMainController.Instance.GetWindow("TasksForLevel").IsWindowVisible());
            AssertNoExceptions();
        }

        // A bundle that the game server lists no parameters for fails its load and is not left as loading, so the loads
        // after it are not kept waiting.
        [Fact]
        public void BundleUnknownToTheServerIsNotLeftLoading()
        {
            EnterFarm();

            // The load of a bundle the server has no parameters for must end, as a failure, so
            // HasLoadingBundles turns false within RunUntil's limit of 900.
            AssetBundlesLoader.Instance.LoadAssetBundle("loc9_rep_sprites_hd");

            Assert.True(UnityHost.RunUntil(() => !AssetBundlesLoader.Instance.HasLoadingBundles, 900));
        }
    }
}
