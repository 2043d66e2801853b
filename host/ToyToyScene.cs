// The match-3 scene, "ToyToyScene".
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        private static void BuildToyToyScene()
        {
            Debug.Log("Scene ToyToyScene loaded");
        }
    }
}
