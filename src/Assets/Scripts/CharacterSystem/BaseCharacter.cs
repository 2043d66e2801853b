/*
 * Base scene character. On Awake it finds its AI and its skin customizer, and it reads and writes
 * the transform's world position and its Euler rotation in degrees.
 */
using UnityEngine;

namespace CharacterSystem
{
    public class BaseCharacter : AnimationObject
    {
        public string characterName;
        public Vector3 dialogueOffset;

        public MainCharacterAI CharacterAI { get; set; }

        public CharacterCustomizer CharacterCustomizer { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            CharacterAI = GetComponent<MainCharacterAI>();
            // Searching inactive children too finds a customizer whose object starts disabled.
            CharacterCustomizer = GetComponentInChildren<CharacterCustomizer>(true);
            // The inspector name is copied to the AI only when the AI has none, so a name already
            // set on the AI wins.
            if (CharacterAI != null && string.IsNullOrEmpty(CharacterAI.characterName))
            {
                CharacterAI.characterName = characterName;
            }
        }

        public Vector3 GetPosition()
        {
            return transform.position;
        }

        public Vector3 GetRotation()
        {
            return transform.eulerAngles;
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        public void SetRotation(Vector3 rotation)
        {
            transform.rotation = Quaternion.Euler(rotation);
        }
    }
}
