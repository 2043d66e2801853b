/*
 * Holds a quest name read from the "name" element; Start and Finish only run the base lifecycle.
 * ForceFinish resets the camera target when a camera exists and then calls Start instead of the
 * base ForceFinish.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionAddQuest : ActionBase
	{
		private string newQuestName = string.Empty;

		public override void Start()
		{
			base.Start();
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
			// Because Start is called here, the state ends as Running or RunningDetached rather
			// than Completed, and onFinish is not raised.
			this.Start();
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
