/*
 * Writes one line of character dialogue into the dialogue window and waits for its text animation
 * to end. Start opens the GameUI cutscene view when the window is not visible, and shows the
 * dialogue panel when it is hidden. It then passes the name, text and name position to
 * ShowDialogText. Update finishes once the dialogue animation stops playing.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionShowText : ActionBase
	{
		public string CharacterName;
		public string Text;
		public string DialogueId;
		public DialogueNamePosition NamePosition;
		private UICharacterDialogueWindow _dialogueWindow;

		public override void Start()
		{
			base.Start();
			_dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
			if (!IsDialogueWindowOpened())
			{
				UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenCutScene();
			}
			// Panel setup runs only while the panel is hidden, so consecutive lines reuse it.
			if (!IsDialoguePanelShown())
			{
				_dialogueWindow.ShowDialoguePanel();
				_dialogueWindow.windowAnimation.PlayCloseAnimation();
			}
			_dialogueWindow.ShowDialogText(CharacterName, Text, NamePosition);
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Update()
		{
			// This relies on Start having set _dialogueWindow. It finishes on the first frame the
			// text animation is not playing.
			if (!_dialogueWindow.dialogueAnimation.IsAnimationPlaying())
			{
				Finish();
			}
		}

		bool IsDialogueWindowOpened()
		{
			return _dialogueWindow.IsWindowVisible();
		}

		bool IsDialoguePanelShown()
		{
			return _dialogueWindow.IsDialoguePanelShown;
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
							Text = value;
							break;
						case "dialogueid":
							DialogueId = value;
							break;
						case "nameposition":
							// The parse ignores case. An unknown name throws into the catch, which
							// logs the reader's current node and returns false.
							NamePosition = (DialogueNamePosition) Enum.Parse(typeof (DialogueNamePosition), value,
								true);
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
				Debug.LogErrorFormat("{0} {1}", new object[] {subtree.Name, subtree.Value});
			}
			return false;
		}
	}
}
