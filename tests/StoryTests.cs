/*
 * Drives the running game through UI clicks, taps and timed frame runs to check the story after
 * the first day: day 2's quests, the chapter 2 switch, the name kept across restarts, the horse's
 * feeding step, the animal areas and the journal's tabs. The helpers build on one another in a set
 * order (PlayIntoDayTwo, then FinishTheFence, then the reward popup's collect, then
 * PaintTheSignboard and PlayDayTwoToItsEnd), and each expects the screen the previous one left
 * open. All state lives in the game's singletons (GameController, QuestSystem, UIMainController,
 * FeedingController and others), which the tests read directly after each step. Click, Dialogue,
 * Restart, EnterFarmPastTheIntro and AssertNoExceptions come from StartedGame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Quests;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The story past the first day: days, chapters and the next location, the name asked in a cutscene, the journal's
    // pages, the event and animal-area packs.
    public class StoryTests : StartedGame
    {
        /// <summary>
        /// Path prefix of the journal window; tab buttons, tab pages and quest elements are found
        /// by appending their names to it.
        /// </summary>
        private const string Journal = "UIRoot/Windows/GameUI/Childs/Journal";

        /// <summary>
        /// Grants currency by reporting a finished match-3 level with one reward of the given type
        /// and count, so the grant goes through the level-reward path and shows up in GetCurrency.
        /// </summary>
        private static void GiveCurrency(SoftCurrencyType type, int count)
        {
            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward> { new Match3Level.LevelReward { type = type, count = count } });
        }

        /// <summary>
        /// Opens the journal, waits a second for it, and clicks a button under the quest element
        /// named by id in the Quests tab. The default "Price(Clone)" button is the one used for
        /// star-priced quests here; "Money" is used where a quest is paid in coins. The 3-second
        /// run lets the quest's cutscene or dialogue start. The journal is not closed here.
        /// </summary>
        private static void BuyQuest(string id, string button = "Price(Clone)")
        {
            Click("UIRoot/Windows/GameUI/JournalButton");
            UnityHost.RunSeconds(1);
            Click(Journal + "/Tabs/Quests/List/Elements/" + id + "/ButtonPanel/" + button);
            UnityHost.RunSeconds(3);
        }

        // Day 1 ends with the signboard; day 2's fence quest, paid in coins, starts with a cutscene that asks the player's
        // name. Returns the coins held before it was paid.
        private static int PlayIntoDayTwo(string name)
        {
            EnterFarmPastTheIntro();
            // One star is enough to buy q2, whose dialogue is then accepted.
            GiveCurrency(SoftCurrencyType.Stars, 1);
            BuyQuest("q2");
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(3);
            GiveCurrency(SoftCurrencyType.Coins, 10);
            // Read after the 10-coin grant, so the returned balance is the one just before q4 is
            // paid; the chapter test asserts q4 takes it to coins - 10.
            var coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            BuyQuest("q4", "Money");
            // The name is typed into the cutscene's input field through the host's type command
            // and then submitted.
            Program.Execute("type UIRoot/Windows/UserInput/Panel/InputField " + name);
            Click("UIRoot/Windows/UserInput/Panel/SubmitButton");
            // The 5-second run lets the cutscene go on to the greeting dialogue, which the name
            // test reads straight after this returns.
            UnityHost.RunSeconds(5);
            return coins;
        }

        // The greeting, then the fence's dialogue and the chicken yard's reward popup.
        private static void FinishTheFence()
        {
            // Two accepts, each with a 3-second wait: the first closes the greeting, the second
            // the fence's dialogue. The area reward popup is left open and callers must collect it
            // themselves.
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(3);
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(3);
        }

        // The signboard's paint (q3): a skin picked, its hour sped up with coins, then a tap on the finished signboard.
        private static void PaintTheSignboard()
        {
            // The star pays q3; the 60 coins cover the speed-up popup's price, which the accept at
            // the end of this method pays.
            GiveCurrency(SoftCurrencyType.Stars, 1);
            GiveCurrency(SoftCurrencyType.Coins, 60);
            BuyQuest("q3");
            // The skin element is a cloned child, so its accept button is found by type and
            // invoked directly instead of clicked by path.
            UIMainController.Instance.GetWindow("CustomizeBuilding").GetComponentInChildren<UICustomizeBuildingElement>().acceptButton.onClick.Invoke();
            UnityHost.RunSeconds(1);
            // The first tap, with the paint under way, opens the speed-up popup; the second, after
            // the speed-up, taps the finished signboard.
            TapTheSignboard();
            Click("UIRoot/Windows/SpeedUpPopup/Panel/AcceptButton");
            UnityHost.RunSeconds(1);
            TapTheSignboard();
        }

        private static void TapTheSignboard()
        {
            // The signboard's world position is turned into screen coordinates through the main
            // camera, so the tap lands on it wherever the camera is.
            var signboard = Camera.main.WorldToScreenPoint(GameObject.Find("Locations/L1_Signboard").transform.position);
            // Invariant formatting keeps a dot as the decimal point, so a coordinate such as 512.5
            // is never written as 512,5 under another culture.
            Program.Execute(FormattableString.Invariant($"tap {signboard.x} {signboard.y}"));
            UnityHost.RunSeconds(1);
        }

        // Day 2 with the fence mended and the chicken yard's reward collected.
        private static void PlayIntoDayTwoPastTheFence()
        {
            // Uses the same name as the other tests, then collects the chicken yard's area reward
            // left open by FinishTheFence.
            PlayIntoDayTwo("Anna");
            FinishTheFence();
            Click("UIRoot/Windows/AreaRewardPopup/Panel/CollectButton");
            UnityHost.RunSeconds(5);
        }

        // The signboard painted and the journey bought: chapter 2's arrival, its reward mails and the friends' tutorial.
        private static void PlayDayTwoToItsEnd()
        {
            // PaintTheSignboard spends its own star, so the 2 stars granted next are exactly what
            // q5 needs; the chapter test shows q5 refused without them.
            PaintTheSignboard();
            GiveCurrency(SoftCurrencyType.Stars, 2);
            BuyQuest("q5");
            UnityHost.RunSeconds(5);
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(3);
            // The two reward popups, the location screenshot and the friends tutorial are
            // dismissed in the order they appear; the method ends with the journal open on its
            // friends tab.
            Click("UIRoot/Windows/GameUI/Popups/MultiRewardPopup/Panel/CollectButton");
            UnityHost.RunSeconds(3);
            Click("UIRoot/Windows/GameUI/Popups/ChapterCompleteRewardPopup/ContinueButton");
            UnityHost.RunSeconds(6);
            Click("UIRoot/Windows/LocationScreenPopup/Panel/ContinueButton");
            UnityHost.RunSeconds(3);
            Click("UIRoot/Windows/GameFUE/FUEObjects/FUEObjectJournalFriends(Clone)/Stage1/FriendsTabButton");
            UnityHost.RunSeconds(2);
        }

        /// <summary>
        /// Clicking happens as soon as this is called, but Select is lazy, so the quest names are
        /// read only when the result is enumerated. Callers that compare across a restart take a
        /// ToList snapshot first. The journal is left open.
        /// </summary>
        private static IEnumerable<string> JournalQuests()
        {
            Click("UIRoot/Windows/GameUI/JournalButton");
            UnityHost.RunSeconds(1);
            return UIMainController.Instance.GetWindow("Journal").GetComponentsInChildren<UIQuestElement>().Select(e => e.name);
        }

        [Fact]
        public void AnimalAreaUnlockedByAQuestPaysItsRewardAndPlaysItsQuestsAndLevel()
        {
            PlayIntoDayTwo("Anna");
            FinishTheFence();

            // The chicken yard's reward popup shows 20 coins.
            var reward = UIMainController.Instance.GetWindow<UIAreaRewardPopup>("AreaRewardPopup");
            Assert.True(reward.IsWindowVisible());
            Assert.Equal("20", reward.currencyItem.text.text);
            // Read before collecting, so the balance after the collect is coins + 20.
            var coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Click("UIRoot/Windows/AreaRewardPopup/Panel/CollectButton");
            UnityHost.RunSeconds(5);
            Assert.Equal(coins + 20, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));

            Click("Locations/Location1/ChickenYard");
            UnityHost.RunSeconds(1);
            var area = UIMainController.Instance.GetWindow<UIAnimalAreaWindow>("AnimalArea");
            Assert.True(area.IsWindowVisible());
            Assert.Equal("Chicken yard", area.DayNumberText.text);
            Assert.Equal("Build a coop", Assert.Single(area.GetComponentsInChildren<UIQuestElement>()).questTitle.text);
            Click("UIRoot/Windows/AnimalArea/CloseButton");
            UnityHost.RunSeconds(1);

            Click("UIRoot/Windows/GameUI/JournalButton");
            UnityHost.RunSeconds(1);
            Click(Journal + "/TabButtons/AnimalAreas");
            Click(Journal + "/Tabs/AnimalAreas/Element(Clone)");
            // The area's level reads 0/10 before its first quest.
            Assert.Equal("0/10", GameObject.Find(Journal + "/Tabs/AnimalJournal/AnimalPart/Level").GetComponent<TMPro.TMP_Text>().text);
            Click(Journal + "/Tabs/AnimalJournal/List/Elements/a1/ButtonPanel/Money");
            UnityHost.RunSeconds(3);
            Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("a1").Status);
            // The 20 collected minus a1's coin price leaves coins + 15, so a1 costs 5 coins.
            Assert.Equal(coins + 15, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(3);

            Click("Locations/Location1/ChickenYard");
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/AnimalArea/Panel/PlayButton");
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/GameUI/Childs/TasksForLevel/Panel/PlayButton");
            UnityHost.RunSeconds(10);
            // Playing from the area loads a match-3 level of the Area type with 15 moves.
            Assert.Equal(Match3Engine.Match3Type.Area, Match3Engine.LevelLoadController.Match3Type);
            Assert.Equal("15", HUDController.Instance.ProgressPanel.MovesCountLabel.text);
            AssertNoExceptions();
        }

        // The horse arrives in the Spring pack's cutscene, played while the signboard's paint dries, with Alice's phrase in a
        // bubble and the flowerbed planted, and its step: the journal's pets, the horse, its food tab, the hay (the step's gift)
        // picked and given; the horse's wardrobe unlocked and its feed timer kept after a restart; the paint keeps its timer.
        [Fact]
        public void HorseArrivesWithItsStepThatFeedsIt()
        {
            // Prefix of the horse tutorial's stages; each stage's button is appended to it.
            const string fue = "UIRoot/Windows/GameFUE/FUEObjects/open_feed_horse(Clone)/";
            var log = new List<string>();
            // Every log message is kept so the test can later check for pathfinder lines and
            // bundle-load failures.
            Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);
            PlayIntoDayTwoPastTheFence();
            GiveCurrency(SoftCurrencyType.Stars, 1);
            // q3 is bought without PaintTheSignboard's coins, and the speed-up popup is closed, so
            // the paint stays under way while e1 plays.
            BuyQuest("q3");
            UIMainController.Instance.GetWindow("CustomizeBuilding").GetComponentInChildren<UICustomizeBuildingElement>().acceptButton.onClick.Invoke();
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/SpeedUpPopup/Panel/CloseButton");
            BuyQuest("e1", "Money");
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(3);
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            var bubbles = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").bubbles;
            // Runs until a bubble says "Flowers!", with 1800 as the limit passed to RunUntil;
            // false fails the test.
            Assert.True(UnityHost.RunUntil(() => bubbles.GetComponentsInChildren<UIDialogueBubble>().Any(b => b.dialogueTextElement.text == "Flowers!"), 1800));
            // 60 seconds lets the cutscene finish planting the flowerbed.
            UnityHost.RunSeconds(60);
            Assert.Equal("L1_Flowerbed_flowers", GameController.Instance.Locations.GetBuildingByName("L1_Flowerbed").CurrentSkin);
            Assert.True(GameObject.Find("Locations/L1_Flowerbed/L1_Flowerbed_flowers").activeSelf);

            Assert.Equal("The horse is here, and hungry. Open the journal!", UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE").textElement.text);
            // The tutorial's stages are clicked in order, one second apart, ending with the hay
            // picked in the horse's food tab.
            foreach (var step in new[] { "Stage1/JournalButton", "Stage2/PetsTab", "Stage3/Horse", "Stage4/Gift", "Stage5/FoodTab", "Stage6/Feed" })
            {
                Click(fue + step);
                UnityHost.RunSeconds(1);
            }
            Assert.NotNull(GameObject.Find(Journal + "/Tabs/HorseFood/Feeds/Element(Clone)/Selected"));
            Click(fue + "Stage7/FeedButton");
            UnityHost.RunSeconds(1);
            // Feeding through the tutorial counts as one feed.
            Assert.Equal(1, FeedingController.Instance.GetFeedTimes("Horse"));
            Assert.False(UIMainController.Instance.GetWindow("GameFUE").IsWindowVisible());

            // The wardrobe's skin, bought with coins and put on, shows on the horse on the farm and is kept after a restart.
            GiveCurrency(SoftCurrencyType.Coins, 250);
            // Read after the 250-coin grant; the skin's price is 250, so buying it brings the
            // balance back to what it was before the grant.
            var coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Click(Journal + "/TabButtons/Wardrobe");
            // One frame lets the wardrobe tab build its elements before they are searched.
            UnityHost.Step();
            var white = UnityEngine.Object.FindObjectsOfType<UICharacterCustomizationElement>().First(e => e.Origin.key == "HorseWhite").transform;
            Assert.Equal("250", white.Find("Unlocked/Price/Text").GetComponent<TMPro.TMP_Text>().text);
            white.Find("Unlocked/Price").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.Equal(coins - 250, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            // The Apply button sits under Bought, which only exists once the skin has been paid
            // for.
            white.Find("Bought/Apply").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            UnityHost.Step();
            Assert.True(white.Find("Applied").gameObject.activeSelf);
            var horse = GameController.Instance.GetCharacterByName("Horse").transform;
            // Applying the skin switches the farm horse's child objects: HorseWhite on, HorseBrown
            // off.
            Assert.True(horse.Find("HorseWhite").gameObject.activeSelf);
            Assert.False(horse.Find("HorseBrown").gameObject.activeSelf);

            // The signboard's paint, under way while e1 played, keeps its timer and its speed-up.
            Assert.Equal(Building.State.Building, GameController.Instance.Locations.GetBuildingByName("L1_Signboard").CurrentState);
            Click(Journal + "/CloseButton");
            TapTheSignboard();
            // The signboard still under construction opens the speed-up popup when tapped.
            Assert.True(UIMainController.Instance.GetWindow("SpeedUpPopup").IsWindowVisible());
            Assert.DoesNotContain(log, line => line.StartsWith("[WaypointPathfinder]"));

            Restart();
            // After the restart the spotted skin is unlocked but not bought, and the white one
            // stays bought and applied.
            Assert.Equal(Shop.Status.unlocked, Shop.ShopController.Instance.GetShopItemByKey("HorseSpotted").status);
            Assert.Equal(Shop.Status.bought, Shop.ShopController.Instance.GetShopItemByKey("HorseWhite").status);
            Assert.True(CharactersCustomizationController.Instance.IsSkinApplied("HorseWhite"));
            Click("UIRoot/Windows/GameUI/JournalButton");
            UnityHost.RunSeconds(1);
            Click(Journal + "/TabButtons/HorseFood");
            UnityHost.Step();
            // The feed button is deactivated and the timer matches 0[12]:mm:ss, so anything from
            // 01:00:00 to 02:59:59 passes.
            Assert.NotNull(GameObject.Find(Journal + "/Tabs/HorseFood/FeedPanel/FeedButton/Deactivated"));
            Assert.Matches(@"^0[12]:\d\d:\d\d$", GameObject.Find(Journal + "/Tabs/HorseFood/FeedPanel/Timer").GetComponent<TMPro.TMP_Text>().text);
            Assert.DoesNotContain(log, line => line.StartsWith("Cant load bundle asset") && line.Contains("CharacterActions"));
            AssertNoExceptions();
        }

        // Day 2's fence is paid in coins (the event pack's quest too), its last quest in stars: short of them the journal
        // closes (the NotEnoughKeys child of GameUI); with them the day's end switches to chapter 2 at location 2, whose
        // bundles load while location 1's unload, and Alice finds her chapter's character actions.
        [Fact]
        public void DayTwosLastQuestSwitchesToChapterTwoAndLoadsTheNextLocation()
        {
            // The test user makes the share later in this test post as that user.
            Facebook.Unity.FB.SetTestUser("1001");
            var log = new List<string>();
            Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);
            var coins = PlayIntoDayTwo("Anna");
            // q4, paid in coins, cost 10.
            Assert.Equal(coins - 10, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.NotNull(GameObject.Find("Locations/Location1/Meadow").GetComponent<SpriteRenderer>());
            Assert.Equal(1, GameObject.Find("Locations/Location1/Well").transform.childCount);
            Assert.Equal(0, GameObject.Find("Locations/Location2/Barn").transform.childCount);
            // On day 2 location 1's sprites are in use, location 2's barn is still empty, and
            // location 2's bundle is already loaded.
            Assert.True(AssetBundlesLoader.Instance.IsAssetBundleLoaded("loc2_rep_sprites_hd"));
            FinishTheFence();
            Click("UIRoot/Windows/AreaRewardPopup/Panel/CollectButton");
            UnityHost.RunSeconds(5);

            BuyQuest("e1", "Money");
            // coins - 10 after q4, + 20 from the area reward, - 5 for e1 gives coins + 5.
            Assert.Equal(coins + 5, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal("Spring is here: the flowers are planted!", UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue").dialogueTextElement.text);
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(3);
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(60);
            Assert.Equal("L1_Signboard_repaired", GameController.Instance.Locations.GetBuildingByName("L1_Signboard").CurrentSkin);
            // PaintTheSignboard spends the only star given, so the q5 purchase below has no stars
            // to pay with.
            PaintTheSignboard();

            BuyQuest("q5");
            // Without stars q5 stays available, the journal closes and NotEnoughKeys opens
            // instead.
            Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("q5").Status);
            Assert.False(UIMainController.Instance.GetWindow("Journal").IsWindowVisible());
            Assert.True(UIMainController.Instance.GetWindow("NotEnoughKeys").IsWindowVisible());
            Click("UIRoot/Windows/GameUI/Childs/NotEnoughKeys/Panel/CloseButton");
            UnityHost.RunSeconds(1);

            GiveCurrency(SoftCurrencyType.Stars, 2);
            BuyQuest("q5");
            UnityHost.RunSeconds(5);

            // The chapter switches from training to 2.
            Assert.Equal("2", QuestSystem.Instance.CurrentChaperId);
            Assert.Equal("training", QuestSystem.Instance.PrevChaperId);
            Assert.NotNull(GameObject.Find("Locations/Location2/Valley").GetComponent<SpriteRenderer>());
            Assert.Equal(1, GameObject.Find("Locations/Location2/Barn").transform.childCount);
            Assert.Null(GameObject.Find("Locations/Location1/Meadow").GetComponent<SpriteRenderer>());
            // Location 2's sprites and barn appear; location 1's sprite renderer and its bundle
            // are gone.
            Assert.False(AssetBundlesLoader.Instance.IsAssetBundleLoaded("loc1_def_sprites_hd"));
            var dialogue = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            Assert.Equal("Welcome to the valley! A new farm waits for us.", dialogue.dialogueTextElement.text);
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(3);

            // The new chapter's first day and the finished location pay their reward mails; the location's screenshot follows,
            // shared as a Facebook photo.
            coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Click("UIRoot/Windows/GameUI/Popups/MultiRewardPopup/Panel/CollectButton");
            UnityHost.RunSeconds(3);
            Click("UIRoot/Windows/GameUI/Popups/ChapterCompleteRewardPopup/ContinueButton");
            UnityHost.RunSeconds(6);
            Assert.Equal(coins + 1050, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            var screenshot = UIMainController.Instance.GetWindow<UILocationScreenshotPopup>("LocationScreenPopup");
            // The screenshot's texture is as wide as the screen.
            Assert.Equal(Screen.width, screenshot.mailImage.sprite.texture.width);
            Click("UIRoot/Windows/LocationScreenPopup/Panel/ShareButton");
            UnityHost.RunSeconds(3);
            // The share is checked through the log line of the photo post.
            Assert.Contains(log, line => line.StartsWith("[PostImage] me/photos Successful!"));

            // The valley's tutorial opens the journal and points at the friends' tab, where the journal stays open.
            Assert.True(UIMainController.Instance.GetWindow("GameFUE").IsWindowVisible());
            Click("UIRoot/Windows/GameFUE/FUEObjects/FUEObjectJournalFriends(Clone)/Stage1/FriendsTabButton");
            UnityHost.RunSeconds(2);
            Assert.False(UIMainController.Instance.GetWindow("GameFUE").IsWindowVisible());
            var journal = UIMainController.Instance.GetWindow("Journal");
            Assert.True(journal.transform.Find("TabButtons/Friends").GetComponent<UnityEngine.UI.Toggle>().isOn);
            Assert.True(journal.IsWindowVisible());
            Assert.DoesNotContain(log, line => line.StartsWith("Cant load bundle asset") && line.Contains("CharacterActions"));
            AssertNoExceptions();
        }

        // The fence's cutscene asks the player's name and greets with it. A restart on day 2 keeps the name, the friend the
        // cutscene unlocked (the friends page shows him) and the open quests (q3 not yet bought); one in chapter 2 keeps its
        // open quest too.
        [Fact]
        public void NameFriendAndOpenQuestsAreKeptAcrossRestartsOnDayTwoAndInChapterTwo()
        {
            PlayIntoDayTwo("Anna");
            var dialogue = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            // The greeting uses the typed name.
            Assert.Equal("Nice to meet you, Anna! My friend Bob will help us mend the fence.", dialogue.dialogueTextElement.text);
            FinishTheFence();
            Click("UIRoot/Windows/AreaRewardPopup/Panel/CollectButton");
            UnityHost.RunSeconds(5);
            // Snapshot before the restart; Assert.Equal below compares the names in order.
            var open = JournalQuests().ToList();
            Assert.Contains("q3", open);
            Restart();
            Assert.Equal("Anna", GameController.Instance.GetUserInput("name"));
            // The restart keeps day 2 of the current chapter.
            Assert.Equal(2, QuestSystem.Instance.GetCurrentChapter().CurrentDayId);
            Assert.Equal(open, JournalQuests());
            Click(Journal + "/TabButtons/Friends");
            Assert.Equal("Bob", GameObject.Find(Journal + "/Tabs/Friends/Element(Clone)").GetComponent<UIJournalFriend>().textElement.text);
            Click(Journal + "/CloseButton");
            PlayDayTwoToItsEnd();
            // Closes the journal left open by PlayDayTwoToItsEnd's friends tutorial before reading
            // the quests again.
            Click(Journal + "/CloseButton");
            open = JournalQuests().ToList();
            Assert.Contains("c2q2", open);
            Restart();
            Assert.Equal(open, JournalQuests());
            AssertNoExceptions();
        }

        // A random bubble read from a stage's XML says one of its texts over its character.
        [Fact]
        public void RandomBubbleTextReadFromXmlSaysOneOfItsTexts()
        {
            EnterFarmPastTheIntro();
            // A stage is built directly and fed XML, without any cutscene around it.
            var stage = new Assets.Scripts.Cutscene.ActionStage();
            var xml = "<stage><action type=\"randomshowbubbletext\"><character>Alice</character><text>e1.Bubble</text><text>e1.Next</text><duration>5</duration></action></stage>";

            // ReadXML reports true when the stage is read; the action queue then holds the random
            // bubble action first.
            Assert.True(stage.ReadXML(System.Xml.XmlReader.Create(new System.IO.StringReader(xml)), new Quest(), "bubble"));
            stage.ActionQueue[0].Start();

            var bubbles = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").bubbles;
            // The text is picked at random, so either of the two texts is accepted.
            Assert.Contains(bubbles.GetComponentsInChildren<UIDialogueBubble>(), b => b.dialogueTextElement.text == "Flowers!" || b.dialogueTextElement.text == "The valley waits for us!");
            AssertNoExceptions();
        }

        // Each journal tab shows its own page and hides the others.
        [Fact]
        public void JournalTabsShowOnlyTheirOwnPage()
        {
            EnterFarmPastTheIntro();
            Click("UIRoot/Windows/GameUI/JournalButton");
            UnityHost.RunSeconds(1);
            var pages = GameObject.Find(Journal + "/Tabs").transform;
            // Eight tab names; Quests is clicked last.
            foreach (var tab in new[] { "StoryPhotos", "Friends", "HistoryPhotos", "AnimalAreas", "Business", "Shop", "Pets", "Quests" })
            {
                Click(Journal + "/TabButtons/" + tab);
                // After each click exactly one page under Tabs is active, and its name equals the
                // tab's.
                Assert.Equal(new[] { tab }, pages.Cast<Transform>().Where(page => page.gameObject.activeSelf).Select(page => page.name));
            }
            AssertNoExceptions();
        }
    }
}
