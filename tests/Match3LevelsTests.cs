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

        // Plays as a player: a tutorial's popup shows what to tap (its open slots), else it is tapped away; then the biggest group.
        private void Play(int maxTaps = 60)
        {
            var popup = UIMainController.Instance.GetWindow<UIMatch3FUEWindow>("FUEPopup");
            var complete = UIMainController.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");
            var refused = new System.Collections.Generic.HashSet<Slot>();
            for (int i = 0; i < maxTaps && !complete.IsWindowVisible(); i++)
            {
                var slots = FieldAssistant.main.allSlots.Where(s => s.GetChip() != null && s.GetComponent<Collider2D>().enabled && !refused.Contains(s)).ToList();
                if (Match3Engine.FUEController.fueInProgress is Level7FUEController && !SessionAssistant.logic.IsBoosterSelected(BoosterType.Lasso) && popup.IsWindowVisible() && popup.textElement.text.StartsWith("Tap the lasso"))
                {
                    _out.WriteLine("lasso: " + Program.Click(BlastCanvas.Instance.name + "/HUD/BoosterPanel/Lasso"));
                    UnityHost.RunSeconds(3);
                    continue;
                }
                if (popup.IsWindowVisible() && (slots.Count == 0 || slots.Count == FieldAssistant.main.allSlots.Count(s => s.GetChip() != null)))
                {
                    _out.WriteLine("popup: " + popup.textElement.text);
                    Program.Click("UIRoot/Windows/FUEPopup");
                    UnityHost.RunSeconds(3);
                    continue;
                }
                var target = slots.Where(s => s.GetChip().GetComponent<BombBase>() != null).FirstOrDefault()
                    ?? slots.Where(s => (s.FindWayForSlot() ?? new System.Collections.Generic.List<Slot>()).Any(t => t.GetChip() != null && t.GetChip().chipType == "Lizard")).FirstOrDefault()
                    ?? slots.Where(s => FieldAssistant.main.allSlots.Any(t => t.x == s.x && t.y > s.y && t.GetChip() != null && t.GetChip().chipType == "Toy") && (s.FindWayForSlot() ?? new System.Collections.Generic.List<Slot>()).Count > 1).FirstOrDefault()
                    ?? slots.Where(s => s.GetChip().GetComponent<CannonBomb>() == null).OrderByDescending(s => (s.FindWayForSlot() ?? new System.Collections.Generic.List<Slot>()).Count).FirstOrDefault();
                if (target == null && Match3Engine.FUEController.fueInProgress != null && !Match3Engine.FUEController.fueInProgress.IsEnded)
                {
                    _out.WriteLine("lasso button");
                    Program.Click(BlastCanvas.Instance.name + "/HUD/BoosterPanel/Lasso");
                    UnityHost.RunSeconds(2);
                    continue;
                }
                if (target == null)
                {
                    _out.WriteLine("wait; energy " + HUDController.GetEnergyBar().Value + " cannon bombs " + FieldAssistant.main.allCannonBombs.Count);
                    UnityHost.RunSeconds(2);
                    continue;
                }
                _out.WriteLine("tap " + target.x + "," + target.y + " moves " + HUDController.Instance.ProgressPanel.MovesCountLabel.text + (popup.IsWindowVisible() ? " popup: " + popup.textElement.text : ""));
                var moves = SessionAssistant.MovesCount;
                Tap(target.x, target.y);
                if (moves == SessionAssistant.MovesCount)
                {
                    refused.Add(target);
                    _out.WriteLine("refused; animate " + SessionAssistant.Instance.animate + " matching " + SessionAssistant.Instance.matching + " gravity " + SessionAssistant.Instance.gravity);
                }
                else
                {
                    refused.Clear();
                }
            }
            _out.WriteLine(string.Join(", ", SessionAssistant.logic.GetMainTaskList().Select(t => t.TargetId + ":" + t.Collected + "/" + t.Need)));
            UnityHost.RunSeconds(10);
            _out.WriteLine(Board());
        }

        [Fact]
        public void Explore()
        {
            ExploreLevel(int.Parse(Environment.GetEnvironmentVariable("LV") ?? "2"));
        }

        private void ExploreLevel(int level)
        {
            EnterLevel(level);
            var popup = UIMainController.Instance.GetWindow<UIMatch3FUEWindow>("FUEPopup");
            _out.WriteLine("moves " + HUDController.Instance.ProgressPanel.MovesCountLabel.text + " popup " + popup.IsWindowVisible() + " " + popup.textElement.text);
            _out.WriteLine(Board());
            Play();
            _out.WriteLine("complete " + UIMainController.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete").IsWindowVisible());
            AssertNoExceptions();
        }
    }
}
