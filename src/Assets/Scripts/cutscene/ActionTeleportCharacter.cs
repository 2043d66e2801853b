/*
 * Moves a named character instantly to a named point in its zone and finishes within the same
 * Start call. ForceFinish places the character as well. An empty name is first filled in from the
 * stage's action owner.
 */
using Assets.Scripts.Quests;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionTeleportCharacter : ActionBase
	{
		public string CharacterName;
		public int DirectionToLookAfter;
		public string Target;
		private MovementController _characterMoveController;

		public override void Start()
		{
			base.Start();

			if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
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

		void SetCharacterPosition()
		{
			var mainCharacter = GameController.Instance.GetCharacterByName(CharacterName);
			// With no character by this name, nothing is moved.
			if (mainCharacter == null)
			{
				return;
			}
			// Current movement stops and the animation is marked ended before the jump. A
			// character with AI also ignores waypoints.
			mainCharacter.MovementController.Stop();
			mainCharacter.AnimController.isSetAnimationEnd = true;
			var mainCharacterAi = mainCharacter.CharacterAI;
			if (mainCharacterAi != null)
			{
				mainCharacter.MovementController.SetIgnoreWaypoints(true);
			}
			_characterMoveController = mainCharacter.MovementController;

			// The point comes from the pathfinder of the character's current zone. MoveToTarget is
			// then called toward the same target with DirectionToLookAfter.
			Vector3 point = PathfinderManager.Instance.ZonePathfinder(_characterMoveController.Zone).GetNamedPoint(Target);
			mainCharacter.SetPosition(point);
			mainCharacter.MovementController.MoveToTarget(Target, 3f, DirectionToLookAfter, false);
		}
	}
}
