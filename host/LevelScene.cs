// The farm scene, "Level_scene": its root objects are prefabs under Resources/Scenes/Level_scene/; the farm's HUD window
// (GameUI, with its child windows) is its UI, kept under the UI root's windows.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        private static readonly string[] LevelSceneObjects =
        {
            "GameController", "CameraController", "DailyBonus", "Locations", "BuildingZones", "ParticleController"
        };

        private static void BuildLevelScene()
        {
            Debug.Log("Scene Level_scene loaded");
            var farm = new GameObject("LevelSceneObjects").AddComponent<global::LevelSceneObjects>();
            foreach (var name in LevelSceneObjects)
            {
                var root = Object.Instantiate(Resources.Load<GameObject>("Scenes/Level_scene/" + name));
                root.name = name;
                if (name == "CameraController" || name == "Locations" || name == "BuildingZones")
                {
                    farm.objects.Add(root);
                }
            }
            UIMainController.Instance.GetWindow(UIConstants.WINDOW_GAME_UI);
        }
    }
}
