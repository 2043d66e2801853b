using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Quests;
using Assets.Scripts.Server;
using Host;
using RanchoBlastAnalytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // The farm ("Level_scene") entered as the game enters it after start-up: the GameStart scene with the objects it keeps
    // (server, analytics, SceneLoader), log-in and the initial bundles from the game server stand-in, then the farm loaded.
    public class FarmTests : IDisposable
    {
        private const string Dialogue = "UIRoot/Windows/GameUI/Childs/CharacterDialogue";
        private readonly List<string> _errors = new List<string>();
        private readonly IDisposable _server;

        public FarmTests()
        {
            UnityHost.Reset();
            GameStatics.Reset();
            UnityHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "rancho-tests", Guid.NewGuid().ToString("N"));
            Application.logMessageReceived += OnLog;
            Facebook.Unity.FB.LogOut();
            _server = Program.StartGameServer();
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            _server.Dispose();
            UnityHost.Reset();
            GameStatics.Reset();
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                _errors.Add(condition + "\n" + stackTrace);
            }
        }

        private void EnterFarm()
        {
            Scenes.Register();
            SceneManager.LoadScene(Scenes.GameStart);
            UnityHost.Run(2);
            var game = new GameObject("Server");
            game.AddComponent<GameServerUpdater>().enabled = false;
            game.AddComponent<GameServerAPI>();
            game.AddComponent<Server>();
            new GameObject("RanchoBlastAnalytics").AddComponent<RanchoBlastAnalyticsController>();
            new GameObject("SceneLoader").AddComponent<SceneLoader>();
            UnityHost.Run(2);
            var loaded = false;
            GameServer.Instance.Login(() => Server.Instance.GetBundleList(() => new InitialBundlesLoader().LoadInitialBundles(() => { }, ok => loaded = ok)));
            Assert.True(UnityHost.RunUntil(() => loaded, 600));
            SceneManager.LoadScene(Scenes.LevelScene);
            UnityHost.Run(5);
        }

        [Fact]
        public void FirstQuestPlaysItsIntroDialogueUntilTheAcceptButtonIsClicked()
        {
            EnterFarm();
            UnityHost.RunSeconds(3);

            var dialogue = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            Assert.True(dialogue.IsWindowVisible());
            Assert.Equal("Welcome to the farm! Let's fix it up together.", dialogue.dialogueTextElement.text);
            Assert.Equal("Alice", dialogue.characterNameTextElement.text);
            UnityHost.RunSeconds(5);
            Assert.True(dialogue.IsWindowVisible());

            Assert.True(Program.Click(Dialogue + "/DialoguePanel/AcceptButton"));
            UnityHost.RunSeconds(2);

            Assert.False(dialogue.IsWindowVisible());
            Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("q1").Status);
            Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("q2").Status);
            Assert.Equal("Repair the signboard", UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").questNotification.questTitle.text);
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));
        }
    }
}
