/*
 * Asks the player for a line of text in the UserInput popup and stores it in GameController under
 * inputStringKey. Start opens the popup with a prompt from the "Dialogues" language table and a
 * character limit. OnTextEnter saves the entry, and Update finishes once the window has fully
 * closed. A force-finish stores defaultValue instead, so the key is set even when the popup is
 * skipped.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Cutscene
{
	internal class ActionSetUserString : ActionBase
	{
		public string inputStringKey;
		public string defaultValue;
		public string localizationTextKey;
		public int characterLimit;
		private UIUserInputWindow _userInputWindow;

		public override void Start()
		{
			base.Start();
			
			_userInputWindow = UIMainController.Instance.GetWindow<UIUserInputWindow>("UserInput");
			var text = Language.Get(localizationTextKey, "Dialogues");
			var parameters = new UserInputPopupParameters {Text = text, CharacterLimit = characterLimit};
			_userInputWindow.OpenPopup(OnTextEnter, parameters);
		}


		public override void Finish()
		{
			base.Finish();
		}

		public override void ForceFinish()
		{
			// The key gets defaultValue even though the player typed nothing.
			SetDefaultValue();
			base.ForceFinish();
		}

		public override void Update()
		{
			// This waits for the window to be completely closed, not just submitted. It relies on
			// Start having set the window.
			if (_userInputWindow.IsWindowCompletelyClosed())
			{
				Finish();
			}
		}

		private void OnTextEnter(PopupCallbackParameters obj)
		{
			// A null, empty or non-string payload stores defaultValue instead.
			var input = obj.CustomData as string;
			MonoSingleton<GameController>.Instance
				.SetUserInput(inputStringKey, string.IsNullOrEmpty(input) ? defaultValue : input);
		}

		private void SetDefaultValue()
		{
			MonoSingleton<GameController>.Instance.SetUserInput(inputStringKey, defaultValue);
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
						case "inputstringkey":
							inputStringKey = value;
							break;
						case "defaultvalue":
							defaultValue = value;
							break;
						case "localizationtextkey":
							localizationTextKey = value;
							break;
						case "characterlimit":
							// This uses the current culture. A non-integer limit throws into the
							// catch, which logs the last name and value and returns false.
							characterLimit = Convert.ToInt32(value);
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
			return false;
		}
	}
}
