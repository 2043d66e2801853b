/*
 * Runs the level-41 tutorial when "match3_fue_level41" is scheduled. It plays one slot-blast step
 * with colliders, HUD buttons and hints off, reports an analytics event and pauses 0.5 s. It then
 * restores input and hints, clears its key and schedules "match3_fue_level45".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using RanchoBlastAnalytics;


namespace Match3Engine
{
	public class Level41FUEController : FUEController
	{
		public override void StartTutor ()
		{
			base.StartTutor ();

			if (GameController.Instance.FUE.IsFUEScheduled ("match3_fue_level41"))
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

			yield return StartCoroutine (BlastSlotsFUE ("FUE_Level41", "Level41_thornmechanic", null));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (19);
			yield return new WaitForSeconds (0.5f);

			SetAllColliders (true);

			HUDController.EnableButtons ();
			SessionAssistant.Instance.showHint = true;
			SessionAssistant.Instance.RestartHint ();
			// Clearing before scheduling leaves only the level-45 key set when EndAndSaveTutor
			// runs.
			GameController.Instance.FUE.ClearScheduledFUE ("match3_fue_level41");
			GameController.Instance.FUE.ScheduleFUE ("match3_fue_level45");
			EndAndSaveTutor ();
		}


	}
}
