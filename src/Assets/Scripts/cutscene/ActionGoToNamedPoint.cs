/*
 * A cutscene action that walks a character, found by name, to a named point at the given speed and
 * then turns it to the given direction. Start finds the character, letting the stage's owner
 * supply a name when none is set, and starts the move. Update ends the action once the mover is
 * gone or no longer moving. Finish stops the mover before the base finish runs. All settings come
 * from XML attributes through ReadValue.
 */
using System;
using System.Globalization;
using System.Xml;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    internal class ActionGoToNamedPoint : ActionBase
    {
        public string CharacterName;
        public string Target;
        public int DirectionToLookAfter;
        public float Time;
        public float Speed;

        private MovementController _characterMoveController;

        public override void Start()
        {
            base.Start();
            // The owner fills in only an empty name; a name read from XML is kept.
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
            }
            var character = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterName);
            if (character == null)
            {
                // With no such character the action ends at once instead of waiting for a move.
                Finish();
                return;
            }
            _characterMoveController = character.MovementController;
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
            if (_characterMoveController == null || !_characterMoveController.IsMoving)
            {
                Finish();
            }
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            return ActionXml.Read(subtree, ReadValue);
        }

        /// <summary>
        /// Virtual, so a subclass can read extra attribute names and pass the rest here. Unknown
        /// names are ignored.
        /// </summary>
        protected virtual void ReadValue(string name, string value)
        {
            switch (name)
            {
                case "character": CharacterName = value; break;
                case "pointname": Target = value; break;
                case "directiontolookafter": DirectionToLookAfter = Convert.ToInt32(value); break;
                case "speed": Speed = Convert.ToSingle(value, CultureInfo.InvariantCulture); break;
                case "time": Time = Convert.ToSingle(value, CultureInfo.InvariantCulture); break;
                case "donotwaitforfinish": DoNotWaitForFinish = Convert.ToBoolean(value); break;
            }
        }
    }
}
