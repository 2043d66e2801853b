/*
 * Plays one animation, picked at random from a list, on a named character. If no character has
 * that name, it plays on every animation object with that name instead. Start picks the animation
 * and starts playback. Update finishes once playback reports its end, either the character's flag
 * or the flags of every object that has an animation controller.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Quests;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	public class ActionRandomAnimation : ActionBase
	{
		public string CharacterName;
		public List<string> Animations;
		public int DirectionToLook;
		public int PlayCount = 1;
		public bool PlayInReverse;
		public float Time;
		private BaseCharacter character;
		private List<AnimationObject> animationObjects;

		public override void Start()
		{
			base.Start();

			// An empty name is filled in from the stage's action owner before lookup.
			if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
			{
				ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
			}
			// The upper bound is exclusive, so with three names the index is 0, 1 or 2.
			var randomValue = UnityEngine.Random.Range(0, Animations.Count);
			var animationName = Animations[randomValue];
			character = GameController.Instance.GetCharacterByName(CharacterName);
			if ((character != null))
			{
				character.MovementController.SetDirection(DirectionToLook);
				character.AnimController.PlayAnimation(animationName, Time, PlayCount, PlayInReverse, string.Empty);
			}
			else
			{
				animationObjects = new List<AnimationObject>();
				animationObjects = GameController.Instance.GetAnimationObjectByName(CharacterName);
				if (animationObjects.Count > 0)
				{
					foreach (var animationObject in animationObjects)
					{
						if (animationObject.MovementController)
						{
							animationObject.MovementController.SetDirection(DirectionToLook);
						}
						if (animationObject.AnimController)
						{
							animationObject.AnimController.PlayAnimation(animationName, Time, PlayCount, PlayInReverse, string.Empty);
						}
					}
				}
				else
				{
					// With no character and no object by this name, the action finishes at once
					// rather than waiting in Update.
					Finish();
				}
			}
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Update()
		{
			if (character != null)
			{
				if (character.AnimController.isSetAnimationEnd)
				{
					Finish();
				}
			}
			else if (animationObjects.Count > 0)
			{
				foreach (var obj in animationObjects)
				{
					// Objects without an animation controller are skipped. Any that is still
					// playing keeps the action running this frame.
					if (obj.AnimController != null && !obj.AnimController.isSetAnimationEnd)
					{
						return;
					}
				}
				Finish();
			}
		}
	}
}
