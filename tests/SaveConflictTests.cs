using System;
using System.IO;
using Assets.Scripts.Core;
using Facebook.Unity;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // Two devices (persistent-data folders) of one Facebook player on one game server stand-in.
    public class SaveConflictTests : StartedGame
    {
        private static void EnterFarmThroughFacebook()
        {
            Scenes.Register();
            SceneManager.LoadScene(Scenes.GameStart);
            UnityHost.Run(2);
            Click("UIRoot/Windows/StartScreen/FacebookButton");
        }

        private static void Quit()
        {
            Application.Quit();
            UnityHost.Run(10);
        }

        private static void SwitchDevice()
        {
            UnityHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "rancho-tests", Guid.NewGuid().ToString("N"));
            UnityHost.Reset();
        }

        [Fact]
        public void ServerSaveChosenOnTheStartScreenEntersTheFarmAtTheServersProgress()
        {
            FB.SetTestUser("1001");
            EnterFarmThroughFacebook();
            Assert.True(UnityHost.RunUntil(() => GameController.HasInstance && GameController.Instance.GameStarted, 900));
            UnityHost.RunSeconds(3);
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(5);
            StorageController.Instance.Progress.Match3Level = 5;
            Quit();

            SwitchDevice();
            FB.SetTestUser(null);
            EnterFarmPastTheIntro();
            Quit();
            UnityHost.Reset();
            FB.SetTestUser("1001");
            EnterFarmThroughFacebook();
            var resolver = UIMainController.Instance.GetWindow<UISavesResolver>("SavesResolverWindow");
            Assert.True(UnityHost.RunUntil(resolver.IsWindowVisible, 900));
            Click("UIRoot/Windows/SavesResolverWindow/Server");

            Assert.True(UnityHost.RunUntil(() => GameController.HasInstance && GameController.Instance.GameStarted, 900));
            Assert.Equal(5, GameController.Instance.GetMatch3Level());
            AssertNoExceptions();
        }
    }
}
