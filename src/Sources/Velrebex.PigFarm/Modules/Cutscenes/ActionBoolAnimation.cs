/*
 * Turns a named character to a direction and switches a boolean animation parameter on or off. If
 * no character matches, it does the same on every active animation object of that name. Start
 * applies the parameter and finishes at once. ForceFinish applies it again only when the parameter
 * is being switched off. Failures in the animation-object fallback are logged and swallowed rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionBoolAnimation : ActionBase
	{
		public string CharacterName;

		public string Animation;

		public int DirectionToLook;

		public bool IsPlayAnimation;

		private CharacterSystem.BaseCharacter character;

		private List<AnimationObject> animationObjects;

		public override void Start()
		{
			base.Start();
			this.PlayBoolAnimation();
			this.Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			if (!this.IsPlayAnimation)
			{
				this.PlayBoolAnimation();
			}
		}

		private void PlayBoolAnimation()
		{
			// The stage's action owner resolves an empty name, and the result is kept in the
			// field.
			if (base.ParentStage != null && base.ParentStage.ActionOwner != null && string.IsNullOrEmpty(this.CharacterName))
			{
				base.ParentStage.ActionOwner.TryRenameCharacterName(ref this.CharacterName);
			}
			this.character = MonoSingleton<GameController>.Instance.GetCharacterByName(this.CharacterName);
			if (this.character != null)
			{
				this.character.MovementController.SetDirection(this.DirectionToLook);
				this.character.AnimController.PlayBoolAnimation(this.Animation, this.IsPlayAnimation);
				return;
			}
			// This is logged as an error whenever no character matches, even when animation
			// objects then take the parameter.
			Debug.LogError("[ActionBoolAnimation.PlayBoolAnimation] character == null!");
			// The try keeps any exception in the fallback from escaping, so Start still reaches
			// Finish; only a generic message is logged.
			try
			{
				this.animationObjects = MonoSingleton<GameController>.Instance.GetAnimationObjectByName(this.CharacterName);
				if (this.animationObjects != null && this.animationObjects.Count > 0)
				{
					foreach (AnimationObject current in this.animationObjects)
					{
						// Null or destroyed entries are logged and skipped; inactive or disabled
						// ones are skipped without a log.
						if (current == null || current.gameObject == null)
						{
							Debug.LogError("[ActionBoolAnimation.PlayBoolAnimation] Error: aObj == " + current);
						}
						else if (current.isActiveAndEnabled)
						{
							if (current.MovementController)
							{
								current.MovementController.SetDirection(this.DirectionToLook);
							}
							if (current.AnimController)
							{
								current.AnimController.PlayBoolAnimation(this.Animation, this.IsPlayAnimation);
							}
						}
					}
				}
				else
				{
					Debug.LogError("[ActionBoolAnimation.PlayBoolAnimation] Error: animationObjects == " + this.animationObjects);
				}
			}
			catch
			{
				Debug.LogError("[ActionBoolAnimation.PlayBoolAnimation] animationObjects Error!");
			}
		}

		/// <summary>
		/// Reads no "donotwaitforfinish" element, unlike the other actions in this folder.
		/// </summary>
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
						if (a == "directiontolookafter")
						{
							this.DirectionToLook = Convert.ToInt32(value);
							continue;
						}
						// Matched against the element name exactly as spelled here; true switches
						// the parameter on.
						if (a == "setboolparametr")
						{
							this.IsPlayAnimation = Convert.ToBoolean(value);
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
