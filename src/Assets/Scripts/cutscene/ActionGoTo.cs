/*
 * Cutscene action that walks a character to a ground point and finishes when the character stops
 * moving. ReadXml fills the target, character name, facing direction, time, speed and wait flag
 * from child elements. Start resolves the character, taking the name from the stage's action owner
 * when it is empty, and starts movement toward the target. Update polls IsMoving, and Finish stops
 * the movement controller before the base finish so that an early finish also halts the walk.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    internal class ActionGoTo : ActionBase
    {
        public string CharacterName;
        /// <summary>
        /// Only x and z are set from the XML; y stays 0.
        /// </summary>
        public Vector3 Target;
        /// <summary>
        /// Facing passed to the movement controller for when the walk ends; defaults to 0.
        /// </summary>
        public int DirectionToLookAfter = 0;
        /// <summary>
        /// Parsed from the "time" element but not used by the movement call in Start.
        /// </summary>
        public float Time;
        public float Speed;

        private MovementController _characterMoveController;


        #region Xml

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            var localName = string.Empty;
            var value = string.Empty;

            try
            {
                subtree.MoveToContent();
                // Reset so that a coordinate element left out of the XML reads as 0.
                Target = new Vector3();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    localName = subtree.Name;
                    // One more Read moves onto the element's text node; element names not in the
                    // switch are skipped.
                    subtree.Read();
                    value = subtree.Value;
                    switch (localName)
                    {
                        case "targetx":
                            // Parsed as double with invariant culture and narrowed to float, so
                            // "2.5" reads the same on any locale.
                            Target.x = (float) Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "targety":
                            // The XML "targety" value becomes world z, so the point lies on the
                            // ground plane.
                            Target.z = (float) Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "character":
                            CharacterName = value;
                            break;
                        case "directiontolookafter":
                            // Convert.ToInt32 here uses the current culture and throws on
                            // non-numeric text, which makes ReadXml return false.
                            DirectionToLookAfter = Convert.ToInt32(value);
                            break;
                        case "time":
                            Time = (float) Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "speed":
                            Speed = (float) Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                // The element name and value that failed are logged after the message, and the
                // method returns false.
                Debug.LogErrorFormat("{0} {1}", localName, value);
            }
            return false;
        }

        #endregion

        public override void Start()
        {
            base.Start();

            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
            }

            var baseCharacter = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterName);
            if (baseCharacter == null)
            {
                // With no character there is nothing to move, so the action ends without setting a
                // controller.
                Finish();
                return;
            }
            _characterMoveController = baseCharacter.MovementController;
            _characterMoveController.MoveToTarget(Target, Speed, DirectionToLookAfter);
        }

        public override void Finish()
        {
            if (_characterMoveController != null)
            {
                _characterMoveController.Stop();
            }
            base.Finish();
        }

        public override void Update()
        {
            // A null controller covers the case where Start found no character.
            if (_characterMoveController == null || !_characterMoveController.IsMoving)
            {
                Finish();
            }
        }
    }
}
