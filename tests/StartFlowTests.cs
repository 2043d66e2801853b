/*
 * Plays the game's start in the host program, run as its own dotnet process for each Run call, and
 * checks both what it prints and the files it leaves in the test's folder. Run sends a list of
 * commands on standard input and returns all standard output. StartTheGame is the command list for
 * a first launch. Read and LocalSave parse the JSON the game wrote; the device save is decrypted
 * first.
 */
using System;
using System.Diagnostics;
using System.IO;
using Assets.Scripts.Quests;
using EncryptStringSample;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Each run is the program in a process of its own, as a player starts the game, on one persistent folder.
    public class StartFlowTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets an empty folder of its own,
        /// and all of its runs share it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "rancho-tests", Guid.NewGuid().ToString("N"));

        private string Run(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" \"" + _folder + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                // Standard error is drained and discarded so that a full error pipe cannot block
                // the process.
                process.ErrorDataReceived += (s, e) => { };
                process.BeginErrorReadLine();
                // Each command goes on its own line, then quit, so the process ends after the last
                // one. Closing the stream means no more input comes.
                process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
                process.StandardInput.Close();
                // Output is read to its end before waiting for exit, because a process blocked on
                // a full output pipe would never exit.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        // The player clicks Start, the farm loads, and the player taps through the first quest's intro.
        private string StartTheGame()
        {
            return Run("frames 5", "click UIRoot/Windows/StartScreen/StartButton", "seconds 15",
                "click UIRoot/Windows/GameUI/Childs/CharacterDialogue/DialoguePanel/AcceptButton", "seconds 5", "tree");
        }

        private JObject Read(string file)
        {
            return JObject.Parse(File.ReadAllText(Path.Combine(_folder, file)));
        }

        // The player's save on the device, as the game reads it back.
        private JObject LocalSave()
        {
            return JObject.Parse(StringCipher.Decrypt(File.ReadAllText(Path.Combine(_folder, "data.json")), "SAVE_ENCRYPTION_KEY"));
        }

        [Fact]
        public void StartButtonLoadsTheFarmWithANewSaveAndAServerAccount()
        {
            var output = StartTheGame();

            Assert.Contains("\nGameController [GameController]", output);
            Assert.DoesNotContain("SceneLoadingScreen [", output);
            // Assert.Single fails on zero or several accounts and returns the one there is.
            var account = Assert.Single(Read("gameserver/gameserver.json")["Accounts"]);
            Assert.Equal((string)account["Token"], (string)Read("playerprefs.json")["game_token"]);
            // The server's copy of the save has the same creation time as the device's, so both
            // hold this one save.
            Assert.Equal((int)LocalSave()["progressData"]["CreateTime"], (int)account["Save"]["progressData"]["CreateTime"]);
        }

        [Fact]
        public void SecondRunLogsIntoTheSameAccountAndLoadsTheSavedProgress()
        {
            StartTheGame();
            var createTime = (int)LocalSave()["progressData"]["CreateTime"];

            var output = Run("frames 5", "click UIRoot/Windows/StartScreen/StartButton", "seconds 15", "tree");

            Assert.Contains("\nGameController [GameController]", output);
            // The second run starts past the intro: there is no intro dialogue, and the journal
            // tutorial object shows instead.
            Assert.DoesNotContain("CharacterDialogue [", output);
            Assert.Contains("open_journal(Clone) [UIFUEObjectOpenJournal]", output);
            Assert.Single(Read("gameserver/gameserver.json")["Accounts"]);
            Assert.Equal("1", (string)Read("playerprefs.json")["game_id"]);
            var save = LocalSave();
            Assert.Equal(createTime, (int)save["progressData"]["CreateTime"]);
            Assert.Equal((int)Quest.State.Complete, (int)save["questData"]["quests"][0]["State"]);
        }
    }
}
