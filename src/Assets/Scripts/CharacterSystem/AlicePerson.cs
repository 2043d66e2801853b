/*
 * Character that, after the base Awake, gets its MainCharacterAI and copies characterName into it;
 * Start caches the scene's GameController.
 */
using UnityEngine;

namespace CharacterSystem
{
    public class AlicePerson : BaseCharacter
    {
        private GameController _gameController;

        protected override void Awake()
        {
            base.Awake();
            CharacterAI = GetComponent<MainCharacterAI>();
            CharacterAI.characterName = characterName;
        }

        void Start()
        {
            _gameController = FindObjectOfType<GameController>();
        }
    }
}
