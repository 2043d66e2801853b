/*
 * Keeps, for each character name, a list of distinct action paths in the order they were added.
 * ReplayActions finds the character through GameController and adds each path again with
 * AddActionStage(path, false). Nothing is ever removed from the pool.
 */
using System.Collections.Generic;

namespace Assets.Scripts.AI
{
    // Idle action sets added to characters during play; replayed when a character reloads its idles.
    public class AIActions
    {
        private readonly Dictionary<string, List<string>> _pool = new Dictionary<string, List<string>>();

        public void AddActionsToPool(string characterName, string path)
        {
            List<string> paths;
            if (!_pool.TryGetValue(characterName, out paths))
            {
                paths = new List<string>();
                _pool.Add(characterName, paths);
            }
            // A path added twice for one character is stored once.
            if (!paths.Contains(path))
            {
                paths.Add(path);
            }
        }

        public void ReplayActions(string characterName)
        {
            List<string> paths;
            var character = GameController.Instance.GetCharacterByName(characterName);
            // An unknown character, one without AI, or one with no stored paths is left alone.
            if (character == null || character.CharacterAI == null || !_pool.TryGetValue(characterName, out paths))
            {
                return;
            }
            foreach (var path in paths)
            {
                character.CharacterAI.AddActionStage(path, false);
            }
        }
    }
}
