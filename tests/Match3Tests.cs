/*
 * Drives the match-3 scene through the inputs a player uses, then checks the HUD, the windows, the
 * field and the saved progress. Each test enters through EnterMatch3, which sets the save's level
 * and clicks through the farm and the task window. Level 1 tests then clear the tutorial with
 * PlayTutorial before playing freely. Every tap goes through Tap, which turns a slot's world
 * position into a screen point for the start's "tap" command and then runs two seconds of game
 * time. Win and RunOutOfMoves are shared setups for the end of a level, and later tests carry on
 * from where they stop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Core;
using Host;
using Match3Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // The match-3 scene entered as the player enters it: Start on the start screen, the farm's first dialogue, the farm's
    // Play button, the level's task window and its Play button. Level 1 (st001) is laid out for its tutorial: a pair of
    // colour 1 at (3,3)-(3,4), four of colour 1 at the bottom left, five of colour 2 at the bottom right, small groups of
    // colours 0 and 3 in the top row, the rest in colours 0 and 3 with no group; goals: 6 of colour 1, 5 of colour 2; 12 moves.
    public class Match3Tests : StartedGame
    {
        /// <summary>
        /// xUnit builds a new instance for each Fact, so this runs before every test and each one
        /// starts from the same seed.
        /// </summary>
        public Match3Tests()
        {
            UnityEngine.Random.seed = 3; // new chips fall in random colours: one seed, repeatable runs
        }

        /// <summary>
        /// Looked up on each access rather than cached, so it always reads the HUD of the scene now
        /// loaded.
        /// </summary>
        private static UILevelProgressPanel Hud
        {
            get { return HUDController.Instance.ProgressPanel; }
        }

        /// <summary>
        /// The counter reads collected/needed for a colour id, e.g. "2/6" for colour 1 once the
        /// tutorial pair is blasted.
        /// </summary>
        private static string Goal(int colour)
        {
            return HUDController.GetCollectPanelSlot(colour).Counter.text;
        }

        /// <summary>
        /// x is the column and y the row, with y 0 at the bottom: once the group beneath is
        /// blasted, the chip at (0,2) is expected at (0,0).
        /// </summary>
        private static Chip ChipAt(int x, int y)
        {
            return FieldAssistant.main.GetSlot(x, y).GetChip();
        }

        private static T Window<T>(string name) where T : UIBaseWindow
        {
            return UIMainController.Instance.GetWindow<T>(name);
        }

        // A tap at the slot's place on the screen, through the start's input and the field camera.
        internal static void Tap(int x, int y)
        {
            // The field camera maps the slot's world position to the screen point where a real
            // touch would land.
            var p = FieldCamera.WorldToScreenPoint(FieldAssistant.main.GetSlot(x, y).transform.position);
            // Invariant culture keeps the decimal point a dot in the command text, whatever the
            // machine's locale.
            Program.Execute(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
            // Gives the blast, the fall and the refill time to play before the caller reads the
            // field or the HUD.
            UnityHost.RunSeconds(2);
        }

        private void EnterMatch3(params string[] taskWindowClicks)
        {
            EnterMatch3(1, taskWindowClicks);
        }

        // A player at the given level (the save's progress), past the first dialogue on the farm.
        private void EnterMatch3(int level, params string[] taskWindowClicks)
        {
            EnterFarmPastTheIntro();
            // Set before the Play click, so the level the task window opens is this one: 9 gives
            // the level whose goal reads "1/30".
            StorageController.Instance.Progress.Match3Level = level;
            Click("UIRoot/Windows/GameUI/PlayButton");
            UnityHost.RunSeconds(1);
            // Clicked in the order given inside the task window, e.g. "Panel/Boosters/BoosterA"
            // picks the pre-level booster before Play.
            foreach (var path in taskWindowClicks)
            {
                Click("UIRoot/Windows/GameUI/Childs/TasksForLevel/" + path);
            }
            Click("UIRoot/Windows/GameUI/Childs/TasksForLevel/Panel/PlayButton");
            // Ten seconds for the scene to load and the field to fill; in level 1 the tutorial's
            // first popup is up by then.
            UnityHost.RunSeconds(10);
        }

        // Level 1's tutorial: the highlighted pair, then the goals and the moves, each popup tapped away.
        internal static void PlayTutorial()
        {
            // The highlighted pair: one move, and colour 1 goes to 2/6.
            Tap(3, 3);
            // The first click takes away the goals popup and the second, three seconds later, the
            // moves popup; the field is free only after both.
            Click("UIRoot/Windows/FUEPopup");
            UnityHost.RunSeconds(3);
            Click("UIRoot/Windows/FUEPopup");
            UnityHost.RunSeconds(3);
        }

        [Fact]
        public void TutorialLetsOnlyItsPairBeTappedUntilItsPopupsAreTappedAway()
        {
            EnterMatch3();
            var popup = Window<UIMatch3FUEWindow>("FUEPopup");
            Assert.True(popup.IsWindowVisible());
            Assert.Equal("Tap two or more matching fruits next to each other to blast them!", popup.textElement.text);

            // A tap away from the highlighted pair is ignored, so the moves stay at 12.
            Tap(0, 0);
            Assert.Equal("12", Hud.MovesCountLabel.text);
            Tap(3, 3);
            Assert.Equal("11", Hud.MovesCountLabel.text);
            Assert.Equal("2/6", Goal(1));
            Assert.Equal("Collect all the fruits the task asks for.", popup.textElement.text);
            // The field stays locked while the goals popup is up, even after the pair has been
            // played.
            Tap(0, 0);
            Assert.Equal("11", Hud.MovesCountLabel.text);

            Click("UIRoot/Windows/FUEPopup");
            UnityHost.RunSeconds(3);
            Click("UIRoot/Windows/FUEPopup");
            UnityHost.RunSeconds(3);
            Assert.False(popup.IsWindowVisible());
            // With both popups gone, the bottom-left four of colour 1 can be tapped, which is the
            // third move.
            Tap(0, 0);
            Assert.Equal("10", Hud.MovesCountLabel.text);
            AssertNoExceptions();
        }

        [Fact]
        public void TappedGroupBlastsTheChipsAboveFallAndNewOnesFillTheTop()
        {
            EnterMatch3();
            PlayTutorial();
            // Taken before the tap, so the checks below compare object identity and prove these
            // chips fell rather than new ones being made.
            var above = new[] { ChipAt(0, 2), ChipAt(1, 2) };

            Tap(0, 0);

            Assert.Same(above[0], ChipAt(0, 0));
            Assert.Same(above[1], ChipAt(1, 0));
            // The refill leaves no empty slot anywhere on the field.
            Assert.All(FieldAssistant.main.allSlots, slot => Assert.NotNull(slot.GetChip()));
            Assert.Equal("10", Hud.MovesCountLabel.text);
            // 2 from the tutorial pair plus the 4 blasted here make 6/6.
            Assert.Equal("6/6", Goal(1));
            AssertNoExceptions();
        }

        [Fact]
        public void GroupOfFiveMakesABombThatExplodesItsLineWhenTapped()
        {
            EnterMatch3();
            PlayTutorial();

            // The five of colour 2 leave one powerup chip in the tapped slot and complete that
            // goal.
            Tap(4, 0);
            var bomb = ChipAt(4, 0);
            Assert.NotEqual(Chip.PowerupType.None, bomb.powerup);
            Assert.Equal("5/5", Goal(2));
            // Making the bomb leaves the energy bar empty; only its explosion fills it.
            Assert.Equal(0f, HUDController.GetEnergyBar().Value);

            // Tapping the bomb sets it off and costs a move: 11 after the tutorial, 10 after the
            // five, 9 now.
            Tap(4, 0);

            // No powerup chip is left anywhere after the explosion.
            Assert.DoesNotContain(FieldAssistant.main.allChips, chip => chip.powerup != Chip.PowerupType.None);
            Assert.True(HUDController.GetEnergyBar().Value > 0f);
            Assert.Equal("9", Hud.MovesCountLabel.text);
            AssertNoExceptions();
        }

        /// <summary>
        /// Finishes both goals: the pair and the four make 6/6 of colour 1, the five make 5/5 of
        /// colour 2. Twenty seconds let the win sequence end.
        /// </summary>
        private void Win()
        {
            EnterMatch3();
            PlayTutorial();
            Tap(0, 0);
            Tap(4, 0);
            UnityHost.RunSeconds(20);
        }

        // The win's analytics (RanchoBlastAnalyticsController) reach the services beside it in GameStart: DevToDev and AppsFlyer.
        [Fact]
        public void CollectingAllGoalsShowsLevelCompleteAndPaysTheReward()
        {
            // Cleared first, so the checks below see only events this win sends.
            DevToDev.Analytics.Events.Clear();
            AppsFlyer.Events.Clear();
            Win();

            var window = Window<UILevelCompleteWindow>("LevelComplete");
            Assert.True(window.IsWindowVisible());
            Assert.Equal("Level complete!", string.Concat(window.CompleteText.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text)));
            // At least 50 coins paid for the win.
            Assert.True(GameController.Instance.GetCurrency(SoftCurrencyType.Coins) >= 50);
            // The saved match-3 level moves from 1 to 2.
            Assert.Equal(2, GameController.Instance.GetMatch3Level());
            Assert.Contains(DevToDev.Analytics.Events, e => e.Key == "level_setup");
            Assert.Contains(AppsFlyer.Events, e => e.Key == "coins_received");
            AssertNoExceptions();
        }

        [Fact]
        public void ContinueOnLevelCompleteReturnsToTheFarm()
        {
            Win();

            Click("UIRoot/Windows/LevelComplete/ContinueButton");
            UnityHost.RunSeconds(10);

            // The match-3 scene is unloaded and the farm's scene is current again, with its
            // locations shown and the blast canvas off.
            Assert.False(SceneManager.GetSceneByName(Scenes.ToyToyScene).isLoaded);
            Assert.Equal(Scenes.LevelScene, SceneLoader.Instance.CurrentSceneName);
            Assert.True(GameObject.Find("Locations").activeInHierarchy);
            Assert.False(BlastCanvas.Instance.gameObject.activeSelf);
            Assert.False(Window<UILevelCompleteWindow>("LevelComplete").IsWindowVisible());
            AssertNoExceptions();
        }

        // Taps groups of the colours no goal asks for (0 and 3) until the moves run out.
        private void RunOutOfMoves()
        {
            EnterMatch3();
            PlayTutorial();
            // 1000 coins for the later purchase of moves: less the 300 price leaves the 700 that
            // OutOfMovesOffersMovesForCoins checks.
            GameController.Instance.AddRewardCoins(1000, CurrencySource.Gift);
            while (SessionAssistant.MovesCount > 0)
            {
                // Slots holding a chip for which FindWayForSlot finds a way; these are taken as
                // the tappable ones.
                var slots = FieldAssistant.main.allSlots.Where(s => s.GetChip() != null && s.FindWayForSlot() != null).ToList();
                // Colours 0 and 3 first so the goals stay unfinished; colour 1 only when none of
                // those is left, and a powerup chip last.
                var slot = slots.FirstOrDefault(s => s.GetChip().id == 0 || s.GetChip().id == 3) ?? slots.FirstOrDefault(s => s.GetChip().id == 1)
                    ?? FieldAssistant.main.allSlots.FirstOrDefault(s => s.GetChip() != null && s.GetChip().powerup != Chip.PowerupType.None);
                Tap(slot.x, slot.y);
            }
            // Lets the out-of-moves window open after the last move.
            UnityHost.RunSeconds(5);
        }

        [Fact]
        public void OutOfMovesOffersMovesForCoins()
        {
            RunOutOfMoves();
            var window = Window<UIOutOfMovesWindow>("OutOfMoves");
            Assert.True(window.IsWindowVisible());
            // Five more moves are offered for 300 coins.
            Assert.Equal("300", window.CoinsCount.text);
            Assert.Equal("+5", window.MovesInBonusCount.text);
            // The window lists the unfinished colour 1 task against its total of 6.
            Assert.Contains(window.TaskItemsContainer.GetComponentsInChildren<UICollectTaskInfo>(), t => t.Id == 1 && t.Counter.text.EndsWith("/6"));

            Click("UIRoot/Windows/OutOfMoves/Panel/PlayButton");
            UnityHost.RunSeconds(3);

            Assert.False(window.IsWindowVisible());
            // 1000 given in RunOutOfMoves less the 300 paid.
            Assert.Equal(700, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            // The moves go from 0 to the 5 bought, and play goes on: one tap leaves 4.
            Assert.Equal("5", Hud.MovesCountLabel.text);
            Assert.True(FieldCamera.Instance.IsFieldShown);
            var group = FieldAssistant.main.allSlots.First(s => s.FindWayForSlot() != null);
            Tap(group.x, group.y);
            Assert.Equal("4", Hud.MovesCountLabel.text);
            AssertNoExceptions();
        }

        [Fact]
        public void GivingUpCostsALifeAndOffersToTryAgain()
        {
            RunOutOfMoves();
            // Hearts counted before giving up, to check that exactly one is taken.
            var hearts = GameController.Instance.GetHearts();

            // Closing the out-of-moves window gives up the level.
            Click("UIRoot/Windows/OutOfMoves/Panel/CloseButton");
            UnityHost.RunSeconds(2);

            Assert.Equal(hearts - 1, GameController.Instance.GetHearts());
            var tryAgain = Window<UITryLevelAgainWindow>("TryLevelAgain");
            Assert.True(tryAgain.IsWindowVisible());
            Assert.Equal("Level 1", tryAgain.LevelNum.text);

            Click("UIRoot/Windows/TryLevelAgain/Panel/RetryButton");
            UnityHost.RunSeconds(5);

            Assert.False(tryAgain.IsWindowVisible());
            // The retry starts level 1 again: 12 moves and colour 1 back at 0/6.
            Assert.Equal("12", Hud.MovesCountLabel.text);
            Assert.Equal("0/6", Goal(1));
            AssertNoExceptions();
        }

        // With unlimited lives on and no hearts left, giving up offers to try again, as the quit window does, and the retry
        // plays the level again.
        [Fact]
        public void GivingUpWithUnlimitedLivesAndNoHeartsOffersToTryAgain()
        {
            RunOutOfMoves();
            // No hearts left, but unlimited lives are added, so the retry runs even with zero
            // hearts.
            StorageController.Instance.Progress.Hearts = 0;
            GameController.Instance.AddUnlimitedLives(30);

            Click("UIRoot/Windows/OutOfMoves/Panel/CloseButton");
            UnityHost.RunSeconds(2);

            Assert.True(Window<UITryLevelAgainWindow>("TryLevelAgain").IsWindowVisible());
            Click("UIRoot/Windows/TryLevelAgain/Panel/RetryButton");
            UnityHost.RunSeconds(5);
            Assert.False(Window<UITryLevelAgainWindow>("TryLevelAgain").IsWindowVisible());
            Assert.Equal("12", Hud.MovesCountLabel.text);
            AssertNoExceptions();
        }

        [Fact]
        public void PreLevelBoosterChosenInTheTaskWindowPutsABombOnTheField()
        {
            // BoosterA in the task window picks the line bomb before Play.
            EnterMatch3("Panel/Boosters/BoosterA");
            Assert.Equal(1, GameController.Instance.GetBoosterCount(BoosterType.Bomb_line));
            PlayTutorial();
            UnityHost.RunSeconds(2);

            // The chosen booster appears on the field as a chip carrying a BombLine component.
            Assert.Contains(FieldAssistant.main.allChips, chip => chip.GetComponent<BombLine>() != null);
            Tap(0, 0);
            // The count falls from 1 to 0 once a move has been played.
            Assert.Equal(0, GameController.Instance.GetBoosterCount(BoosterType.Bomb_line));
            AssertNoExceptions();
        }

        // The HUD's boosters stay off through the first levels' tutorials; a player past them (level 9, no tutorial) uses them.
        [Fact]
        public void InLevelBoosterIsBoughtWithCoinsThenTakesTheTappedChip()
        {
            // Level 9 has no tutorial to clear before the HUD's boosters are used.
            EnterMatch3(9);
            GameController.Instance.AddRewardCoins(1000, CurrencySource.Gift);
            // The HUD lives under the blast canvas, so its object's name begins the path.
            var lasso = BlastCanvas.Instance.name + "/HUD/BoosterPanel/Lasso";

            Click(lasso);
            UnityHost.RunSeconds(1);
            var buy = Window<UIBuyBoosterWindow>("BuyBooster");
            Assert.True(buy.IsWindowVisible());
            // A lasso pack costs 300 coins: 1000 less 300 leaves 700, and the pack gives three
            // lassos.
            Assert.Equal("300", buy.CoinsCount.text);
            Click("UIRoot/Windows/BuyBooster/Panel/BuyButton");
            UnityHost.RunSeconds(1);
            Assert.Equal(700, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(3, GameController.Instance.GetBoosterCount(BoosterType.Lasso));

            // With lassos held, the same click now selects one instead of opening the buy window.
            Click(lasso);
            Assert.True(SessionAssistant.logic.IsBoosterSelected(BoosterType.Lasso));
            var target = FieldAssistant.main.allSlots.First(slot => slot.GetChip().id == 0);
            Tap(target.x, target.y);
            UnityHost.RunSeconds(2);

            // One lasso is spent and the booster is deselected; the chip it took counts toward
            // colour 0's goal, 1/30, and the moves read 20.
            Assert.Equal(2, GameController.Instance.GetBoosterCount(BoosterType.Lasso));
            Assert.False(SessionAssistant.logic.IsBoosterSelected(BoosterType.Lasso));
            Assert.Equal("1/30", Goal(0));
            Assert.Equal("20", Hud.MovesCountLabel.text);
            AssertNoExceptions();
        }

        [Fact]
        public void QuitFromTheHudCostsALifeAndReturnsToTheFarm()
        {
            EnterMatch3(9);
            // Hearts counted before quitting, to check that exactly one is taken.
            var hearts = GameController.Instance.GetHearts();

            Click(BlastCanvas.Instance.name + "/HUD/SettingsPanel/Quit");
            UnityHost.RunSeconds(5);
            Assert.True(Window<UIQuitMatch3Window>("QuitMatch3PopUp").IsWindowVisible());
            // Closing the quit popup gives up the level, which costs a heart and opens the
            // try-again window.
            Click("UIRoot/Windows/QuitMatch3PopUp/Panel/CloseButton");
            UnityHost.RunSeconds(3);
            Assert.Equal(hearts - 1, GameController.Instance.GetHearts());
            // Closing the try-again window instead of retrying returns to the farm.
            Click("UIRoot/Windows/TryLevelAgain/Panel/CloseButton");
            UnityHost.RunSeconds(10);

            Assert.False(SceneManager.GetSceneByName(Scenes.ToyToyScene).isLoaded);
            Assert.Equal(Scenes.LevelScene, SceneLoader.Instance.CurrentSceneName);
            Assert.False(Window<UITryLevelAgainWindow>("TryLevelAgain").IsWindowVisible());
            AssertNoExceptions();
        }
    }
}
