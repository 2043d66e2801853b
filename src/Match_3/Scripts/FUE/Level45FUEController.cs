/*
 * Teaches the Mill booster on level 45 when "match3_fue_level45" is scheduled, granting one Mill
 * if the player holds none. The coroutine disables colliders, refreshes the booster buttons, waits
 * for the field, and runs ShopBoosterFUE and then NoColiderFUE. It then restores colliders and
 * hints and schedules "match3_fue_level56".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using RanchoBlastAnalytics;


namespace Match3Engine
{
	public class Level45FUEController : FUEController
	{
		const BoosterType FUEBoosterType = BoosterType.Mill;

		public override void StartTutor ()
		{
			base.StartTutor ();

			if (GameController.Instance.FUE.IsFUEScheduled ("match3_fue_level45"))
			{
				// The grant happens only at a count of zero, so the player always has a Mill to
				// select in the shop step. It is tagged CurrencySource.FUE.
				if (GameController.Instance.GetBoosterCount(FUEBoosterType) == 0)
				{
					GameController.Instance.AddBooster (FUEBoosterType, 1, CurrencySource.FUE);
				}

				StartCoroutine (TutorRoutine ());
			}
		}

		protected override IEnumerator TutorRoutine()
		{
			SessionAssistant.Instance.showHint = false;
			fueInProgress = this;

			SetAllColliders (false);
			// The booster buttons are refreshed so the HUD count includes any grant made in
			// StartTutor.
			HUDController.RefreshBoosterButtons ();

			//show field
			yield return new WaitUntil (() => FieldCamera.Instance.IsFieldShown);

			yield return StartCoroutine (ShopBoosterFUE ("FUE_Level45", "LevelX_boostermillselect", FUEBoosterType));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (1004);

			yield return StartCoroutine (NoColiderFUE ("FUE_Level45a", "LevelX_boostermill"));

			SetAllColliders (true);

			SessionAssistant.Instance.showHint = true;
			SessionAssistant.Instance.RestartHint ();
			GameController.Instance.FUE.ClearScheduledFUE ("match3_fue_level45");
			GameController.Instance.FUE.ScheduleFUE ("match3_fue_level56");
			EndAndSaveTutor ();
		}

	}
}
