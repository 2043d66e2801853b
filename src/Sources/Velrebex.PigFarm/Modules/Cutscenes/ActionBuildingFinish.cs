/*
 * Completes the timed build of a named building, refreshes its shown skin with the progress
 * transition and saves. Start does this and finishes in the same call; ForceFinish does it without
 * raising onFinish. ReadXml reads the building name, a "step" value and the detach flag.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionBuildingFinish : ActionBuildingBase
	{
		public string ProgressSkin;

		public override void Start()
		{
			base.Start();
			this.FinishTimedBuild();
			this.Finish();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Update()
		{
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			this.FinishTimedBuild();
		}

		private void FinishTimedBuild()
		{
			Building building = base.Building;
			// An unknown building name leaves everything untouched, and the action still finishes.
			if (building != null)
			{
				building.FinishTimedBuild();
				// The skin is refreshed after FinishTimedBuild so the game object shows the
				// finished build before the save.
				building.UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
				MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false, false);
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
						if (a == "building")
						{
							this.BuildingName = value;
							continue;
						}
						if (a == "step")
						{
							this.ProgressSkin = value;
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
