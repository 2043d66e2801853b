// The scenes of the game, built in code: each builder creates the root objects that the Unity scene would hold.
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        public const string GameStart = "GameStart";
        public const string LevelScene = "Level_scene";
        public const string ToyToyScene = "ToyToyScene";

        public static void Register()
        {
            UnityHost.RegisterScene(GameStart, BuildGameStart);
            UnityHost.RegisterScene(LevelScene, BuildLevelScene);
            UnityHost.RegisterScene(ToyToyScene, BuildToyToyScene);
        }

        private static void BuildGameStart()
        {
            Debug.Log("Scene GameStart loaded");
            BuildUIRoot();
            UIMainController.Instance.GetWindow(UIConstants.WINDOW_START_SCREEN);
        }

        // The UI root (UIMainController, windows root, window animations, fade) lives on across scenes.
        private static void BuildUIRoot()
        {
            if (!UIMainController.HasInstance)
            {
                Object.Instantiate(Resources.Load<GameObject>("UI/" + UIConstants.WINDOW_UI_ROOT)).name = UIConstants.WINDOW_UI_ROOT;
            }
        }

        private static void BuildLevelScene()
        {
            Debug.Log("Scene Level_scene loaded");
        }

        private static void BuildToyToyScene()
        {
            Debug.Log("Scene ToyToyScene loaded");
        }
    }
}
