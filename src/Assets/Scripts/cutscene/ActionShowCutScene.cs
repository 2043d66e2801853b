/*
 * Opens the character dialogue window for a cutscene and waits until that window is closed. Start
 * opens the GameUI cutscene view only if the dialogue window is not yet visible. It then plays the
 * window's open animation either way. Update finishes as soon as the window reports CLOSED; this
 * action never closes it itself.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionShowCutScene : ActionBase
	{
		private UICharacterDialogueWindow _dialogueWindow;

		public override void Start()
		{
			base.Start();
			_dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
			if (!IsDialogueWindowOpened())
			{
				UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenCutScene();
			}
			_dialogueWindow.windowAnimation.PlayOpenAnimation();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Update()
		{
			if (_dialogueWindow.CurrentState == UIWindow.WindowState.CLOSED)
			{
				Finish();
			}
		}

		bool IsDialogueWindowOpened()
		{
			return _dialogueWindow.IsWindowVisible();
		}

		private void OnDialogueWindowCallback(PopupCallbackParameters obj)
		{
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
					// Only the DoNotWaitForFinish flag is read; other elements are skipped.
					switch (name)
					{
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
				// This logs the reader's name and value at the point of failure, not the last
				// stored pair.
				Debug.LogErrorFormat("{0} {1}", new object[] {subtree.Name, subtree.Value});
			}

			return false;
		}
	}
}
