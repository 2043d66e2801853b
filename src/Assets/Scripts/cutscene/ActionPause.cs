/*
 * Pauses a cutscene in one of three modes. It waits a fixed time, waits for the dialogue window's
 * accept button, or waits until ActionManager stops reporting IsFUERunning. Start arms the chosen
 * mode. Update drives only the timed mode, while the button callback and the coroutine call Finish
 * for the other two. With DisableUI set, UI raycasting is off from Start until Finish.
 */
using System;
using System.Collections;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionPause : ActionBase
	{
		public float Duration;
		public bool WaitForAnyKey;
		public bool WaitForFinishFUE;

		public bool DisableUI;

		private float _endTime;

		public override void Start()
		{
			base.Start();
			// In button mode no end time is set and Update returns early, so Duration is ignored.
			if (WaitForAnyKey)
			{
				var dialogWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
				dialogWindow.ShowAcceptButton(OnAcceptButtonClick);
			}
			else
			{
				// Example: Time.time 10 and Duration 2.5 give 12.5. Update then finishes on the
				// first frame after 12.5, because its comparison is strict.
				_endTime = Time.time + Duration;
			}
			if (WaitForFinishFUE)
			{
				// WaitUntil checks the flag once per frame and calls Finish when it turns false.
				MonoSingleton<InvokeHelper>.Instance.StartCoroutine(CheckIsFUERunning());
			}
			if (DisableUI)
			{
				UIMainController.Instance.GraphicRaycasterEnabled = false;
			}
		}

		public override void Finish()
		{
			base.Finish();
			if (DisableUI)
			{
				UIMainController.Instance.GraphicRaycasterEnabled = true;
			}
		}

		public override void Update()
		{
			if (WaitForAnyKey)
			{
				return;
			}
			if (WaitForFinishFUE)
			{
				return;
			}
			if (_endTime < Time.time)
			{
				Finish();
			}
		}

		private void OnAcceptButtonClick()
		{
			Finish();
		}

		private IEnumerator CheckIsFUERunning()
		{
			yield return new WaitUntil(() => !ActionManager.Instance.IsFUERunning);
			Finish();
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
					// This steps from the element start to its text node to take the value.
					// Unknown names are logged and skipped. A bad boolean or number throws into
					// the catch, which logs the last name and value and returns false.
					subtree.Read();
					value = subtree.Value;
					switch (name)
					{
						case "pressanykey":
							WaitForAnyKey = Convert.ToBoolean(value);
							break;
						case "duration":
							Duration = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
							break;
						case "disableui":
							DisableUI = Convert.ToBoolean(value);
							break;
						default:
							Debug.LogErrorFormat("Unknown parameter: {0}:{1}", new object[] {name, value});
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
