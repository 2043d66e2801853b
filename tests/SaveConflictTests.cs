using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Core;
using Facebook.Unity;
using Host;
using Newtonsoft.Json.Linq;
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

        private static void EnterFarmThroughFacebookPastTheIntro()
        {
            // The same Facebook test user on both devices makes them one player.
            FB.SetTestUser("1001");
            EnterFarmThroughFacebook();
            Assert.True(UnityHost.RunUntil(() => GameController.HasInstance && GameController.Instance.GameStarted, 900));
            UnityHost.RunSeconds(3);
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(5);
        }

        private static void Quit()
        {
            Application.Quit();
            UnityHost.Run(10);
        }

        private static void SwitchDevice()
        {
            UnityHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "rancho-tests", Guid.NewGuid().ToString("N"));
            // Reset after the path changes, so the next start reads the new folder.
            UnityHost.Reset();
        }

        // The Facebook player reaches level 5 on one device; on another, a guest enters the farm.
        private static void EnterFarmAsAGuestOnASecondDeviceOfAPlayerAtLevelFive()
        {
            EnterFarmThroughFacebookPastTheIntro();
            StorageController.Instance.Progress.Match3Level = 5;
            // Quitting saves level 5 before the device changes.
            Quit();
            SwitchDevice();
            // No test user: the second device enters as a guest.
            FB.SetTestUser(null);
            EnterFarmPastTheIntro();
        }

        [Fact]
        public void ServerSaveChosenOnTheStartScreenEntersTheFarmAtTheServersProgress()
        {
            EnterFarmAsAGuestOnASecondDeviceOfAPlayerAtLevelFive();
            Quit();
            // Same folder, so this is the guest's device again; signed in now, its guest save and
            // the server's level-5 save disagree and the resolver shows.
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

        // A guest's device signs in with Facebook from the farm's settings: the server's save chosen reloads the farm at its
        // progress, with its characters.
        [Fact]
        public void ServerSaveChosenAtASignInOnTheFarmReloadsTheFarmWithItsCharacters()
        {
            var log = new List<string>();
            // Logs kept to check afterwards that the reload writes no "[EnableCharacters]" line.
            Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);
            EnterFarmAsAGuestOnASecondDeviceOfAPlayerAtLevelFive();
            FB.SetTestUser("1001");
            Click("UIRoot/Windows/GameUI/Top/SettingsButton");
            Click("UIRoot/Windows/GameUI/Childs/Settings/FacebookButton");
            UnityHost.RunSeconds(1);
            Click("UIRoot/Windows/FacebookSignIn/Panel/LoginButton");
            var resolver = UIMainController.Instance.GetWindow<UISavesResolver>("SavesResolverWindow");
            Assert.True(UnityHost.RunUntil(resolver.IsWindowVisible, 900));
            Click("UIRoot/Windows/SavesResolverWindow/Server");
            UnityHost.RunSeconds(15);

            Assert.Equal(5, GameController.Instance.GetMatch3Level());
            Assert.NotNull(GameObject.Find("Alice"));
            Assert.DoesNotContain(log, line => line.StartsWith("[EnableCharacters]"));
            AssertNoExceptions();
        }

        // Another device of the player saves (its name, 500 coins) while this one plays; this one then saves a name of its own
        // (state.save code 100), and the player picks the server's save in the resolver: the farm reloads at that save, and a
        // level played after it is kept on top of it at the next start.
        [Fact]
        public void ServerSaveChosenDuringPlayReloadsTheFarmAtTheServersProgressAndKeepsTheLevelPlayedAfter()
        {
            var log = new List<string>();
            Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);
            EnterFarmThroughFacebookPastTheIntro();
            // The other device's save, as the game server stand-in keeps it: another device id, its name, 500 coins, a newer date.
            var file = Path.Combine(Application.persistentDataPath, "gameserver", "gameserver.json");
            var server = JObject.Parse(File.ReadAllText(file));
            var account = server["Accounts"][0];
            // Another device id and a SaveDate one higher make the server's save another device's
            // and newer than this one's.
            account["Save"]["deviceUniqueId"] = "another device";
            account["Save"]["userData"]["userInput"] = JArray.Parse("[{'key': 'name', 'name': 'Anna'}]");
            // Index 1 holds the coins the test later reads back as 500.
            account["Save"]["progressData"]["Currencys"][1]["value"] = 500;
            account["SaveDate"] = (long)account["SaveDate"] + 1;
            // Written before this device saves, so its next save meets the newer server save.
            File.WriteAllText(file, server.ToString());

            Click("UIRoot/Windows/GameUI/Top/SettingsButton");
            Click("UIRoot/Windows/GameUI/Childs/Settings/NamesButton");
            Assert.True(Program.Type("UIRoot/Windows/GameUI/Childs/Settings/NamesMenu/UserName", "Boris"));
            Click("UIRoot/Windows/GameUI/Childs/Settings/NamesMenu/ApplyButton");
            var resolver = UIMainController.Instance.GetWindow<UISavesResolver>("SavesResolverWindow");
            Assert.True(UnityHost.RunUntil(resolver.IsWindowVisible, 900));
            Click("UIRoot/Windows/SavesResolverWindow/Server");
            UnityHost.RunSeconds(15);
            Assert.Equal("Anna", GameController.Instance.GetUserInput("name"));
            Assert.Equal(500, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.NotNull(GameObject.Find("Alice"));
            Assert.DoesNotContain(log, line => line.StartsWith("[EnableCharacters]"));

            // A fixed seed gives the same board every run, so the two taps win the level.
            UnityEngine.Random.seed = 3;
            PlayLevel(1);
            Match3Tests.PlayTutorial();
            Match3Tests.Tap(0, 0);
            Match3Tests.Tap(4, 0);
            UnityHost.RunSeconds(20);
            Click("UIRoot/Windows/LevelComplete/ContinueButton");
            UnityHost.RunSeconds(10);
            Quit();
            UnityHost.Reset();
            FB.SetTestUser("1001");
            EnterFarmThroughFacebook();
            Assert.True(UnityHost.RunUntil(() => GameController.HasInstance && GameController.Instance.GameStarted, 900));
            Assert.Equal("Anna", GameController.Instance.GetUserInput("name"));
            // Level 1 won after the reload is kept on top of the server's save and counted at this
            // start.
            Assert.Equal(2, GameController.Instance.GetMatch3Level());
            // The level's coin reward is added to the server's 500.
            Assert.True(GameController.Instance.GetCurrency(SoftCurrencyType.Coins) > 500);
            AssertNoExceptions();
        }
    }
}
