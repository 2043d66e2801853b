/*
 * Runs the level-3 tutorial when its key is scheduled. It disables only board colliders and hints,
 * waits for the field, and plays a slot-blast step and then a bomb-tap step. It sets showHint back
 * on without RestartHint, leaves HUD buttons as they were, and schedules "match3_fue_level4".
 */
using UnityEngine;
using System.Collections;

using RanchoBlastAnalytics;


namespace Match3Engine
{
	public class Level3FUEController : FUEController
	{
		public override void StartTutor ()
		{
			base.StartTutor ();

			if (GameController.Instance.FUE.IsFUEScheduled ("match3_fue_level3"))
			{
				StartCoroutine (TutorRoutine ());
			}
		}

		protected override IEnumerator TutorRoutine()
		{
			SessionAssistant.Instance.showHint = false;
			fueInProgress = this;

			SetAllColliders (false);

			//show field
			yield return new WaitUntil (() => FieldCamera.Instance.IsFieldShown);

			yield return StartCoroutine (BlastSlotsFUE ("FUE_Level3", "Level3_blasttocrossbomb", null));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (8);
			yield return new WaitForSeconds (0.5f);

			// The tutorial ends right after this step, with no pause before colliders return.
			yield return StartCoroutine (TapBomb ("FUE_Level3a", "Level3_crossbomb", null, true));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (9);

			SetAllColliders (true);
			SessionAssistant.Instance.showHint = true;
			GameController.Instance.FUE.ClearScheduledFUE ("match3_fue_level3");
			GameController.Instance.FUE.ScheduleFUE ("match3_fue_level4");
			EndAndSaveTutor ();
		}

	}
}
