/*
 * Shows the GameUI blackout screen with a text key. The action finishes once Duration seconds plus
 * the screen's own animation duration have passed, which Update checks each frame. ReadXml reads
 * the seconds from the "time" element.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionBlackoutScreen : ActionBase
	{
		public string TextKey;

		public int Duration;

		private UIBlackoutScreen _blackoutScreen;

		private float _endTime;

		public override void Start()
		{
			base.Start();
			// Starts at float.MaxValue so Update cannot finish the action before the real end time
			// is computed.
			this._endTime = 3.40282347E+38f;
			this._blackoutScreen = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").blackoutScreen;
			// For example, Time.time 10, Duration 3 and animDuration 0.5 give 13.5, and Update
			// finishes on the first frame after that.
			this._endTime = Time.time + (float)this.Duration + this._blackoutScreen.animDuration;
			this._blackoutScreen.Show(this.TextKey);
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Update()
		{
			if (this._endTime < Time.time)
			{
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
						if (a == "textkey")
						{
							this.TextKey = value;
							continue;
						}
						if (a == "time")
						{
							// Accepts whole seconds only; "1.5" throws and fails the read.
							this.Duration = Convert.ToInt32(value);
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
