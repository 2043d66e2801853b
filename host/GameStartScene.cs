// The "GameStart" scene: the UI root with its start screen, and the objects that live on across scenes.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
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
    }
}
