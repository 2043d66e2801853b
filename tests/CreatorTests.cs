/*
 * Tests the level editor under xUnit, which builds a new instance for each test: the constructor
 * loads the Creator scene, and Dispose restores the shared files that a test changes. Dispose
 * deletes st010.xml and rewrites Match3Levels.xml from the text read when the instance was made.
 * Edits are made by clicking an action button under Actions and then tapping slots through Tap.
 * Tap projects a slot onto the screen and sends a "tap" command to Program.Execute, which also
 * takes the editor's load, save, clear and play commands. OnLog collects every logged message, so
 * AssertNoLoggedExceptions also catches exceptions that the game catches and only logs.
 */
using System.Collections.Generic;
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
        /// <summary>
        /// Prefix of the editor's action buttons; the tests append a button name such as Chip2 or
        /// Block.
        /// </summary>
        private const string Actions = "Creator/Canvas/Actions/";
        /// <summary>
        /// The file that "editor save 10" writes and "editor load 10" reads, as the tests use it.
        /// </summary>
        private static readonly string Saved = Path.Combine(Application.streamingAssetsPath, "st010.xml");
        private static readonly string Balance = Path.Combine(Application.streamingAssetsPath, "Match3Levels.xml");
        /// <summary>
        /// Read once per instance, before the constructor body runs. Dispose writes it back, so the
        /// balance edit in the first test does not outlast that test.
        /// </summary>
        private readonly string _balance = File.ReadAllText(Balance);
        private readonly List<string> _logs = new List<string>();

        public CreatorTests()
        {
            // Subscribing before the scene loads also collects the messages logged while the
            // editor starts.
            Application.logMessageReceived += OnLog;
            Scenes.Register();
            SceneManager.LoadScene(Scenes.Creator);
            UnityHost.Run(2);
        }

        /// <summary>
        /// new hides the base Dispose. Because this class lists IDisposable again, the interface
        /// maps to this method, so xUnit's Dispose runs it.
        /// </summary>
        public new void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            // File.Delete does nothing when the file is absent, which covers tests that never save
            // level 10.
            File.Delete(Saved);
            File.WriteAllText(Balance, _balance);
            // The base cleanup runs last, after both files are put back.
            base.Dispose();
        }

        private static CreatorSlot SlotAt(int x, int y)
        {
            return CreatorFieldAssistant.main.slots[new Vector2(x, y)].GetComponent<CreatorSlot>();
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            _logs.Add(condition);
        }

        // No exception, neither thrown nor caught and logged (FieldAssistant.GetNewSimpleChip logs what it catches).
        private void AssertNoLoggedExceptions()
        {
            AssertNoExceptions();
            Assert.DoesNotContain(_logs, log => log.Contains("Exception"));
        }

        private static void Tap(int x, int y)
        {
            // Turns the slot's world position into screen pixels. InvariantCulture keeps the
            // decimal separator a dot, so the command text is the same on any locale.
            var p = FieldCamera.WorldToScreenPoint(SlotAt(x, y).transform.position);
            Program.Execute(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
        }

        [Fact]
        public void EditedLevelIsSavedUnderANewNumberLoadedBackAndPlayTested()
        {
            Program.Execute("editor load 1");
            UnityHost.RunSeconds(3);
            Assert.Equal(1, SlotAt(0, 0).color);

            // Chip2 paints (0,0) with colour 2, Block blocks (1,1), and Slot removes (0,6). Chip2
            // on the removed slot then leaves its colour at -1.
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
            // Clear sets (0,0) back to -1, so colour 2 after the next load can only come from the
            // saved file.
            Program.Execute("editor clear");
            Assert.Equal(-1, SlotAt(0, 0).color);
            Program.Execute("editor load 10");
            Assert.Equal(2, SlotAt(0, 0).color);
            Assert.Equal(1, FieldAssistant.main.field.blocks[1, 1]);
            // The blocked cell holds no chip.
            Assert.Null(SlotAt(1, 1).Slot.GetChip());
            Assert.False(SlotAt(0, 6).exist);

            // The designer gives the new level its moves in the editor's balance file; the next start of the editor reads it.
            File.WriteAllText(Balance, new Regex("</LevelData>").Replace(_balance, "  <levelBalance file=\"st010\" movesLimit=\"12\" />\n      </LevelData>", 1));
            // The host is reset and the Creator scene is loaded anew, so the editor starts again
            // after the balance file was rewritten.
            UnityHost.Reset();
            Scenes.Register();
            SceneManager.LoadScene(Scenes.Creator);
            UnityHost.Run(2);
            // Playing level 10 opens ToyToyScene with the edited field: colour 2 at (0,0), a block
            // at (1,1), no slot at (0,6), and 12 moves from the balance entry. A tap at (3,3) uses
            // one move, taking 12 to 11.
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

        // A level saved without its emptied top row is saved the same again in the same session.
        [Fact]
        public void LevelWithAnEmptiedTopRowIsSavedTwice()
        {
            Program.Execute("editor load 1");
            Click(Actions + "Slot");
            // Slot on each of the seven top cells removes row 6, so the save holds six Line
            // elements.
            for (int x = 0; x < 7; x++)
                Tap(x, 6);
            Program.Execute("editor save 10");
            var saved = File.ReadAllText(Saved);
            // A second save must write exactly the same text as the first.
            Program.Execute("editor save 10");
            Assert.Equal(6, Regex.Matches(saved, "<Line>").Count);
            Assert.Equal(saved, File.ReadAllText(Saved));
            AssertNoLoggedExceptions();
        }

        // The goods kit's dropdowns pick its goods and cover before it is placed; the saved level keeps them, and the kit
        // reloads with no exception.
        [Fact]
        public void GoodsKitPlacedWithTheGoodsAndCoverChosenInItsDropdownsIsSavedAndReloads()
        {
            Program.Execute("editor load 1");
            // Each dropdown is set before the kit is placed: Color1 to 4 and CoverType to 2. They
            // appear in the save as goodsKit1 and goodsKitCover.
            Program.Execute("choose " + Actions + "GoodsKit/Color1 4");
            Program.Execute("choose " + Actions + "GoodsKit/CoverType 2");
            Click(Actions + "GoodsKit");
            Tap(3, 3);
            Program.Execute("editor save 10");
            Assert.Contains("color=\"18\" goodsKit1=\"4\" goodsKit2=\"2\" goodsKit3=\"3\" goodsKitCover=\"2\"", File.ReadAllText(Saved));
            Program.Execute("editor load 10");
            Assert.NotNull(SlotAt(3, 3).Slot.GetGoodsKit());
            AssertNoLoggedExceptions();
        }

        [Fact]
        public void FieldHoldsStillWhileEdited()
        {
            Program.Execute("editor load 9");
            UnityHost.RunSeconds(3);
            Click(Actions + "Chip1");
            Tap(3, 3);
            Tap(3, 4);
            Click(Actions + "Blister");
            Tap(3, 4);
            Click(Actions + "Clear");
            Tap(3, 3);
            // Sixty frames give the field time to move after the edits. The cell cleared at (3,3)
            // must stay empty, the blister at (3,4) must remain, and (3,0) must still have no
            // chip.
            UnityHost.Run(60);
            Assert.Null(SlotAt(3, 3).Slot.GetChip());
            Assert.NotNull(SlotAt(3, 4).Slot.GetBlister());
            Assert.Null(SlotAt(3, 0).Slot.GetChip());
            AssertNoLoggedExceptions();
        }

        [Fact]
        public void EveryShippedLevelLoads()
        {
            // Every file in streaming assets whose name starts with s is copied over st010.xml and
            // loaded as level 10. A single logged exception from any of them fails the test at the
            // end.
            foreach (var level in Directory.GetFiles(Application.streamingAssetsPath, "s*.xml"))
            {
                File.Copy(level, Saved, true);
                Program.Execute("editor load 10");
                UnityHost.Run(2);
            }
            AssertNoLoggedExceptions();
        }

        [Fact]
        public void LoadedLevelSavedKeepsItsGoalsAndOptions()
        {
            Program.Execute("editor load 5");
            Program.Execute("editor save 10");
            // Reads level 10 back with an empty second argument. Level 5's collectChip1 count of
            // 15, its collectGoodsKit need of 1, and its timer bombs and help chips must survive
            // the save.
            var saved = LevelLoadController.GetCreatorFieldData(10, string.Empty);
            Assert.Equal(15, saved.collectChip1.count);
            Assert.Equal(1, saved.collectGoodsKit.need);
            Assert.NotNull(saved.timerBombs);
            Assert.NotNull(saved.helpBonusChips);
            AssertNoLoggedExceptions();
        }

        // Level 4's ground cells (0,4) and (6,4), colour 0 under the ground, show their ground as a play does, and keep both
        // on a save; the Ground action still turns a chip's cell into ground.
        [Fact]
        public void LoadedGroundShowsAsInAPlayAndTheGroundActionPlacesMore()
        {
            Program.Execute("editor load 4");
            Click(Actions + "Ground");
            // Ground tapped on (3,3) adds a third ground cell. All three cells must each show a
            // single chip whose Ground object is active.
            Tap(3, 3);
            foreach (var slot in new[] { SlotAt(0, 4), SlotAt(6, 4), SlotAt(3, 3) })
            {
                Assert.True(slot.Slot.GetChip().GetComponent<Ground>().gameObject.activeInHierarchy);
                Assert.Single(slot.Slot.GetComponentsInChildren<Chip>());
            }
            Program.Execute("editor save 10");
            // Only the two loaded cells have colour 0 under their ground; the tapped cell keeps
            // its own colour. GROUND_EMPTY therefore appears three times, but with colour 0 only
            // twice.
            Assert.Equal(2, Regex.Matches(File.ReadAllText(Saved), "color=\"0\" ground=\"GROUND_EMPTY\"").Count);
            Assert.Equal(3, Regex.Matches(File.ReadAllText(Saved), "GROUND_EMPTY").Count);
            AssertNoLoggedExceptions();
        }

        // Flowerbed, Gnome (and RemoveGnome), Cap with MovesCount, Lizard, Portal paired by PortalConnections, BurnPoint (a
        // second tap removes it); level 8's beehive is not saved with level 9, loaded after it.
        [Fact]
        public void EachActionIsPlacedSavedAndReloaded()
        {
            // Level 8 is loaded before level 9 to check that nothing from level 8, such as its
            // beehive, is carried into level 9's save.
            Program.Execute("editor load 8");
            Program.Execute("editor load 9");
            UnityHost.RunSeconds(3);
            Click(Actions + "Flowerbed");
            Tap(0, 0);
            Click(Actions + "Gnome");
            Tap(1, 0);
            Tap(2, 0);
            // RemoveGnome takes off the gnome placed at (2,0) and leaves the one at (1,0).
            Click(Actions + "RemoveGnome");
            Tap(2, 0);
            Click(Actions + "Cap");
            Tap(3, 0);
            // After this tap on the cap, the reloaded cap at (3,0) reports 2 moves.
            Click(Actions + "MovesCount");
            Tap(3, 0);
            Click(Actions + "Lizard");
            Tap(4, 0);
            Click(Actions + "Portal");
            Tap(0, 3);
            Tap(0, 4);
            Tap(0, 4);
            // PortalConnections links (0,4) to (0,3). After reload, portals[0,3] is 1 and the
            // label at (0,4) reads -1.
            Click(Actions + "PortalConnections");
            Tap(0, 4);
            Tap(0, 3);
            Click(Actions + "BurnPoint");
            Tap(5, 0);
            Assert.NotNull(SlotAt(5, 0).transform.Find("BurnPoint"));
            // A second BurnPoint tap on the same cell removes the point again.
            Tap(5, 0);
            Assert.Null(SlotAt(5, 0).transform.Find("BurnPoint"));

            Program.Execute("editor save 10");
            Assert.DoesNotContain("beehive", File.ReadAllText(Saved));
            Program.Execute("editor clear");
            Program.Execute("editor load 10");
            // Thirty frames run before the reloaded objects are checked.
            UnityHost.Run(30);
            Assert.IsType<Flowerbed>(SlotAt(0, 0).Slot.GetBlock());
            Assert.NotNull(SlotAt(1, 0).GetComponentInChildren<Gnome>());
            Assert.Null(SlotAt(2, 0).GetComponentInChildren<Gnome>());
            Assert.Equal(2, SlotAt(3, 0).GetComponentInChildren<Cap>().MovesCount);
            Assert.NotNull(SlotAt(4, 0).GetComponentInChildren<LizardHole>());
            Assert.Equal(1, FieldAssistant.main.field.portals[0, 3]);
            Assert.Equal("-1", SlotAt(0, 4).GetComponentInChildren<TMPro.TextMeshPro>().text);
            AssertNoExceptions();
        }
    }
}
