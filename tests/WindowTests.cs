/*
 * Checks single windows of the start scene without the start flow or a game server: the callback
 * result for each way a popup closes, and labels filled with looked-up text. Each test begins with
 * a reset host and a fresh persistent folder, and the host is reset again after it.
 */
using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class WindowTests : IDisposable
    {
        public WindowTests()
        {
            UnityHost.Reset();
            UnityHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "rancho-tests", Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            UnityHost.Reset();
        }

        /// <summary>
        /// Loading the start scene and running two updates creates the UI, so the named window can
        /// be fetched from it.
        /// </summary>
        private static T StartAndGetWindow<T>(string name) where T : UIBaseWindow
        {
            Scenes.Register();
            SceneManager.LoadScene(Scenes.GameStart);
            UnityHost.Run(2);
            return UIMainController.Instance.GetWindow<T>(name);
        }

        [Fact]
        public void PopupCallbackTellsWhichButtonClosedThePopup()
        {
            var popup = StartAndGetWindow<UISimplePopupWindow>(UIConstants.POPUP_DEFAULT);
            PopupCallbackParameters result = null;
            popup.OpenPopup(p => result = p, "Saved", "OK");
            Assert.True(Program.Click("UIRoot/Windows/DefaultPopup/Panel/AcceptButton"));
            Assert.Equal(PopupCallbackType.Accepted, result.CallbackType);

            popup.OpenPopup(p => result = p, "Saved", "OK");
            // One step lets the popup open before Escape is fed, and a second step lets it handle
            // the key. Escape closes it as denied.
            UnityHost.Step();
            Input.FeedKeyDown(KeyCode.Escape);
            UnityHost.Step();
            Assert.Equal(PopupCallbackType.Denied, result.CallbackType);
            Assert.True(popup.IsWindowCompletelyClosed());
        }

        [Fact]
        public void PopupLabelsShowTextLookedUpByLanguage()
        {
            var popup = StartAndGetWindow<UINeedInternetConnectionPopup>(UIConstants.POPUP_NEED_CONNECTION);
            popup.OpenPopupFirstLoad(p => { });

            // Both labels are filled when the popup opens, in English here.
            Assert.Equal("An internet connection is needed to load the game for the first time.", popup.titleTextElement.text);
            Assert.Equal("Try again", popup.buttonTextElement.text);
        }
    }
}
