/*
 * Two cutscene actions that turn a character and play a named animation on it, finishing when the
 * character's animation controller reports that the animation has ended. Both let the stage's
 * action owner supply the character name when none is given. ActionAnimWithDirection takes its
 * direction from the stage's shared action data and plays with a count of zero and no reverse.
 * ActionAnimation uses its own direction, play count, reverse and audio settings. When no
 * character has the name, it plays on every animation object with that name and waits for all of
 * them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionAnimWithDirection : ActionBase
	{
		public string CharacterName;

		public int DirectionToLook;

		public string Animation;

		public int PlayCount = 1;

		public bool PlayInReverse;

		public float Time;

		private CharacterSystem.BaseCharacter character;

		public override void Start()
		{
			base.Start();
			// The owner fills in an empty name through the ref parameter, so the resolved name
			// stays in the field for later calls.
			if (base.ParentStage != null && base.ParentStage.ActionOwner != null && string.IsNullOrEmpty(this.CharacterName))
			{
				base.ParentStage.ActionOwner.TryRenameCharacterName(ref this.CharacterName);
			}
			this.character = MonoSingleton<GameController>.Instance.GetCharacterByName(this.CharacterName);
			// A missing character finishes the action at once, and Update then returns early on
			// the null character.
			if (this.character == null)
			{
				this.Finish();
				return;
			}
			this.character.MovementController.SetDirection(this.DirectionToLook);
			this.character.AnimController.PlayAnimation(this.Animation, this.Time, 0, false, string.Empty);
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Update()
		{
			if (this.character == null)
			{
				return;
			}
			// Polled every frame; the action completes on the first frame the controller flags the
			// end.
			if (this.character.AnimController.isSetAnimationEnd)
			{
				base.Finish();
			}
		}

		public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			string a = string.Empty;
			string value = string.Empty;
			// Direction is not an element of this action's XML. It starts at 0 and is copied from
			// the parent stage's BActionData on every element read. A null ParentStage or
			// BActionData therefore throws, is logged, and makes ReadXml return false.
			this.DirectionToLook = 0;
			try
			{
				subtree.MoveToContent();
				while (subtree.Read())
				{
					if (subtree.NodeType == XmlNodeType.Element)
					{
						a = subtree.Name;
						subtree.Read();
						value = subtree.Value;
						this.DirectionToLook = base.ParentStage.BActionData.DirectionToLook;
						if (a == null)
						{
							continue;
						}
						if (a == "character")
						{
							this.CharacterName = value;
							continue;
						}
						if (a == "animation")
						{
							this.Animation = value;
							continue;
						}
						if (a == "playcount")
						{
							this.PlayCount = Convert.ToInt32(value);
							continue;
						}
						if (a == "playinreverse")
						{
							this.PlayInReverse = Convert.ToBoolean(value);
							continue;
						}
						if (a == "time")
						{
							// Parsed as a whole number and then widened, so "2" gives 2f and "2.5"
							// throws and fails the read.
							this.Time = (float)Convert.ToInt32(value);
							continue;
						}
						if (a == "donotwaitforfinish")
						{
							this.DoNotWaitForFinish = Convert.ToBoolean(value);
							continue;
						}
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.Message);
				Debug.LogErrorFormat("{0} {1}", new object[]
				{
					a,
					value
				});
			}
			return false;
		}
	}

	internal class ActionAnimation : ActionBase
	{
		public string CharacterName;

		public string Animation;

		public int DirectionToLook;

		public int PlayCount = 1;

		public bool PlayInReverse;

		public float Time;

		public bool PlayWithoutAudio;

		private CharacterSystem.BaseCharacter character;

		private List<AnimationObject> animationObjects;

		public override void Start()
		{
			base.Start();
			if (base.ParentStage != null && base.ParentStage.ActionOwner != null && string.IsNullOrEmpty(this.CharacterName))
			{
				base.ParentStage.ActionOwner.TryRenameCharacterName(ref this.CharacterName);
			}
			this.character = MonoSingleton<GameController>.Instance.GetCharacterByName(this.CharacterName);
			if (this.character != null)
			{
				this.character.MovementController.SetDirection(this.DirectionToLook);
				// The audio flag is set on the character's controller only; the animation-object
				// path below never sets it.
				this.character.AnimController.PlayWithoutAudio = this.PlayWithoutAudio;
				this.character.AnimController.PlayAnimation(this.Animation, this.Time, this.PlayCount, this.PlayInReverse, string.Empty);
				return;
			}
			// Fallback when no character has the name. Every animation object with that name is
			// turned and played, and any object lacking a movement or animation controller skips
			// that step.
			this.animationObjects = MonoSingleton<GameController>.Instance.GetAnimationObjectByName(this.CharacterName);
			if (this.animationObjects.Count > 0)
			{
				foreach (AnimationObject current in this.animationObjects)
				{
					if (current.MovementController)
					{
						current.MovementController.SetDirection(this.DirectionToLook);
					}
					if (current.AnimController)
					{
						current.AnimController.PlayAnimation(this.Animation, this.Time, this.PlayCount, this.PlayInReverse, string.Empty);
					}
				}
				return;
			}
			// Nothing matched the name, so the action finishes immediately.
			this.Finish();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Update()
		{
			if (this.character != null)
			{
				if (this.character.AnimController.isSetAnimationEnd)
				{
					this.Finish();
				}
				return;
			}
			// Objects without an animation controller count as done. If any object is still
			// playing, Update returns and checks again next frame. For example, with one object
			// ended and one still playing, the action waits for the second.
			if (this.animationObjects.Count > 0)
			{
				foreach (AnimationObject current in this.animationObjects)
				{
					if (current.AnimController != null && !current.AnimController.isSetAnimationEnd)
					{
						return;
					}
				}
				this.Finish();
			}
		}

		public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			string a = string.Empty;
			string value = string.Empty;
			try
			{
				subtree.MoveToContent();
				while (subtree.Read())
				{
					if (subtree.NodeType == XmlNodeType.Element)
					{
						a = subtree.Name;
						subtree.Read();
						value = subtree.Value;
						if (a == null)
						{
							continue;
						}
						if (a == "character")
						{
							this.CharacterName = value;
							continue;
						}
						if (a == "animation")
						{
							this.Animation = value;
							continue;
						}
						// Unlike ActionAnimWithDirection, this action reads its direction from the
						// "directiontolookafter" element.
						if (a == "directiontolookafter")
						{
							this.DirectionToLook = Convert.ToInt32(value);
							continue;
						}
						if (a == "playcount")
						{
							this.PlayCount = Convert.ToInt32(value);
							continue;
						}
						if (a == "playinreverse")
						{
							this.PlayInReverse = Convert.ToBoolean(value);
							continue;
						}
						if (a == "time")
						{
							this.Time = (float)Convert.ToInt32(value);
							continue;
						}
						if (a == "donotwaitforfinish")
						{
							this.DoNotWaitForFinish = Convert.ToBoolean(value);
							continue;
						}
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.Message);
				Debug.LogErrorFormat("{0} {1}", new object[]
				{
					a,
					value
				});
			}
			return false;
		}
	}
}
