using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // The farm's settings (GameUI's child window Settings) and the start screen's debug tools.
    public class SettingsTests : StartedGame
    {
        private const string Settings = "UIRoot/Windows/GameUI/Childs/Settings";

        /// <summary>
        /// One second for the settings window to open.
        /// </summary>
        private static void OpenSettings()
        {
            Click("UIRoot/Windows/GameUI/Top/SettingsButton");
            UnityHost.RunSeconds(1);
        }

        // The settings hide the journal and play buttons while open; the music toggle stops and starts the farm's theme,
        // and the choice holds at the next start.
        [Fact]
        public void MusicToggleStopsTheFarmsThemeAndIsRememberedAtTheNextStart()
        {
            EnterFarmPastTheIntro();
            var music = AudioManager.Instance.gameMusic;
            Assert.True(music.isPlaying);
            Assert.Equal("rancho_location_theme_full", music.clip.name);
            OpenSettings();
            var gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            Assert.True(UIMainController.Instance.GetWindow("Settings").IsWindowCompletelyOpen());
            // Open settings hide the journal button.
            Assert.False(((UITweenMoveAnimation)gameUI.journalButtonAnimation).isElementShown);

            Click(Settings + "/MusicToggle");
            // The toggle stops the music at once, with no frame run.
            Assert.False(music.isPlaying);
            Click(Settings + "/CloseButton");
            UnityHost.RunSeconds(1);
            Assert.True(((UITweenMoveAnimation)gameUI.journalButtonAnimation).isElementShown);

            Restart();
            // Time for the farm's music to start if the saved choice allowed it.
            UnityHost.RunSeconds(2);
            Assert.False(AudioManager.Instance.gameMusic.isPlaying);
            OpenSettings();
            Click(Settings + "/MusicToggle");
            Assert.True(AudioManager.Instance.gameMusic.isPlaying);
            AssertNoExceptions();
        }

        [Fact]
        public void RussianChosenInTheLanguageMenuShowsOnTheFarmAndIsRememberedAtTheNextStart()
        {
            EnterFarmPastTheIntro();
            var chestText = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").LockedChestText;
            Assert.Equal("Reach level 10", chestText.text);
            OpenSettings();
            Click(Settings + "/LanguageButton");
            UnityHost.Run(2);

            // The language button found as "#2" among the equally named clones; the next lines
            // show it is Russian.
            Click(Settings + "/LanguageMenu/Buttons/LanguageButton(Clone)#2");
            // The farm's text changes at once, without a restart.
            Assert.Equal("Достигните уровня 10", chestText.text);
            Assert.Equal("RU", GameObject.Find(Settings + "/LanguageButton/Code").GetComponent<TMPro.TMP_Text>().text);

            Restart();
            Assert.Equal("Достигните уровня 10", UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").LockedChestText.text);
            AssertNoExceptions();
        }

        // A name typed and applied is saved with the player's progress and shown in the menu again; an empty name cannot be
        // applied, and the last one stays.
        [Fact]
        public void NameAppliedIsSavedAndShownAndAnEmptyOneKeepsTheLast()
        {
            EnterFarmPastTheIntro();
            OpenSettings();
            Click(Settings + "/NamesButton");
            UnityHost.Run(2);
            // Two spaces typed; the name applied has one.
            Assert.True(Program.Type(Settings + "/NamesMenu/UserName", "Bob  Smith"));
            Click(Settings + "/NamesMenu/ApplyButton");
            Assert.Equal("Bob Smith", GameController.Instance.GetUserInput("name"));

            Restart();
            OpenSettings();
            Click(Settings + "/NamesButton");
            UnityHost.Run(2);
            var menu = GameObject.Find(Settings + "/NamesMenu").GetComponent<UIChangeNamesMenu>();
            Assert.Equal("Bob Smith", menu.UserNameInputField.text);
            // An empty name leaves Apply not interactable.
            Assert.True(Program.Type(Settings + "/NamesMenu/UserName", ""));
            Assert.False(menu.ApplyNamesButton.interactable);
            // Calling the handler directly, past the disabled button, still keeps the last name.
            menu.OnChangeNameButtonClick();
            Assert.Equal("Bob Smith", GameController.Instance.GetUserInput("name"));
            AssertNoExceptions();
        }

        // The shipped settings keep the debug tools off; with cheats on, the start screen's reset button forgets the player,
        // so the next start is a new player's, with the first quest's intro again.
        [Fact]
        public void ResetButtonOfTheDebugToolsMakesTheNextStartANewPlayers()
        {
            EnterFarmPastTheIntro();
            // PlayerPrefs' game_id identifies the player across starts.
            var player = PlayerPrefs.GetString("game_id");
            Application.Quit();
            UnityHost.Run(10);
            UnityHost.Reset();
            Scenes.Register();
            SceneManager.LoadScene(Scenes.GameStart);
            UnityHost.Run(2);
            // A missing GameObject converts to false.
            Assert.False(GameObject.Find("UIRoot/DebugLog"));
            Assert.False(GameObject.Find("UIRoot/Windows/StartScreen/CheatButton"));

            Application.Quit();
            UnityHost.Run(10);
            UnityHost.Reset();
            // Cheats are set on the loaded settings asset after Reset and before the start scene
            // loads.
            Resources.Load<GeneralSettings>("GeneralSettings").IsEnableCheats = true;
            Scenes.Register();
            SceneManager.LoadScene(Scenes.GameStart);
            UnityHost.Run(2);
            Click("UIRoot/Windows/StartScreen/CheatButton/ResetButton");
            Click("UIRoot/Windows/StartScreen/StartButton");
            Assert.True(UnityHost.RunUntil(() => GameController.HasInstance && GameController.Instance.GameStarted, 900));
            UnityHost.RunSeconds(3);

            Assert.NotEqual(player, PlayerPrefs.GetString("game_id"));
            // The first quest's intro shows again, as for a new player.
            Assert.True(UIMainController.Instance.GetWindow("CharacterDialogue").IsWindowVisible());
            AssertNoExceptions();
        }
    }
}
