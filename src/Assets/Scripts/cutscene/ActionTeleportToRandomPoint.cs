/*
 * Stops a named character and moves it straight to one named point, picked at random from Points
 * and looked up in its current zone's pathfinder. Start first lets the stage owner fill in an
 * empty name, then teleports and finishes at once. ForceFinish teleports too, and a character that
 * cannot be found turns the move into a no-op.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Cutscene
{
    public class ActionTeleportToRandomPoint : ActionBase
    {
        public string CharacterName;
        public List<string> Points = new List<string>();

        private MovementController _characterMoveController;

        public override void Start()
        {
            base.Start();

            // Only an empty name is handed to the owner for renaming; a name set in the data is
            // used as it is.
            if (ParentStage != null &&
                ParentStage.ActionOwner != null &&
                String.IsNullOrEmpty(CharacterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
            }

            SetCharacterPosition();

            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();

            SetCharacterPosition();
        }

        public override void Finish()
        {
            base.Finish();
        }

        private void SetCharacterPosition()
        {
            var character = GameController.Instance.GetCharacterByName(CharacterName);
            if (character == null) return;

            character.MovementController.Stop();

            character.AnimController.isSetAnimationEnd = true;

            var ai = character.CharacterAI;
            if (ai != null)
            {
                character.MovementController.SetIgnoreWaypoints(true);
            }

            _characterMoveController = character.MovementController;

            // Integer Random.Range excludes its upper bound, so three points give index 0, 1 or 2.
            // An empty list gives 0, and the indexing then throws.
            var pointName = Points[UnityEngine.Random.Range(0, Points.Count)];

            var position = PathfinderManager.Instance.ZonePathfinder(_characterMoveController.Zone).GetNamedPoint(pointName);

            character.SetPosition(position);
        }
    }
}
