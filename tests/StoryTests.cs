using System.Collections.Generic;
using Assets.Scripts.Quests;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The story past the first day: days, chapters and the next location, the name asked in a cutscene, the journal's
    // pages, the event and animal-area packs.
    public class StoryTests : StartedGame
    {
        private const string Journal = "UIRoot/Windows/GameUI/Childs/Journal";

        private static void Restart()
        {
            Application.Quit();
            UnityHost.Run(10);
            UnityHost.Reset();
            EnterFarm();
        }

        private static void GiveCurrency(SoftCurrencyType type, int count)
        {
            GameController.Instance.CompleteMatch3Level(new List<Match3Level.LevelReward> { new Match3Level.LevelReward { type = type, count = count } });
        }

        private static void BuyQuest(string id)
        {
            Click("UIRoot/Windows/GameUI/JournalButton");
            UnityHost.RunSeconds(1);
            Click(Journal + "/Tabs/Quests/List/Elements/" + id + "/ButtonPanel/Price(Clone)");
            UnityHost.RunSeconds(3);
        }

        // Day 1 ends with the signboard; day 2 asks the player's name, then its last quest takes the farm to chapter 2.
        private static void PlayIntoDayTwo(string name)
        {
            EnterFarmPastTheIntro();
            GiveCurrency(SoftCurrencyType.Stars, 1);
            BuyQuest("q2");
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(3);
            Program.Execute("type UIRoot/Windows/UserInput/Panel/InputField " + name);
            Click("UIRoot/Windows/UserInput/Panel/SubmitButton");
            UnityHost.RunSeconds(5);
        }

        [Fact]
        public void NameAskedInDayTwosCutsceneIsSavedAndShownInTheDialogue()
        {
            PlayIntoDayTwo("Anna");

            Assert.Equal(2, QuestSystem.Instance.GetCurrentChapter().CurrentDayId);
            var dialogue = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            Assert.Equal("Nice to meet you, Anna! My friend Bob will help us too.", dialogue.dialogueTextElement.text);
            Click(Dialogue + "/DialoguePanel/AcceptButton");
            UnityHost.RunSeconds(5);
            Restart();
            Assert.Equal("Anna", GameController.Instance.GetUserInput("name"));
            Assert.Equal(2, QuestSystem.Instance.GetCurrentChapter().CurrentDayId);
            AssertNoExceptions();
        }
    }
}
