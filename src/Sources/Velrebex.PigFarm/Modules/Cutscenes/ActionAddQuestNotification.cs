/*
 * Looks up a quest by name and shows the GameUI quest notification for it, for a given duration
 * and sliding from the chosen side, then refreshes the quest count display. The action finishes in
 * the same Start call without waiting for the notification to end. ForceFinish resets the camera
 * target and then runs Start, so a forced finish still shows the notification.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionAddQuestNotification : ActionBase
	{
		/// <summary>
		/// ShowNotification receives true for Right and false for Left.
		/// </summary>
		public enum AnimationType
		{
			Left,
			Right
		}

		public string newQuestName = string.Empty;

		public float duration;

		public ActionAddQuestNotification.AnimationType animationType;

		private UIQuestNotification _questNotification;

		public override void Start()
		{
			base.Start();
			this.ShowNotification();
			this.Finish();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void ForceFinish()
		{
			if (CameraController.Instance != null)
			{
				CameraController.Instance.ResetTargetTransform();
			}
			this.Start();
		}

		private void ShowNotification()
		{
			UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			Assets.Scripts.Quests.Quest questByName = MonoSingleton<Assets.Scripts.Quests.QuestSystem>.Instance.GetQuestByName(this.newQuestName);
			// An unknown quest name skips both the notification and the count update, and Start
			// still finishes the action.
			if (questByName == null)
			{
				return;
			}
			this._questNotification = window.questNotification;
			this._questNotification.ShowNotification(questByName, this.duration, this.animationType == ActionAddQuestNotification.AnimationType.Right);
			UIQuestCountNotification questCountNotification = window.questCountNotification;
			questCountNotification.UpdateCount();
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
						if (a == "name")
						{
							this.newQuestName = value;
							continue;
						}
						if (a == "duration")
						{
							// Parsed with the invariant culture, so "2.5" means 2.5 whatever the
							// device locale.
							this.duration = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
							continue;
						}
						if (a == "animationtype")
						{
							// Parsing ignores case, so "right" gives Right. Any other text throws,
							// is logged, and ReadXml returns false.
							this.animationType = (ActionAddQuestNotification.AnimationType)Enum.Parse(typeof(ActionAddQuestNotification.AnimationType), value, true);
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
