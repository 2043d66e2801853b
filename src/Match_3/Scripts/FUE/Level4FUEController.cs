/*
 * Runs the level-4 tutorial when "match3_fue_level4" is scheduled. With colliders, HUD buttons and
 * hints off, it waits for the field, plays a slot-blast step, pauses 0.5 s and plays a bomb-tap
 * step. It then restores colliders and buttons and sets showHint without RestartHint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using RanchoBlastAnalytics;


namespace Match3Engine
{
	public class Level4FUEController : FUEController
	{
		public override void StartTutor ()
		{
			base.StartTutor ();

			if (GameController.Instance.FUE.IsFUEScheduled ("match3_fue_level4"))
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

			yield return StartCoroutine (BlastSlotsFUE ("FUE_Level4", "Level4_blasttotornado", null));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (10);
			yield return new WaitForSeconds (0.5f);

			yield return StartCoroutine (TapBomb ("FUE_Level4a", "Level4_tornado", null, true));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (11);
			SetAllColliders (true);

			HUDController.EnableButtons ();
			SessionAssistant.Instance.showHint = true;
			// The schedule keys are swapped before EndAndSaveTutor, so the level-5 key is in place
			// when it runs.
			GameController.Instance.FUE.ClearScheduledFUE ("match3_fue_level4");
			GameController.Instance.FUE.ScheduleFUE ("match3_fue_level5");
			EndAndSaveTutor ();
		}


	}
}
