/*
 * Plays match-3 levels with screen taps computed from slot positions, choosing each tap from the
 * field's current state. Helpers find a slot's connected chips, check what they hold or touch, tap
 * the chosen slot, then let the host run. EnterLevel sets the stored match-3 progress and starts
 * that level from the farm's Play button. Win loops over field states, picking the next tap by a
 * priority order, until the level-complete window shows. Tests drive the field into a given loss
 * or tutorial step and assert on windows, task counters, hearts and coins. The constructor fixes
 * Unity's random seed.
 */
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
    // Levels 2 to 9 as a new player reaches them, and the windows of the ways to lose that they bring: a time limit (level 8),
    // a lizard that escapes (level 7), a timer bomb that goes off (level 5).
    public class Match3LevelsTests : StartedGame
    {
        public Match3LevelsTests()
        {
            // xUnit builds a new instance for each test, so every test starts from the same seed
            // and sees the same generated fields and groups from run to run.
            UnityEngine.Random.seed = 3;
        }

        private static T Window<T>(string name) where T : UIBaseWindow
        {
            return UIMainController.Instance.GetWindow<T>(name);
        }

        private static List<Slot> Group(Slot slot)
        {
            // A null from FindWayForSlot becomes an empty list, and slots without a chip are
            // dropped. The helpers treat a Count above 1 as a group a tap can blast.
            return (slot.FindWayForSlot() ?? new List<Slot>()).Where(s => s.GetChip() != null).ToList();
        }

        private static bool Holds(Slot slot, string chipType)
        {
            // The slot itself is added to its group, so a lone chip of the given type still
            // counts.
            return Group(slot).Concat(new[] { slot }).Any(s => s.GetChip() != null && s.GetChip().chipType == chipType);
        }

        // Taps the smallest group that does not hold the given kind of chip, and reports whether it took a move.
        private static bool TapGroupWithout(string chipType)
        {
            // Bomb chips and groups of fewer than two are skipped, and First throws when nothing
            // qualifies, failing the test. Comparing MovesCount before and after shows whether the
            // tap was taken as a move.
            var moves = SessionAssistant.MovesCount;
            Tap(FieldAssistant.main.allSlots.Where(s => s.GetChip() != null && Group(s).Count > 1 && !Holds(s, chipType) && s.GetChip().GetComponent<BombBase>() == null)
                .OrderBy(s => Group(s).Count).First());
            return moves != SessionAssistant.MovesCount;
        }

        // A blast in or next to a lock, blister, haystack, stone, honey or goods kit breaks it.
        private static bool Breaks(Slot slot)
        {
            // For each slot of the group, the four straight neighbours from straightSidesOffsets
            // and the slot itself are searched for a Lock, Blister, Block, Honey or GoodsKit
            // component. A null from GetSlot is skipped.
            return Group(slot).Any(s => Enumerable.Range(0, 4).Select(i => FieldAssistant.main.GetSlot(s.x + s.straightSidesOffsets[i, 0], s.y + s.straightSidesOffsets[i, 1])).Concat(new[] { s })
                .Any(n => n != null && n.GetComponentsInChildren<MonoBehaviour>().Any(m => m is Lock || m is Blister || m is Block || m is Honey || m is GoodsKit)));
        }

        private static void Tap(Slot slot)
        {
            // FieldCamera projects the slot to screen pixels, and InvariantCulture keeps a dot in
            // the tap command's numbers. The two seconds let the blast and the falling chips
            // settle.
            var p = FieldCamera.WorldToScreenPoint(slot.transform.position);
            Program.Execute(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
            UnityHost.RunSeconds(2);
        }

        private static void PlayFromTheFarm()
        {
            Click("UIRoot/Windows/GameUI/PlayButton");
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/GameUI/Childs/TasksForLevel/Panel/PlayButton");
            // Ten seconds after the tasks' play button give the match-3 scene time to load before
            // the field is read.
            UnityHost.RunSeconds(10);
        }

        // A player at the given level, past the first dialogue on the farm (its tutorial not scheduled).
        private static void EnterLevel(int level)
        {
            EnterFarmPastTheIntro();
            // Set after entering the farm, so the Play button then starts this level rather than
            // the player's real next one.
            StorageController.Instance.Progress.Match3Level = level;
            PlayFromTheFarm();
        }

        // Plays as a player: a tutorial's popup is followed (its open slots tapped, the lasso picked, the popup tapped away),
        // then a bomb, a group that holds a lizard or lies under a toy, else the biggest group, until the level is won; out of
        // moves, more are bought with coins.
        private static void Win()
        {
            var popup = Window<UIMatch3FUEWindow>("FUEPopup");
            var lasso = BlastCanvas.Instance.name + "/HUD/BoosterPanel/Lasso";
            // refused holds slots whose last tap took no move, so the same inert target is not
            // tried again; the set is cleared whenever a tap does take a move.
            var refused = new HashSet<Slot>();
            // At most 80 rounds; the loop ends early once the level-complete window is visible.
            for (int i = 0; i < 80 && !Window<UILevelCompleteWindow>("LevelComplete").IsWindowVisible(); i++)
            {
                var all = FieldAssistant.main.allSlots.Where(s => s.GetChip() != null).ToList();
                // open keeps the chipped slots whose collider is enabled, which are the ones a tap
                // can reach, less the refused ones.
                var open = all.Where(s => s.GetComponent<Collider2D>().enabled && !refused.Contains(s)).ToList();
                if (Window<UIOutOfMovesWindow>("OutOfMoves").IsWindowVisible())
                {
                    // Out of moves: the play button buys more moves with coins, and the round
                    // starts over with a fresh view of the field.
                    Click("UIRoot/Windows/OutOfMoves/Panel/PlayButton");
                    UnityHost.RunSeconds(3);
                    continue;
                }
                var fue = Match3Engine.FUEController.fueInProgress;
                // needed holds the target ids of main tasks still short of their count.
                var needed = SessionAssistant.logic.GetMainTaskList().Where(t => t.Collected < t.Need).Select(t => t.TargetId).ToList();
                // During level 7's tutorial, the popup waits for the lasso. It is clicked only
                // while not yet selected, so a second click cannot unselect it.
                if (fue is Level7FUEController && popup.IsWindowVisible() && !SessionAssistant.logic.IsBoosterSelected(BoosterType.Lasso))
                {
                    Click(lasso);
                }
                else if (popup.IsWindowVisible() && (open.Count == 0 || open.Count == all.Count))
                {
                    // A popup with no open slot, or with every slot open, asks for no particular
                    // field tap, so it is clicked away.
                    Program.Click("UIRoot/Windows/FUEPopup");
                }
                // Priority order: an open bomb; then a group holding a lizard or timer bomb; then
                // a group with a toy at a greater y in the same column. Otherwise, among
                // non-cannon slots, groups of a needed colour come first, or those that break a
                // blocker while any needed id is 16 or more, then larger groups.
                var target = open.FirstOrDefault(s => s.GetChip().GetComponent<BombBase>() != null)
                    ?? open.FirstOrDefault(s => Holds(s, "Lizard") || Holds(s, "TimerBomb"))
                    ?? open.FirstOrDefault(s => Group(s).Count > 1 && all.Any(t => t.x == s.x && t.y > s.y && t.GetChip().chipType == "Toy"))
                    ?? open.Where(s => s.GetChip().GetComponent<CannonBomb>() == null).OrderByDescending(s => Group(s).Count > 1 && (needed.Contains(s.GetChip().id) || needed.Any(id => id >= 16) && Breaks(s)))
                        .ThenByDescending(s => Group(s).Count).FirstOrDefault();
                // With nothing to tap, or a popup still up over a fully open field, the host runs
                // two seconds and the round repeats.
                if (target == null || popup.IsWindowVisible() && open.Count == all.Count)
                {
                    UnityHost.RunSeconds(2);
                    continue;
                }
                var moves = SessionAssistant.MovesCount;
                Tap(target);
                // A tap that took no move marks its slot refused. One that did clears the set,
                // since the field has changed.
                if (moves == SessionAssistant.MovesCount)
                {
                    refused.Add(target);
                }
                else
                {
                    refused.Clear();
                }
            }
            // Ten seconds after the loop let the level end and its window settle before the caller
            // checks it.
            UnityHost.RunSeconds(10);
        }

        // What the farm shows between levels, taken as a player takes it: the old photos' tutorial step that the levels
        // schedule (the journal's history tab, then its close) and the day's bonus.
        private static void TakeTheFarmsSteps()
        {
            const string photos = "UIRoot/Windows/GameFUE/FUEObjects/history_photos(Clone)/";
            // Each step is taken only if its object is present, so the helper does nothing on farm
            // visits that show neither.
            if (GameObject.Find(photos + "Stage1/HistoryPhotosTab") != null)
            {
                Click(photos + "Stage1/HistoryPhotosTab");
                UnityHost.RunSeconds(2);
                Click(photos + "Stage2/CloseButton");
                UnityHost.RunSeconds(2);
            }
            // The daily bonus window is checked for null before its visibility is read.
            if (UIMainController.Instance.GetWindow("DailyBonus") != null && UIMainController.Instance.GetWindow("DailyBonus").IsWindowVisible())
            {
                Click("UIRoot/Windows/DailyBonus/Panel/CollectButton");
                UnityHost.RunSeconds(3);
            }
        }

        [Fact]
        public void LevelsOneToNineFollowEachOtherFromThePlayButtonEachWithItsTutorial()
        {
            EnterFarmPastTheIntro();
            // Progress is never set inside the loop, so each pass relies on the previous win
            // having moved GameController's level on by one.
            for (int level = 1; level <= 9; level++)
            {
                PlayFromTheFarm();
                var hud = HUDController.Instance.ProgressPanel;
                Assert.Equal(level.ToString(), hud.LevelNumLabel.text);
                // Level 8 is timed, showing 01:00 on TimeLeftLabel; the others show moves: 12 on
                // level 1, 20 on level 9, 30 otherwise.
                Assert.Equal(level == 8 ? "01:00" : level == 1 ? "12" : level == 9 ? "20" : "30", level == 8 ? hud.TimeLeftLabel.text : hud.MovesCountLabel.text);
                Assert.NotEmpty(SessionAssistant.logic.GetMainTaskList());
                // Every level before 9 must open with its tutorial popup, and level 9 with none.
                Assert.Equal(level < 9, Window<UIMatch3FUEWindow>("FUEPopup").IsWindowVisible());

                Win();

                Assert.True(Window<UILevelCompleteWindow>("LevelComplete").IsWindowVisible(), "level " + level);
                Click("UIRoot/Windows/LevelComplete/ContinueButton");
                var unlocked = Window<UIBoosterUnlockedWindow>("BoosterUnlocked");
                // Waits until the booster-unlocked window appears or the match-3 scene unloads,
                // whichever comes first; only level 6 must show the window, naming the lasso.
                UnityHost.RunUntil(() => unlocked.IsWindowVisible() || !SceneManager.GetSceneByName(Scenes.ToyToyScene).isLoaded, 600);
                Assert.Equal(level == 6, unlocked.IsWindowVisible());
                if (level == 6)
                {
                    Assert.Equal("New booster unlocked: Lasso!", unlocked.BoosterName.text);
                    Click("UIRoot/Windows/BoosterUnlocked/Panel/ContinueButton");
                }
                UnityHost.RunSeconds(10);
                Assert.Equal(Scenes.LevelScene, SceneLoader.Instance.CurrentSceneName);
                // Back on the farm, the stored level must have moved to the next one.
                Assert.Equal(level + 1, GameController.Instance.GetMatch3Level());
                TakeTheFarmsSteps();
            }
            AssertNoExceptions();
        }

        [Fact]
        public void TimedLevelLeftAloneOpensTimeUpWhoseCoinsBuyMoreTime()
        {
            EnterLevel(8);
            GameController.Instance.AddRewardCoins(1000, CurrencySource.Gift);
            // One tap on the biggest group, then 65 seconds without input, run past level 8's
            // one-minute limit.
            Tap(FieldAssistant.main.allSlots.Where(s => s.GetChip() != null).OrderByDescending(s => Group(s).Count).First());
            UnityHost.RunSeconds(65);

            var window = Window<UITimeUpWindow>("TimeUp");
            Assert.True(window.IsWindowVisible());
            // The offer costs 300 coins for 30 more seconds. The 1000 coins added above, less 300,
            // leave 700, which holds only if the player had no coins before.
            Assert.Equal("300", window.CoinsCount.text);
            Assert.Equal("+30 sec", window.MovesInBonusCount.text);
            Click("UIRoot/Windows/TimeUp/Panel/PlayButton");
            UnityHost.RunSeconds(3);

            Assert.False(window.IsWindowVisible());
            Assert.Equal(700, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            // More than 20 seconds left shows the bought 30 seconds were added to a clock that had
            // run out.
            Assert.True(SessionAssistant.logic.TimeLeft > 20);
            AssertNoExceptions();
        }

        // Level 8: 6 of colour 1 and the beehive; its lawnmower waits for 3 of colour 0 (a hidden task), then mows its row.
        private static CollectingTask Lawnmowers()
        {
            // SingleOrDefault returns null once no non-main task is left, which the mower test
            // loops on; it throws if there are two.
            return ((CollectLevelLogic)SessionAssistant.logic).TaskList.SingleOrDefault(t => !t.Main);
        }

        // Taps, for the goal still open, a group next to the beehive or a group of colour 1, else the smallest group; never a group
        // of colour 0.
        private static void TapForLevelEightsGoals()
        {
            // open holds the main task target ids still short; targets 22 and 1 steer the choice
            // below.
            var open = SessionAssistant.logic.GetMainTaskList().Where(t => t.Collected < t.Need).Select(t => t.TargetId).ToList();
            // Only simple chips whose id is not 0, in groups of two or more, are candidates,
            // sorted smallest group first; so colour 0 is never blasted here.
            var groups = FieldAssistant.main.allSlots.Where(s => s.GetChip() != null && s.GetChip().GetComponent<SimpleChip>() != null && s.GetChip().id != 0 && Group(s).Count > 1).OrderBy(s => Group(s).Count).ToList();
            // First the smallest group with a chip beside a beehive part, while target 22 is open;
            // then the largest colour-1 group, while target 1 is open; else the smallest
            // candidate. groups.First throws if no candidate is left.
            Tap(groups.FirstOrDefault(s => open.Contains(22) && Group(s).Any(g => Enumerable.Range(0, 4).Any(i => { var n = FieldAssistant.main.GetSlot(g.x + g.straightSidesOffsets[i, 0], g.y + g.straightSidesOffsets[i, 1]); return n != null && n.GetBeehivePart() != null; })))
                ?? groups.LastOrDefault(s => open.Contains(1) && s.GetChip().id == 1)
                ?? groups.First());
        }

        private static void DoLevelEightsGoals()
        {
            // At most 20 taps, stopping as soon as every main task is complete.
            for (int i = 0; i < 20 && SessionAssistant.logic.GetMainTaskList().Any(t => t.Collected < t.Need); i++)
            {
                TapForLevelEightsGoals();
            }
        }

        [Fact]
        public void LevelEightIsWonWhenItsGoalsAreDoneWhileItsLawnmowerStillWaits()
        {
            EnterLevel(8);
            DoLevelEightsGoals();
            // Fewer than 3 of colour 0 collected and the mower still on the field, yet the level
            // must be won.
            Assert.True(Lawnmowers().Collected < 3);
            Assert.NotNull(Object.FindObjectOfType<Lawnmower>());
            UnityHost.RunSeconds(10);
            Assert.True(Window<UILevelCompleteWindow>("LevelComplete").IsWindowVisible());
            AssertNoExceptions();
        }

        // Three blasted fruits of colour 0 send the lawnmower along its row, where it mows the fruit before the box, and off the
        // field (no blast below it moves it); the level is won after it as before.
        [Fact]
        public void LevelEightsLawnmowerMowsItsRowOnceThreeOfItsColourAreBlasted()
        {
            EnterLevel(8);
            var mower = Object.FindObjectOfType<Lawnmower>();
            // path is the slot one to the left of the mower on its row, the first slot along its
            // way.
            var path = FieldAssistant.main.GetSlot(mower.slot.x - 1, mower.slot.y);
            Chip inThePath = null;
            // Loops until the lawnmower task is gone, at most 10 taps. inThePath is recorded
            // before each tap, so it ends as path's chip just before the last tap.
            for (int i = 0; i < 10 && Lawnmowers() != null; i++)
            {
                inThePath = path.GetChip();
                // The smallest colour-0 group with no slot in path's column at a y not above
                // path's; a blast there could move path's chip by falling and pass for mowing.
                Tap(FieldAssistant.main.allSlots.Where(s => s.GetChip() != null && s.GetChip().id == 0 && Group(s).Count > 1 && Group(s).All(g => g.x != path.x || g.y > path.y)).OrderBy(s => Group(s).Count).First());
            }
            Assert.Null(Object.FindObjectOfType<Lawnmower>());
            // A different chip now in path shows the mower cleared the one it met.
            Assert.NotSame(inThePath, path.GetChip());
            DoLevelEightsGoals();
            UnityHost.RunSeconds(10);
            Assert.True(Window<UILevelCompleteWindow>("LevelComplete").IsWindowVisible());
            AssertNoExceptions();
        }

        [Fact]
        public void LizardThatClimbsOutOfTheFieldOpensLizardRunAway()
        {
            EnterLevel(7);
            var window = Window<UILizardRunAwayWindow>("LizardRunAway");
            // Up to 12 taps that avoid the lizard's group let it climb out of the field.
            for (int i = 0; i < 12 && !window.IsWindowVisible(); i++)
            {
                TapGroupWithout("Lizard");
            }

            Assert.True(window.IsWindowVisible());
            Assert.Equal("300", window.CoinsCount.text);
            var hearts = GameController.Instance.GetHearts();
            // Closing the offer must cost one heart and lead to the try-again window.
            Click("UIRoot/Windows/LizardRunAway/Panel/CloseButton");
            UnityHost.RunSeconds(3);
            Assert.Equal(hearts - 1, GameController.Instance.GetHearts());
            Assert.True(Window<UITryLevelAgainWindow>("TryLevelAgain").IsWindowVisible());
            AssertNoExceptions();
        }

        // With unlimited lives on and no hearts left, giving up when the time is up or the lizard has run away offers to try again.
        [Fact]
        public void TimeUpOrLizardGivenUpWithUnlimitedLivesAndNoHeartsOffersToTryAgain()
        {
            EnterLevel(8);
            // Hearts at zero with unlimited lives on: both loss windows must still lead to a retry
            // offer.
            StorageController.Instance.Progress.Hearts = 0;
            GameController.Instance.AddUnlimitedLives(30);
            Tap(FieldAssistant.main.allSlots.Where(s => s.GetChip() != null).OrderByDescending(s => Group(s).Count).First());
            UnityHost.RunSeconds(65);
            Click("UIRoot/Windows/TimeUp/Panel/CloseButton");
            UnityHost.RunSeconds(3);
            Assert.True(Window<UITryLevelAgainWindow>("TryLevelAgain").IsWindowVisible());
            Click("UIRoot/Windows/TryLevelAgain/Panel/CloseButton");
            UnityHost.RunSeconds(10);

            // Back on the farm, progress is set to 7 so the same player can reach the lizard
            // window next.
            StorageController.Instance.Progress.Match3Level = 7;
            PlayFromTheFarm();
            for (int i = 0; i < 12 && !Window<UILizardRunAwayWindow>("LizardRunAway").IsWindowVisible(); i++)
            {
                TapGroupWithout("Lizard");
            }
            Click("UIRoot/Windows/LizardRunAway/Panel/CloseButton");
            UnityHost.RunSeconds(3);
            Assert.True(Window<UITryLevelAgainWindow>("TryLevelAgain").IsWindowVisible());
            AssertNoExceptions();
        }

        [Fact]
        public void LizardBoughtBackWalksDownAndCanBeCollected()
        {
            EnterLevel(7);
            GameController.Instance.AddRewardCoins(1000, CurrencySource.Gift);
            var window = Window<UILizardRunAwayWindow>("LizardRunAway");
            for (int i = 0; i < 12 && !window.IsWindowVisible(); i++)
            {
                TapGroupWithout("Lizard");
            }
            // Paying the offer from the 1000 coins added above puts the lizard back on the field,
            // below y 6.
            Click("UIRoot/Windows/LizardRunAway/Panel/PlayButton");
            UnityHost.RunSeconds(3);

            var lizard = Assert.Single(FieldAssistant.main.allSlots, s => s.GetChip() != null && s.GetChip().chipType == "Lizard");
            Assert.True(lizard.y < 6);
            // The lasso is granted, picked and used on the lizard's slot; Assert.Single has
            // already required exactly one lizard. Target 15's task must then be full.
            GameController.Instance.AddBooster(BoosterType.Lasso, 1, CurrencySource.Gift);
            Click(BlastCanvas.Instance.name + "/HUD/BoosterPanel/Lasso");
            Tap(lizard);
            var task = SessionAssistant.logic.GetMainTaskList().Single(t => t.TargetId == 15);
            Assert.Equal(task.Need, task.Collected);
            AssertNoExceptions();
        }

        [Fact]
        public void LevelSevensTasksAreItsThreeGoals()
        {
            EnterFarmPastTheIntro();
            StorageController.Instance.Progress.Match3Level = 7;
            Click("UIRoot/Windows/GameUI/PlayButton");
            UnityHost.RunSeconds(1);

            var tasks = UIMainController.Instance.GetWindow("TasksForLevel").GetComponentsInChildren<UICollectTaskInfo>().Select(t => t.Counter.text);
            // The task counters must read 10, 1 and 1, in that order.
            Assert.Equal(new[] { "10", "1", "1" }, tasks);
            AssertNoExceptions();
        }

        // Level 2's step after the cannon's shot opens the fruit next to its bomb, which the text names; the tap fires the bomb.
        [Fact]
        public void LevelTwosCannonBombStepOpensTheFruitNextToTheBomb()
        {
            EnterFarmPastTheIntro();
            // ScheduleFUE queues level 2's tutorial, since entering past the intro leaves it
            // unscheduled.
            GameController.Instance.FUE.ScheduleFUE("match3_fue_level2");
            PlayLevel(2);
            // The two taps and the popup click take the tutorial past the cannon's shot, to the
            // step under test.
            Tap(FieldAssistant.main.GetSlot(5, 0));
            Tap(FieldAssistant.main.allBombs.First().GetChip().parentSlot.slot);
            UnityHost.RunSeconds(3);
            Click("UIRoot/Windows/FUEPopup");
            UnityHost.RunSeconds(3);

            var bomb = FieldAssistant.main.allCannonBombs.Single().GetChip().parentSlot.slot;
            var open = Assert.Single(FieldAssistant.main.allSlots, s => s.GetComponent<Collider2D>().enabled);
            // A Manhattan distance of 1: the only enabled slot is a straight neighbour of the
            // cannon bomb.
            Assert.Equal(1, Mathf.Abs(open.x - bomb.x) + Mathf.Abs(open.y - bomb.y));
            Assert.Equal("Tap the fruit next to the cannon's bomb: the bomb blasts every fruit of its colour.", Window<UIMatch3FUEWindow>("FUEPopup").textElement.text);
            Tap(open);
            Assert.Empty(FieldAssistant.main.allCannonBombs);
            AssertNoExceptions();
        }

        // Level 3's step for the cross bomb that its first blast made says what the tapped bomb then clears.
        [Fact]
        public void LevelThreesCrossBombStepSaysWhatTheBombClears()
        {
            EnterFarmPastTheIntro();
            GameController.Instance.FUE.ScheduleFUE("match3_fue_level3");
            PlayLevel(3);
            Tap(FieldAssistant.main.allSlots.First(s => s.GetComponent<Collider2D>().enabled));
            UnityHost.RunSeconds(3);
            Assert.Equal("Tap the cross bomb to clear two cells each way along its row and its column.", Window<UIMatch3FUEWindow>("FUEPopup").textElement.text);

            var bomb = FieldAssistant.main.allBombs.Single().GetChip().parentSlot.slot;
            // The chip in each other slot is recorded before the tap. Afterwards a chip counts as
            // cleared if it is being destroyed or no longer sits in its slot.
            var chips = FieldAssistant.main.allSlots.Where(s => s != bomb && s.GetChip() != null).ToDictionary(s => s, s => s.GetChip());
            var p = FieldCamera.WorldToScreenPoint(bomb.transform.position);
            Program.Execute(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
            UnityHost.Run(20);
            var cleared = chips.Where(c => c.Value.destroing || c.Key.GetChip() != c.Value).Select(c => c.Key);
            // Expected: the slots at distances 1 and 2 in each of the four straight directions,
            // less those off the field. Both sides are ordered by name so they compare as the same
            // set.
            var twoEachWay = Enumerable.Range(0, 4).SelectMany(i => new[] { 1, 2 }.Select(d => FieldAssistant.main.GetSlot(bomb.x + bomb.straightSidesOffsets[i, 0] * d, bomb.y + bomb.straightSidesOffsets[i, 1] * d))).Where(s => s != null);
            Assert.Equal(twoEachWay.OrderBy(s => s.name), cleared.OrderBy(s => s.name));
            AssertNoExceptions();
        }

        // Level 7's step "Now tap a fruit" comes with the lasso picked: the tapped fruit is taken and the step ends.
        [Fact]
        public void LevelSevensLassoStepLetsTheLassoTakeTheTappedFruit()
        {
            EnterFarmPastTheIntro();
            GameController.Instance.FUE.ScheduleFUE("match3_fue_level7");
            PlayLevel(7);
            Click(BlastCanvas.Instance.name + "/HUD/BoosterPanel/Lasso");
            UnityHost.RunSeconds(3);
            var popup = Window<UIMatch3FUEWindow>("FUEPopup");
            Assert.Equal("Now tap a fruit: the lasso takes it away without a move.", popup.textElement.text);

            // With the lasso picked, tapping (3, 3) must use the only lasso, close the popup and
            // leave level 7's 30 moves untouched.
            Tap(FieldAssistant.main.GetSlot(3, 3));
            UnityHost.RunSeconds(2);
            Assert.Equal(0, GameController.Instance.GetBoosterCount(BoosterType.Lasso));
            Assert.False(popup.IsWindowVisible());
            Assert.Equal(30, SessionAssistant.MovesCount);
            AssertNoExceptions();
        }

        // Level 4's portal pair: when the slots below the output empty, the chip in the input goes out through the output.
        [Fact]
        public void ChipInLevelFoursInputPortalFallsOutOfTheOutput()
        {
            EnterLevel(4);
            // The chip starts in (5, 3), whose portal has a negative id; (5, 2) holds the one with
            // a positive id.
            var chip = FieldAssistant.main.GetSlot(5, 3).GetChip();
            Assert.True(FieldAssistant.main.GetSlot(5, 3).GetPortal().id < 0);
            Assert.True(FieldAssistant.main.GetSlot(5, 2).GetPortal().id > 0);

            // Tapping (5, 0) empties slots below the pair, and the chip must end in column 5 below
            // row 3.
            Tap(FieldAssistant.main.GetSlot(5, 0));
            Assert.Equal(5, chip.parentSlot.slot.x);
            Assert.True(chip.parentSlot.slot.y < 3);
            AssertNoExceptions();
        }

        [Fact]
        public void TimerBombThatReachesZeroEndsTheLevel()
        {
            EnterLevel(5);
            // The first chip carrying a TimerBomb component; it starts with 6 moves and loses one
            // per move taken.
            var bomb = FieldAssistant.main.allSlots.Select(s => s.GetChip()).First(c => c != null && c.GetComponent<TimerBomb>() != null).GetComponent<TimerBomb>();
            Assert.Equal(6, bomb.MovesLeft);
            Assert.True(TapGroupWithout("TimerBomb"));
            Assert.Equal(5, bomb.MovesLeft);
            // At most 8 more taps. The bomb, at 5 after the first tap, runs out while moves are
            // still left, so OutOfMoves shows with MovesCount above 0.
            for (int i = 0; i < 8 && !Window<UIOutOfMovesWindow>("OutOfMoves").IsWindowVisible(); i++)
            {
                TapGroupWithout("TimerBomb");
            }

            Assert.True(Window<UIOutOfMovesWindow>("OutOfMoves").IsWindowVisible());
            Assert.True(SessionAssistant.MovesCount > 0);
            AssertNoExceptions();
        }
    }
}
