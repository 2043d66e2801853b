/*
 * Asset data linking quest ids to building skin changes and to character placements, where
 * CharacterQuest rows can be built from cutscene nodes.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Assets.Scripts.Quests
{
    /// <summary>
    /// Data file needed to display Character in quest in progress mode
    /// </summary>
    [CreateAssetMenu(menuName = "Quests/QuestsDatabase")]
    public class QuestsDatabase : ScriptableObject
    {
        /// <summary>
        /// Quest id and Buildings that will be affected (switch mesh and material depends on quest progress)
        /// </summary>
        [Serializable]
        public class QuestInfo
        {
            public string id;
            /// <summary>
            /// Initialized so a new entry has an empty list rather than null.
            /// </summary>
            public List<QuestBuilding> buildings = new List<QuestBuilding>();
        }

        [Serializable]
        public class QuestBuilding
        {
            public string name;
            public string progressSkin;
        }

        [Header("Buildings")]
        public List<QuestInfo> quests = new List<QuestInfo>();

        [Header("Characters")]
        public List<string> needCharacters = new List<string>();

        public List<CharacterQuest> characterQuests = new List<CharacterQuest>();

        [Serializable]
        public class CharacterQuest
        {
            public string characterName;
            public string prefabName;
            public Vector3 position;
            public bool applyStartDirection;
            /// <summary>
            /// No constructor here sets applyStartDirection or direction, so node-built rows keep
            /// false and 0.
            /// </summary>
            public int direction;
            public string questKey;

            /// <summary>
            /// Kept because declaring other constructors removes the implicit parameterless one.
            /// </summary>
            public CharacterQuest() {}

            /// <summary>
            /// Node coordinates map to world axes with positionUp as height and positiony landing
            /// in z, so a node at x 2, up 1, y 7 sits at (2, 1, 7).
            /// </summary>
            public CharacterQuest(AddCharacterNode node, string questID)
            {
                characterName = node.characterName;
                prefabName = node.characterPrefabName;
                questKey = questID;
                position = new Vector3(node.positionx, node.positionUp, node.positiony);
            }
            
            /// <summary>
            /// Copies the same fields as the AddCharacterNode version.
            /// </summary>
            public CharacterQuest(AddCharacterWithBoxNode node, string questID)
            {
                characterName = node.characterName;
                prefabName = node.characterPrefabName;
                questKey = questID;
                position = new Vector3(node.positionx, node.positionUp, node.positiony);
            }

            /// <summary>
            /// Remove and go-to-and-delete rows carry only the character name and quest id; prefab
            /// stays null and position stays zero.
            /// </summary>
            public CharacterQuest(RemoveCharacterNode node, string questID)
            {
                characterName = node.characterName;
                questKey = questID;
            }
            
            public CharacterQuest(GoToAndDeleteNode node, string questID)
            {
                characterName = node.CharacterName;
                questKey = questID;
            }
        }
    }
}
