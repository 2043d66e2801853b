/*
 * Shows one phrase, picked at random from the configured text keys, in a dialogue bubble over a
 * named character, then hides it when the duration runs out or the action is cut short. ReadXml
 * fills the fields, Start opens the bubble, and Update ends the action once time passes the end
 * time.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionShowRandomBubbleText : ActionBase
	{
		public string CharacterName;
		public string[] TextKeys;
		public float Duration;
		private float _endTime;
		private UIDialogueBubble bubble;

		public override void Start()
		{
			base.Start();

			// An empty character name is filled in by the stage's action owner.
			if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
			{
				ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
			}

			// For example, Time.time 10 and Duration 3 give an end time of 13.
			_endTime = Time.time + Duration;
			// The integer Range excludes its upper bound, so the index runs from 0 to Length-1; at
			// least one key is needed.
			var randomValue = TextKeys[UnityEngine.Random.Range(0, TextKeys.Length)];
			var character = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterName);
			var localizedText = Language.Get(randomValue, "Phrases");
			localizedText = TextUtils.ReplaceDialogueTextByUserInput(localizedText);
			UIMainController.Instance.GetWindow<UIGameWindow>("GameUI")
				.bubbles.ShowDialogueBubble(character, localizedText, out bubble);
		}

		public override void Finish()
		{
			base.Finish();
			if (bubble)
			{
				bubble.Hide();
				bubble = null;
			}
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			if (bubble)
			{
				bubble.Hide();
				bubble = null;
			}
		}

		public override void Update()
		{
			// The comparison is strict, so the action ends on the first frame after the end time.
			if (_endTime < Time.time)
			{
				Finish();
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
							CharacterName = value;
							break;
						case "text":
							// Each text element adds one more key to the array.
							Array.Resize(ref TextKeys, TextKeys == null ? 1 : TextKeys.Length + 1);
							TextKeys[TextKeys.Length - 1] = value;
							break;
						case "duration":
							Duration = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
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
				Debug.LogErrorFormat("{0} {1}", new object[] {name, value});
			}
			// If parsing fails, the element name and value are logged and false is returned.
			return false;
		}
	}
}
