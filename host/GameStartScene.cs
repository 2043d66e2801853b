// The "GameStart" scene: the UI root with its start screen, and the objects kept across scenes: the server (Server,
// GameServerAPI, GameServerUpdater off until the game server starts it), analytics (RanchoBlastAnalyticsController, which keeps
// it, with its services DevToDev and AppsFlyer, and ABAnalytics) and the SceneLoader with the game's audio (Resources/Scenes/GameStart/SceneLoader.prefab). The start screen's
// Facebook button runs SceneLoader.StartFacebook, as the scene's button does.
using Assets.Scripts.Server;
using RanchoBlastAnalytics;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static partial class Scenes
    {
        private static void BuildGameStart()
        {
            Debug.Log("Scene GameStart loaded");
            BuildUIRoot();
            var server = new GameObject("Server");
            server.AddComponent<GameServerUpdater>().enabled = false;
            server.AddComponent<GameServerAPI>();
            server.AddComponent<Server>();
            var analytics = new GameObject("Analytics");
            analytics.AddComponent<DevToDevAnalyticsController>();
            analytics.AddComponent<AppsFlyerAnalyticsController>();
            analytics.AddComponent<ABAnalytics>();
            analytics.AddComponent<RanchoBlastAnalyticsController>();
            analytics.AddComponent<UnityAnalyticsController>();
            analytics.AddComponent<AnalyticsController>();
            Object.Instantiate(Resources.Load<GameObject>("Scenes/GameStart/SceneLoader")).name = "SceneLoader";
            var startScreen = UIMainController.Instance.GetWindow<UIStartScreenWindow>(UIConstants.WINDOW_START_SCREEN);
            startScreen.FacebookButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(SceneLoader.Instance.StartFacebook);
            SceneManager.sceneUnloaded += RemoveStartScreen;
        }

        // The start screen belongs to GameStart: it goes when the scene does, though the UI root lives on.
        private static void RemoveStartScreen(Scene scene)
        {
            if (scene.name != GameStart)
            {
                return;
            }
            SceneManager.sceneUnloaded -= RemoveStartScreen;
            if (UIMainController.HasInstance && UIMainController.Instance.HasWindow(UIConstants.WINDOW_START_SCREEN))
            {
                UIMainController.Instance.RemoveWindow(UIMainController.Instance.GetWindow(UIConstants.WINDOW_START_SCREEN));
            }
        }

        // The UI root (UIMainController, windows root, window animations, fade) lives on across scenes.
        private static void BuildUIRoot()
        {
            if (!UIMainController.HasInstance)
            {
                Object.Instantiate(Resources.Load<GameObject>("UI/" + UIConstants.WINDOW_UI_ROOT)).name = UIConstants.WINDOW_UI_ROOT;
            }
        }
    }
}
