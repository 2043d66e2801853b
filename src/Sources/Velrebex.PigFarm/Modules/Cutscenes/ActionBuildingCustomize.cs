/*
 * Puts a named building into customization mode with its default customize skin, opens the GameUI
 * customize window and saves. The action waits for that window to close. The close callback starts
 * the parent quest's timer when the quest is unfinished and has a positive duration, finishes the
 * action, and then reports the building's current skin and the quest id to analytics. If the
 * building does not exist, Start finishes at once.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionBuildingCustomize : ActionBuildingBase
	{
		public override void Start()
		{
			base.Start();
			if (base.Building == null)
			{
				this.Finish();
				return;
			}
			this.Customize();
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
			// Opens the window here too, so its later close callback still runs Finish and raises
			// onFinish after the forced completion.
			this.Customize();
		}

		private void OnCustomizationWindowClosed(PopupCallbackParameters obj)
		{
			this.StartQuestTimer();
			// Finish runs before tracking, and tracking then reads the skin chosen in the window
			// that just closed.
			this.Finish();
			this.TrackBuildingCustomized();
		}

		private void Customize()
		{
			Building building = base.Building;
			if (building != null)
			{
				Debug.Log("Customize");
				building.MakeCustomizeable();
				building.ChangeCustomizeSkin(this.GetDefaultCustomizeSkin().Name, BuildingTransitionType.MakeCustomizable);
				UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenCustomizeBuildingWindow(building, new Action<PopupCallbackParameters>(this.OnCustomizationWindowClosed), true);
				MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false, false);
			}
		}

		private void StartQuestTimer()
		{
			// Assumes a parent quest exists, unlike GetParentQuestId. A completed quest never
			// restarts its timer.
			if (base.ParentQuest.Status == Assets.Scripts.Quests.Quest.State.Complete)
			{
				return;
			}
			Building building = base.Building;
			// Only a positive duration starts the timer, so with duration 0 the building stays in
			// its customized state.
			if (building != null && base.ParentQuest.Duration > 0)
			{
				base.ParentQuest.TimedBuilding = this.BuildingName;
				base.ParentQuest.StartTimer();
				building.UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
				MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false, false);
			}
		}

		private BuildingSkinOption GetDefaultCustomizeSkin()
		{
			return base.Building.GetDefaultCustomizeSkin();
		}

		private void TrackBuildingCustomized()
		{
			string parentQuestId = this.GetParentQuestId();
			BuildingSkinOption currentBuildingSkin = base.Building.GetCurrentBuildingSkin();
			MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.BuildingCustomized(parentQuestId, currentBuildingSkin, base.Building);
		}

		private string GetParentQuestId()
		{
			if (base.ParentQuest == null)
			{
				return string.Empty;
			}
			// An absent or completed quest reports an empty id, so customizations outside an
			// active quest carry no quest id to analytics.
			if (base.ParentQuest.Status == Assets.Scripts.Quests.Quest.State.Complete)
			{
				return string.Empty;
			}
			return base.ParentQuest.Id;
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
