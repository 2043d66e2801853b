/*
 * Teaches the Bull booster on level 20 when "match3_fue_level20" is scheduled. It first makes sure
 * the player holds at least one Bull. The coroutine then disables board colliders, refreshes the
 * booster buttons, waits for the field, and runs ShopBoosterFUE followed by NoColiderFUE. Finally
 * it restores colliders and hints and schedules "match3_fue_level26".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using RanchoBlastAnalytics;


namespace Match3Engine
{
	public class Level20FUEController : FUEController
	{
		const BoosterType FUEBoosterType = BoosterType.Bull;

		public override void StartTutor ()
		{
			base.StartTutor ();

			if (GameController.Instance.FUE.IsFUEScheduled ("match3_fue_level20"))
			{
				// A Bull is granted only when the count is zero, so the booster step always has
				// one to select. An existing stock is not topped up, and the grant is tagged
				// CurrencySource.FUE.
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
			// The booster buttons are refreshed so their display includes any booster granted in
			// StartTutor.
			HUDController.RefreshBoosterButtons ();

			//show field
			yield return new WaitUntil (() => FieldCamera.Instance.IsFieldShown);

			yield return StartCoroutine (ShopBoosterFUE ("FUE_Level20", "LevelX_boosterbullselect", FUEBoosterType));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (1002);

			yield return StartCoroutine (NoColiderFUE ("FUE_Level20a", "LevelX_boosterbull"));

			SetAllColliders (true);

			SessionAssistant.Instance.showHint = true;
			SessionAssistant.Instance.RestartHint ();
			GameController.Instance.FUE.ClearScheduledFUE ("match3_fue_level20");
			GameController.Instance.FUE.ScheduleFUE ("match3_fue_level26");
			EndAndSaveTutor ();
		}

	}
}
