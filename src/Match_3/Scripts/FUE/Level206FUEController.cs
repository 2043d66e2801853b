/*
 * Runs the level-206 tutorial when its schedule key is set. With colliders, HUD buttons and hints
 * off, it waits for the field, then plays two slot-blast steps back to back with 0.5 s pauses. It
 * reports one analytics event after the second step, restores input and hints, and passes the
 * chain to level 252 before EndAndSaveTutor.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using RanchoBlastAnalytics;


namespace Match3Engine
{
	public class Level206FUEController : FUEController
	{
		public override void StartTutor ()
		{
			base.StartTutor ();

			if (GameController.Instance.FUE.IsFUEScheduled ("match3_fue_level206"))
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

			yield return StartCoroutine (BlastSlotsFUE ("FUE_Level206", "Level206_goodskitremovecover", null));
			yield return new WaitForSeconds (0.5f);

			yield return StartCoroutine (BlastSlotsFUE ("FUE_Level206a", "Level206_goodskitremovefruits", null));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (25);
			yield return new WaitForSeconds (0.5f);

			SetAllColliders (true);

			HUDController.EnableButtons ();
			SessionAssistant.Instance.showHint = true;
			SessionAssistant.Instance.RestartHint ();
			// Clearing this key keeps the tutorial from starting again. The new key is the one
			// Level252FUEController checks for in StartTutor.
			GameController.Instance.FUE.ClearScheduledFUE ("match3_fue_level206");
			GameController.Instance.FUE.ScheduleFUE ("match3_fue_level252");
			EndAndSaveTutor ();
		}

	}
}
