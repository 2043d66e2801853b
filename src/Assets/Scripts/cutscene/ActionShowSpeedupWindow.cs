/*
 * Opens the speed-up popup for the parent quest, both on a normal start, which then finishes at
 * once, and on a force-finish.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionShowSpeedupWindow : ActionBase
	{
		public override void Start()
		{
			base.Start();
			ShowWindow();
			Finish();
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
			ShowWindow();
		}

		private void ShowWindow()
		{
			// A quest with Duration 0 gets no popup.
			if (ParentQuest.Duration == 0)
			{
				return;
			}
			var speedUpWindow = UIMainController.Instance.GetWindow<UISpeedUpPopup>("SpeedUpPopup");
			speedUpWindow.OpenPopup(x =>
			{
			}, ParentQuest);
		}
	}
}
