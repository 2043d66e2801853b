/*
 * Turns a named character to face a direction as an instant action. Start applies it and finishes.
 * ForceFinish applies it too, so a skipped cutscene still leaves the character facing that way.
 * ReadXml takes the name from "character" and the value from "direction".
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionSetDirection : ActionBase
	{
		public string characterName;
		public int direction;

		public override void Start()
		{
			base.Start();
			RotateCharacter();
			Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			RotateCharacter();
		}

		private void RotateCharacter()
		{
			var character = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName);
			// Unity's object test silently skips a missing or destroyed character.
			if (character)
			{
				character.MovementController.SetDirection(direction);
			}
		}

		public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			var name = string.Empty;
			var value = string.Empty;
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
						case "character":
							characterName = value;
							break;
						case "direction":
							// This parses with the current culture. A non-integer throws into the
							// catch, and ReadXml returns false.
							direction = Convert.ToInt32(value);
							break;
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.Message);
				Debug.LogErrorFormat("{0} {1}", new object[] {name, value});
			}
			return false;
		}
	}
}
