// The farm scene, "Level_scene".
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        private static void BuildLevelScene()
        {
            Debug.Log("Scene Level_scene loaded");
        }
    }
}
