/*
 * Runs the level-56 tutorial when "match3_fue_level56" is scheduled. It plays a single
 * NoColiderFUE explanation step while colliders, HUD buttons and hints are off, reports an
 * analytics event and pauses 0.5 s. It then restores input and hints and schedules
 * "match3_fue_level71".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using RanchoBlastAnalytics;


namespace Match3Engine
{
	public class Level56FUEController : FUEController
	{
		public override void StartTutor ()
		{
			base.StartTutor ();

			if (GameController.Instance.FUE.IsFUEScheduled ("match3_fue_level56"))
			{
				StartCoroutine (TutorRoutine ());
			}
		}
		bool inTask;


		protected override IEnumerator TutorRoutine()
		{
			SessionAssistant.Instance.showHint = false;
			fueInProgress = this;

			SetAllColliders (false);
			HUDController.DisableButtons (true, true);

			//show field
			yield return new WaitUntil (() => FieldCamera.Instance.IsFieldShown);

			yield return StartCoroutine (NoColiderFUE ("FUE_Level56", "Level56_groundmechanic", true));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (20);
			yield return new WaitForSeconds (0.5f);

			SetAllColliders (true);

			HUDController.EnableButtons ();
			SessionAssistant.Instance.showHint = true;
			SessionAssistant.Instance.RestartHint ();
			// Clearing its own key keeps this tutorial from starting again on a later StartTutor
			// call.
			GameController.Instance.FUE.ClearScheduledFUE ("match3_fue_level56");
			GameController.Instance.FUE.ScheduleFUE ("match3_fue_level71");
			EndAndSaveTutor ();
		}


	}
}
