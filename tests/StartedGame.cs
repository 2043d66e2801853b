using System;
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // A test that runs the game from its start: a new player's folder, the game server stand-in, the game's exceptions kept.
    public abstract class StartedGame : IDisposable
    {
        protected const string Dialogue = "UIRoot/Windows/GameUI/Childs/CharacterDialogue";
        private readonly List<string> _errors = new List<string>();
        private readonly IDisposable _server;

        /// <summary>
        /// UnityHost and the game's singletons are static and shared, so the assembly runs tests
        /// one at a time and each test resets them first.
        /// </summary>
        protected StartedGame()
        {
            UnityHost.Reset();
            UnityHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "rancho-tests", Guid.NewGuid().ToString("N"));
            // Only exceptions are collected; other log types are ignored.
            Application.logMessageReceived += OnLog;
            Facebook.Unity.FB.SetTestUser(null);
            GooglePlayGames.PlayGamesPlatform.SetTestPlayer(null);
            IronSource.ResetForTests();
            _server = Program.StartGameServer();
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            _server.Dispose();
            // Reset again so nothing of this game reaches the next test.
            UnityHost.Reset();
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                _errors.Add(condition + "\n" + stackTrace);
            }
        }

        protected void AssertNoExceptions()
        {
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }

        protected static void Click(string path)
        {
            // Program.Click returns false when the click fails; the path is the failure message.
            Assert.True(Program.Click(path), path);
        }

        // The start screen's Start button runs the game's own flow: log-in, the initial bundles, SceneLoader loads the farm.
        protected static void EnterFarm()
        {
            Scenes.Register();
            SceneManager.LoadScene(Scenes.GameStart);
            UnityHost.Run(2);
            Click("UIRoot/Windows/StartScreen/StartButton");
            // RunUntil returns false if the game has not started within its limit of 900.
            Assert.True(UnityHost.RunUntil(() => GameController.HasInstance && GameController.Instance.GameStarted, 900));
            UnityHost.Run(5);
        }

        // The player leaves the game; it starts again later with the saves it left (on the device and the game server).
        protected static void Restart()
        {
            Application.Quit();
            UnityHost.Run(10);
            UnityHost.Reset();
            EnterFarm();
        }

        // The player leaves; the game starts again with the saves it left, as the time away changed them.
        protected static void Restart(Action<SaveUserData> away)
        {
            Application.Quit();
            UnityHost.Run(10);
            // Read after quitting, so the saves include what the quit wrote; written back before
            // the next start reads them.
            var saves = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false);
            away(saves);
            GlobalStorageController.Instance.LocalStorage.SaveUserProgress(saves);
            UnityHost.Reset();
            EnterFarm();
        }

        // The player, at the given level (the save's progress), plays it from the farm's Play button and the level's tasks.
        protected static void PlayLevel(int level)
        {
            // The level is set in the save's progress before Play, so Play opens that level.
            Assets.Scripts.Core.StorageController.Instance.Progress.Match3Level = level;
            Click("UIRoot/Windows/GameUI/PlayButton");
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/GameUI/Childs/TasksForLevel/Panel/PlayButton");
            UnityHost.RunSeconds(10);
        }

        // A new player's first minutes: the first quest's intro dialogue, tapped through.
        protected static void EnterFarmPastTheIntro()
        {
            EnterFarm();
            UnityHost.RunSeconds(3);
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(5);
        }
    }
}
