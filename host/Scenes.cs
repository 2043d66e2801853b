// The scenes of the game, built in code: each builder creates the root objects that the Unity scene would hold.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        public const string GameStart = "GameStart";
        public const string LevelScene = "Level_scene";
        public const string ToyToyScene = "ToyToyScene";

        public static void Register()
        {
            UnityHost.RegisterScene(GameStart, BuildGameStart);
            UnityHost.RegisterScene(LevelScene, BuildLevelScene);
            UnityHost.RegisterScene(ToyToyScene, BuildToyToyScene);
            UnityHost.RegisterScene(Creator, BuildCreator);
        }
    }
}
