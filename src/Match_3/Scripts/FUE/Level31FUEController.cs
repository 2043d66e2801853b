/*
 * Teaches the Mole booster on level 31 when "match3_fue_level31" is scheduled, first granting one
 * Mole if the player has none. The coroutine disables colliders and refreshes the booster buttons,
 * waits for the field, and runs ShopBoosterFUE and then NoColiderFUE. It then restores colliders
 * and hints and schedules "match3_fue_level41".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using RanchoBlastAnalytics;


namespace Match3Engine
{
	public class Level31FUEController : FUEController
	{
		const BoosterType FUEBoosterType = BoosterType.Mole;

		public override void StartTutor ()
		{
			base.StartTutor ();

			if (GameController.Instance.FUE.IsFUEScheduled ("match3_fue_level31"))
			{
				// A Mole is granted only at a count of zero, so the selection step has a booster
				// to use. The grant is tagged CurrencySource.FUE.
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
			// The booster buttons are refreshed so any grant made in StartTutor shows in the HUD.
			HUDController.RefreshBoosterButtons ();

			//show field
			yield return new WaitUntil (() => FieldCamera.Instance.IsFieldShown);

			yield return StartCoroutine (ShopBoosterFUE ("FUE_Level31", "LevelX_boostermoleselect", FUEBoosterType));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (1003);

			yield return StartCoroutine (NoColiderFUE ("FUE_Level31a", "LevelX_boostermole"));

			SetAllColliders (true);

			SessionAssistant.Instance.showHint = true;
			SessionAssistant.Instance.RestartHint ();
			GameController.Instance.FUE.ClearScheduledFUE ("match3_fue_level31");
			GameController.Instance.FUE.ScheduleFUE ("match3_fue_level41");
			EndAndSaveTutor ();
		}

	}
}
