// The level editor's scene, "Creator" (an editor scene in Unity): the field with CreatorFieldAssistant, the action buttons,
// the match-3 scene's pools, the field camera; and the editor's menu (Clear, Load, Save, play-test), which the Unity editor
// calls, as typed commands.
using Match3Engine.Creator;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static partial class Scenes
    {
        public const string Creator = "Creator";

        private static void BuildCreator()
        {
            Debug.Log("Scene Creator loaded");
            Object.Instantiate(Resources.Load<GameObject>("Creator/Creator")).name = "Creator";
            Object.Instantiate(Resources.Load<GameObject>("Match3/ToyToyField").transform.Find("Pools").gameObject).name = "Pools";
            Object.Instantiate(Resources.Load<GameObject>("Match3/FieldCamera")).name = "FieldCamera";
        }

        // "clear", "load N [abGroup]", "save N [abGroup]", "play N [abGroup]" (play-tests level N as LevelLoadController reads it).
        public static void EditorMenu(string argument)
        {
            var parts = argument.Split(' ');
            var level = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            var abGroup = parts.Length > 2 ? parts[2] : string.Empty;
            switch (parts[0])
            {
                case "clear":
                    CreatorFieldAssistant.main.ClearLevel();
                    break;
                case "load":
                    CreatorFieldAssistant.main.LoadLevel(level, abGroup);
                    break;
                case "save":
                    CreatorFieldAssistant.main.SaveLevel(level, abGroup);
                    break;
                case "play":
                    CreatorFieldAssistant.currentLevel = level;
                    CreatorFieldAssistant.currentAbGroup = abGroup;
                    SceneManager.sceneLoaded += ShowPlayTestHud;
                    SceneManager.LoadScene(ToyToyScene);
                    break;
            }
        }

        // The play-test's HUD and windows, which the game's SceneLoader brings to the match-3 scene.
        private static void ShowPlayTestHud(Scene scene, LoadSceneMode mode)
        {
            SceneManager.sceneLoaded -= ShowPlayTestHud;
            BuildUIRoot();
            BlastCanvas.Instance.gameObject.SetActive(true);
        }
    }
}
