/*
 * Plays the safes that follow the last playable level, the quest price check and the HUD's chest,
 * all started from the farm with the saved level written directly. EnterSafes puts the player at
 * level 10 and clicks through the no-levels popup into the safes window. From there the tests win
 * safe levels by playing or by calling SafesController, then check its key count, safe states,
 * current pack and reward mail. Open clicks a path and waits two seconds before the next check.
 */
using Assets.Scripts.Core;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Past the last playable level (GameSettings.playableLevelsLimit, 9) the farm's Play button leads to the safes: a pack of
    // three (SafesSettings), each opened with the keys its levels pay (safe001, safe002: a group of colour 1 at the bottom
    // left wins them in one tap) and paying its reward mail. The HUD's chest pays every ten levels.
    public class SafesTests : StartedGame
    {
        /// <summary>
        /// Prefix of every window path below.
        /// </summary>
        private const string Windows = "UIRoot/Windows/";

        private static SafesController Safes
        {
            get { return GameController.Instance.SafesController; }
        }

        private static bool Visible(string window)
        {
            return UIMainController.Instance.GetWindow(window).IsWindowVisible();
        }

        private static void Open(string path)
        {
            Click(path);
            UnityHost.RunSeconds(2);
        }

        // A player who has won level 9: Play, the no-levels popup's Play, then the safes window.
        private static void EnterSafes()
        {
            EnterFarmPastTheIntro();
            // Level 10 is beyond the playable range, so Play opens the no-levels popup instead of
            // a level.
            StorageController.Instance.Progress.Match3Level = 10;
            Open(Windows + "GameUI/PlayButton");
            Assert.True(Visible("NoLevelsTrySafes"));
            Open(Windows + "NoLevelsTrySafes/Panel/PlayButton");
        }

        [Fact]
        public void SafeLevelWonPaysAKeyThatOpensTheSafeAndPaysItsReward()
        {
            EnterSafes();
            Assert.True(Visible("OpenSafes"));
            // No key yet out of the one the first safe asks for.
            Assert.Equal("0/1", GameObject.Find(Windows + "OpenSafes/Panel/Keys/Text").GetComponent<TMPro.TMP_Text>().text);
            Assert.NotNull(GameObject.Find(Windows + "OpenSafes/Panel/Rewards/coins(Clone)"));

            // The safe's Play opens the level's task window, whose Play starts the match-3 level.
            Open(Windows + "OpenSafes/Panel/PlayButton");
            Open(Windows + "GameUI/Childs/TasksForLevel/Panel/PlayButton");
            UnityHost.RunSeconds(8);
            Assert.Equal("safe001", Match3Engine.LevelLoadController.currFieldData.LevelId);
            // Reuses the match-3 tests' screen mapping for the one tap that wins the level.
            Match3Tests.Tap(0, 0);
            UnityHost.RunSeconds(20);
            Open(Windows + "LevelComplete/ContinueButton");
            UnityHost.RunSeconds(8);
            // One key held and the safe unlocked; the saved match-3 level stays at 10, since a
            // safe level does not move it on.
            Assert.Equal(1, Safes.CollectedKeysAmount);
            Assert.Equal(SafesController.SafeState.Unlocked, Safes.CurrentSafe.State);
            Assert.Equal(10, GameController.Instance.GetMatch3Level());

            // Play with an unlocked safe opens it: the first safe is devastated, index 1 becomes
            // current and its reward is sent as mail.
            Open(Windows + "GameUI/PlayButton");
            UnityHost.RunSeconds(5);

            Assert.Equal(SafesController.SafeState.Devastated, Safes.Safes[0].State);
            Assert.Equal(1, Safes.CurrentSafeNum);
            Assert.Contains("SafeReward1", GameController.Instance.GetMailIds());
            // Restart reloads from the save, so the same checks afterward prove the state was
            // written, with the spent key back at 0.
            Restart();
            Assert.Equal(SafesController.SafeState.Devastated, Safes.Safes[0].State);
            Assert.Equal(1, Safes.CurrentSafeNum);
            Assert.Equal(0, Safes.CollectedKeysAmount);
            var coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            GameController.Instance.ClaimMail(GameController.Instance.MailSystem.GetMailById("SafeReward1"));
            // Claiming the safe's mail pays 100 coins.
            Assert.Equal(coins + 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            AssertNoExceptions();
        }

        // The second safe asks for two keys: with one it stays locked, keeps the key and pays nothing.
        [Fact]
        public void SafeWithTooFewKeysStaysLocked()
        {
            EnterSafes();
            // Gives the level's key without playing it.
            Safes.CompleteCurrentLevel();
            Open(Windows + "OpenSafes/Panel/CloseButton");
            Open(Windows + "GameUI/PlayButton");
            UnityHost.RunSeconds(5);
            // That Play opened the first safe, so the second is now current.
            Assert.Equal(1, Safes.CurrentSafeNum);
            // The second safe's single key, one short of its two.
            Safes.CompleteCurrentLevel();
            Open(Windows + "OpenSafes/Panel/CloseButton");

            Open(Windows + "GameUI/PlayButton");
            UnityHost.RunSeconds(5);

            Assert.True(Visible("OpenSafes"));
            Assert.Equal(SafesController.SafeState.Locked, Safes.CurrentSafe.State);
            Assert.Equal(1, Safes.CurrentSafeNum);
            // One key out of the two it asks for.
            Assert.Equal("1/2", GameObject.Find(Windows + "OpenSafes/Panel/Keys/Text").GetComponent<TMPro.TMP_Text>().text);
            Assert.DoesNotContain("SafeReward2", GameController.Instance.GetMailIds());
            AssertNoExceptions();
        }

        // The pack's last safe devastated, the next pack follows; past the last pack, the first comes again.
        [Fact]
        public void LastSafeOfAPackDevastatedMovesOnToTheNextPack()
        {
            EnterSafes();
            // Three devastations go through pack1's three safes.
            for (var i = 0; i < 3; i++)
            {
                Safes.DevastateCurrentSafe();
            }
            Assert.Equal("pack2", Safes.CurrentSafePackId);
            Assert.Equal(SafesController.SafeState.Locked, Safes.CurrentSafe.State);

            // One devastation here leaves pack2, and the next pack is pack1 again.
            Safes.DevastateCurrentSafe();
            Assert.Equal("pack1", Safes.CurrentSafePackId);
            AssertNoExceptions();
        }

        [Fact]
        public void QuestPricedAboveTheStarsHeldOpensNotEnoughKeys()
        {
            EnterFarmPastTheIntro();
            Open(Windows + "GameUI/JournalButton");

            // q2's price button, for a quest the fresh player cannot afford.
            Open(Windows + "GameUI/Childs/Journal/Tabs/Quests/List/Elements/q2/ButtonPanel/Price(Clone)");

            Assert.True(Visible("NotEnoughKeys"));
            // The journal closes while the not-enough-keys window is up.
            Assert.False(Visible("Journal"));
            // The window's texts in child order: the message, then the two button labels.
            Assert.Equal(new[] { "Not enough stars for this quest. Win levels to earn more!", "Play", "Later" }, System.Array.ConvertAll(GameObject.Find(Windows + "GameUI/Childs/NotEnoughKeys").GetComponentsInChildren<TMPro.TMP_Text>(), t => t.text));
            Open(Windows + "GameUI/Childs/NotEnoughKeys/Panel/CloseButton");
            Assert.False(Visible("NotEnoughKeys"));

            // Its continue button opens the next level's tasks.
            Open(Windows + "GameUI/JournalButton");
            Open(Windows + "GameUI/Childs/Journal/Tabs/Quests/List/Elements/q2/ButtonPanel/Price(Clone)");
            Open(Windows + "GameUI/Childs/NotEnoughKeys/Panel/ContinueButton");
            Assert.False(Visible("NotEnoughKeys"));
            Assert.True(Visible("TasksForLevel"));
            // The tasks are for level 1, the level this player has reached.
            Assert.Equal("Level 1", UIMainController.Instance.GetWindow<UIMatch3TaskWindow>("TasksForLevel").LevelNum.text);
            AssertNoExceptions();
        }

        // The chest at level 1 is locked until level 10; reached, it is claimed once and moves on to level 20.
        [Fact]
        public void ChestLockedUntilLevelTenThenPaysOnce()
        {
            EnterFarmPastTheIntro();
            var game = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            Open(Windows + "GameUI/Chest");
            Assert.True(Visible("blastchestpopup"));
            // The chest's text names the level that unlocks it.
            Assert.Equal("Reach level 10", game.LockedChestText.text);
            Open(Windows + "blastchestpopup/Panel/OkButton");

            // Writing level 10 to the save unlocks the chest without playing.
            StorageController.Instance.Progress.Match3Level = 10;
            var coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Open(Windows + "GameUI/Chest");
            Assert.True(Visible("RewardChestPopup"));
            Open(Windows + "RewardChestPopup/Panel/ClaimButton");

            Assert.Equal(coins + 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            // The local save counts one claim, which sets the next threshold at level 20.
            Assert.Equal(1, GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false).progressData.RewardChestTaked);
            Assert.Equal("Reach level 20", game.LockedChestText.text);
            // A second tap finds the chest locked again and pays no further coins.
            Open(Windows + "GameUI/Chest");
            Assert.True(Visible("blastchestpopup"));
            Assert.Equal(coins + 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            AssertNoExceptions();
        }
    }
}
