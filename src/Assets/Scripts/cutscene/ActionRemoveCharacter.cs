/*
 * Removes a named character from the scene through GameController and finishes within the same
 * Start call. On a force-finish the removal is instead queued through InvokeHelper to run after a
 * WaitForEndOfFrame. ReadXml reads only the character name.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionRemoveCharacter : ActionBase
	{
		public string characterName;

		public override void Start()
		{
			base.Start();
			RemoveCharacter();
			Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			// This is deferred to the end of the current frame instead of running inside
			// ForceFinish.
			InvokeHelper.Invoke(RemoveCharacter, new WaitForEndOfFrame());
		}

		private void RemoveCharacter()
		{
			// An empty name is taken from the stage's action owner first.
			if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(characterName))
			{
				ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);
			}
			MonoSingleton<GameController>.Instance.RemoveCharacterFromScene(characterName);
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
						case "charactername":
							characterName = value;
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
