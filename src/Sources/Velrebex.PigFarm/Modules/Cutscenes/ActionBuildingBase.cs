/*
 * Base for building actions. Building looks the name up in the game's locations on every access
 * and gives null when no locations exist. OpenSpeedUpWindow opens the speed-up popup for the
 * parent quest and ignores its result.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionBuildingBase : ActionBase
	{
		public string BuildingName;

		protected Building Building
		{
			get
			{
				return (!(MonoSingleton<GameController>.Instance.Locations == null)) ? MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(this.BuildingName) : null;
			}
		}

		protected void OpenSpeedUpWindow()
		{
			UISpeedUpPopup window = UIMainController.Instance.GetWindow<UISpeedUpPopup>("SpeedUpPopup");
			window.OpenPopup(delegate(PopupCallbackParameters x)
			{
			}, this.ParentQuest);
		}
	}
}
