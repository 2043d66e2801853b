// The match-3 scene, "ToyToyScene": the field, its camera rig, pools, assistants and the session with the level loader.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        private static void BuildToyToyScene()
        {
            Debug.Log("Scene ToyToyScene loaded");
            Object.Instantiate(Resources.Load<GameObject>("Match3/ToyToyField")).name = "ToyToyField";
        }
    }
}
