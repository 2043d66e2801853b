using System;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Core;
using Host;
using Match3Engine;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class Match3LevelsTests : StartedGame
    {
        private readonly ITestOutputHelper _out;

        public Match3LevelsTests(ITestOutputHelper output)
        {
            _out = output;
            UnityEngine.Random.seed = 3;
        }

        private static void Tap(int x, int y)
        {
            var p = FieldCamera.WorldToScreenPoint(FieldAssistant.main.GetSlot(x, y).transform.position);
            Program.Execute(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
            UnityHost.RunSeconds(2);
        }

        private void EnterLevel(int level)
        {
            EnterFarmPastTheIntro();
            StorageController.Instance.Progress.Match3Level = level;
            GameController.Instance.FUE.ScheduleFUE("match3_fue_level" + level);
            Click("UIRoot/Windows/GameUI/PlayButton");
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/TasksForLevel/Panel/PlayButton");
            UnityHost.RunSeconds(10);
        }

        private string Board()
        {
            var s = "";
            for (int y = 6; y >= 0; y--)
            {
                for (int x = 0; x < 7; x++)
                {
                    var slot = FieldAssistant.main.GetSlot(x, y);
                    var c = slot == null ? null : slot.GetChip();
                    s += c == null ? " ." : " " + c.id;
                }
                s += "\n";
            }
            return s;
        }

        [Theory]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        [InlineData(5)]
        [InlineData(6)]
        [InlineData(7)]
        [InlineData(8)]
        public void Explore(int level)
        {
            EnterLevel(level);
            var popup = UIMainController.Instance.GetWindow<UIMatch3FUEWindow>("FUEPopup");
            _out.WriteLine("moves " + HUDController.Instance.ProgressPanel.MovesCountLabel.text + " popup " + popup.IsWindowVisible() + " " + popup.textElement.text);
            _out.WriteLine(Board());
            AssertNoExceptions();
        }
    }
}
