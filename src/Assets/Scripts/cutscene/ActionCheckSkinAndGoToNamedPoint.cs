/*
 * Cutscene action that walks a character to one of several named points, chosen by a building's
 * current skin. CheckCurrentSkin compares the skin against Skins and takes the Points entry at the
 * same position. Move then resolves the character and starts movement toward that point. Update
 * finishes once movement stops, and Finish stops the movement controller before the base finish.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    internal class ActionCheckSkinAndGoToNamedPoint : ActionBase
    {
        public string CharacterName;
        public string BuildingName;
        public List<string> Skins = new List<string>();
        /// <summary>
        /// Parallel to Skins: Points[i] is used when the building's skin equals Skins[i].
        /// </summary>
        public List<string> Points = new List<string>();
        public int DirectionToLookAfter;
        public float Speed;

        private string Target;
        private MovementController _characterMoveController;

        public override void Start()
        {
            base.Start();

            CheckCurrentSkin();

            Move (Target);
        }

        void CheckCurrentSkin()
        {
            Building building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(BuildingName);

            for (int i = 0; i < Skins.Count; i++)
            {
                string skin = Skins[i];
                // The loop does not break, so with duplicate skins the last match wins. With no
                // match, Target keeps its earlier value, which is null on the first run.
                if (building.CurrentSkin == skin)
                {
                    Target = Points[i];
                }
            }
        }

        void Move(string NamedPoint)
        {
            // An empty CharacterName is taken from the stage's action owner when one exists.
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
            }

            var baseCharacter = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterName);
            // A missing character ends the action without moving anything.
            if (baseCharacter == null)
            {
                Finish();
                return;
            }
            _characterMoveController = baseCharacter.MovementController;
            _characterMoveController.MoveToTarget(NamedPoint, Speed, DirectionToLookAfter);
        }

        public override void Finish()
        {
            // Stopping first also halts a walk that is still in progress when Finish is called
            // early.
            if (_characterMoveController != null)
            {
                _characterMoveController.Stop();
            }
            base.Finish();
        }

        public override void Update()
        {
            // A null controller covers the case where Move found no character.
            if (_characterMoveController == null || !_characterMoveController.IsMoving)
            {
                Finish();
            }
        }
    }
}
