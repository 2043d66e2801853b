using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Host;
using Match3Engine;
using Match3Engine.Creator;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // The level editor started as the start's --creator option starts it: the "Creator" scene, its action buttons, taps on
    // its slots, and the editor's menu as the start's "editor" commands. Level 1 (st001): colour 1 at (0,0), colour 0 at (0,6).
    public class CreatorTests : StartedGame, System.IDisposable
    {
        private const string Actions = "Creator/Canvas/Actions/";
        private static readonly string Saved = Path.Combine(Application.streamingAssetsPath, "st010.xml");
        private static readonly string Balance = Path.Combine(Application.streamingAssetsPath, "Match3Levels.xml");
        private readonly string _balance = File.ReadAllText(Balance);

        public CreatorTests()
        {
            Scenes.Register();
            SceneManager.LoadScene(Scenes.Creator);
            UnityHost.Run(2);
        }

        public new void Dispose()
        {
            File.Delete(Saved);
            File.WriteAllText(Balance, _balance);
            base.Dispose();
        }

        private static CreatorSlot SlotAt(int x, int y)
        {
            return CreatorFieldAssistant.main.slots[new Vector2(x, y)].GetComponent<CreatorSlot>();
        }

        private static void Tap(int x, int y)
        {
            var p = FieldCamera.WorldToScreenPoint(SlotAt(x, y).transform.position);
            Program.Execute(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
        }

        [Fact]
        public void EditedLevelIsSavedUnderANewNumberLoadedBackAndPlayTested()
        {
            Program.Execute("editor load 1");
            UnityHost.RunSeconds(3);
            Assert.Equal(1, SlotAt(0, 0).color);

            Click(Actions + "Chip2");
            Tap(0, 0);
            Click(Actions + "Block");
            Tap(1, 1);
            Click(Actions + "Slot");
            Tap(0, 6);
            Click(Actions + "Chip2");
            Tap(0, 6);
            Assert.Equal(2, SlotAt(0, 0).color);
            Assert.Equal(1, FieldAssistant.main.field.blocks[1, 1]);
            Assert.False(SlotAt(0, 6).exist);
            Assert.Equal(-1, SlotAt(0, 6).color);

            Program.Execute("editor save 10");
            Assert.Contains("BOX_EMPTY", File.ReadAllText(Saved));
            Program.Execute("editor clear");
            Assert.Equal(-1, SlotAt(0, 0).color);
            Program.Execute("editor load 10");
            Assert.Equal(2, SlotAt(0, 0).color);
            Assert.Equal(1, FieldAssistant.main.field.blocks[1, 1]);
            Assert.False(SlotAt(0, 6).exist);

            // The designer gives the new level its moves in the editor's balance file; the next start of the editor reads it.
            File.WriteAllText(Balance, new Regex("</LevelData>").Replace(_balance, "  <levelBalance file=\"st010\" movesLimit=\"12\" />\n      </LevelData>", 1));
            UnityHost.Reset();
            Scenes.Register();
            SceneManager.LoadScene(Scenes.Creator);
            UnityHost.Run(2);
            Program.Execute("editor play 10");
            UnityHost.RunSeconds(5);
            Assert.True(SceneManager.GetSceneByName(Scenes.ToyToyScene).isLoaded);
            Assert.Equal(2, FieldAssistant.main.GetSlot(0, 0).GetChip().id);
            Assert.NotNull(FieldAssistant.main.GetSlot(1, 1).GetBlock());
            Assert.Null(FieldAssistant.main.GetSlot(0, 6));
            Assert.Equal("12", HUDController.Instance.ProgressPanel.MovesCountLabel.text);
            Match3Tests.Tap(3, 3);
            Assert.Equal("11", HUDController.Instance.ProgressPanel.MovesCountLabel.text);
            AssertNoExceptions();
        }

        // The goods kit's dropdowns pick its goods and cover before it is placed; the saved level keeps them.
        [Fact]
        public void GoodsKitPlacedWithTheGoodsAndCoverChosenInItsDropdowns()
        {
            Program.Execute("editor load 1");
            Program.Execute("choose " + Actions + "GoodsKit/Color1 4");
            Program.Execute("choose " + Actions + "GoodsKit/CoverType 2");
            Click(Actions + "GoodsKit");
            Tap(3, 3);
            Program.Execute("editor save 10");
            Assert.Contains("color=\"18\" goodsKit1=\"4\" goodsKit2=\"2\" goodsKit3=\"3\" goodsKitCover=\"2\"", File.ReadAllText(Saved));
            AssertNoExceptions();
        }

        // A menu command whose game code throws is logged, as in Unity, and the next command runs.
        [Fact]
        public void MenuCommandThatThrowsIsLoggedAndTheNextOneRuns()
        {
            var logged = "";
            Application.LogCallback log = (condition, stackTrace, type) => logged += type + ": " + condition;
            Application.logMessageReceived += log;
            Program.Execute("editor load 99");
            Application.logMessageReceived -= log;
            Program.Execute("editor load 1");
            Assert.Contains("Exception: System.IO.FileNotFoundException", logged);
            Assert.Equal(1, SlotAt(0, 0).color);
        }
    }
}
