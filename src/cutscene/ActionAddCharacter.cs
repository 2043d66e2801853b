/*
 * Spawns a character from a prefab at a position read from XML and holds its AI paused with
 * waypoints ignored. It then records the character in the storage controller's character cache.
 * The spawn runs on Start, after which the action finishes at once, and also on ForceFinish, so a
 * skipped cutscene still leaves the character in the scene.
 */
using CharacterSystem;
using System;
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class ActionAddCharacter : ActionBase
    {
        #region Properties (3) 

        public string characterPrefabName;
        public string characterName;
        public Vector3 characterPosition;

        #endregion Properties 

        #region Constructors (1) 

        // Public Constructors (1) 

        public ActionAddCharacter()
        {
        }

        #endregion Constructors 

        #region Methods (4) 

        // Public Methods (2) 

        public override void Start()
        {
            base.Start();
            AddCharacter();
            Finish();
        }

        /// <summary>
        /// ActionStage.ForceFinish reaches here for actions that never started, so skipping still
        /// spawns the character.
        /// </summary>
        public override void ForceFinish()
        {
            base.ForceFinish();
            AddCharacter();
        }

        // Private Methods (1) 
        private void AddCharacter()
        {
            string prefabName = this.characterPrefabName;
            // An empty prefab name falls back to the character's name, so an entry with only
            // charactername uses a prefab of that name.
            if (string.IsNullOrEmpty(this.characterPrefabName))
            {
                prefabName = this.characterName;
            }
            MonoSingleton<GameController>.Instance.CreateCharacterInScene(this.characterName, prefabName, new Vector3(this.characterPosition.x, this.characterPosition.y, this.characterPosition.z), Vector3.zero, true);
            BaseCharacter character = MonoSingleton<GameController>.Instance.GetCharacterByName(this.characterName);
            // If creation left no character under that name, nothing is paused or cached.
            if (character == null)
            {
                return;
            }

            MainCharacterAI ai = character.CharacterAI;
            if (ai != null)
            {
                // The character stays paused until something resumes it, such as a quest stage's
                // Stop, which unpauses every character with an AI.
                ai.Pause(true);
                character.MovementController.SetIgnoreWaypoints(true);
            }

            MonoSingleton<Core.StorageController>.Instance.AddCharactersInCache(character);
        }

        public override bool ReadXml(XmlReader subtree, Quests.Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            string name = string.Empty;
            string value = string.Empty;
            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    name = subtree.Name;
                    subtree.Read();
                    value = subtree.Value;
                    switch (name)
                    {
                        case "charactername":
                            characterName = value;
                            break;
                        case "characterprefabname":
                            characterPrefabName = value;
                            break;
                        case "positionx":
                            // Invariant culture makes "1.5" parse the same under any device
                            // locale.
                            characterPosition.x = Convert.ToSingle(value, CultureInfo.InvariantCulture);
                            break;
                        case "positiony":
                            // XML positiony is the ground-plane z axis, and positionUp is the
                            // height. For example, positionx 3, positiony 4 and positionUp 0 give
                            // (3, 0, 4).
                            characterPosition.z = Convert.ToSingle(value, CultureInfo.InvariantCulture);
                            break;
                        case "positionUp":
                            characterPosition.y = Convert.ToSingle(value, CultureInfo.InvariantCulture);
                            break;
                        case "donotwaitforfinish":
                            // Convert.ToBoolean accepts true or false in any letter case; any
                            // other text throws.
                            DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                // Logs which element and value failed. Fields set before the failure keep their
                // values, and false is returned.
                Debug.LogErrorFormat("{0} {1}", name, value);
            }

            return false;
        }
        #endregion Methods 
    }
}
