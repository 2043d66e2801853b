/*
 * Runs the level-308 tutorial when its key is scheduled. With colliders, HUD buttons and hints
 * off, it waits for the field, then plays an explanation step followed by a slot-blast step,
 * reporting an analytics event after each. It then restores input and hints, clears its key and
 * schedules "match3_fue_level363".
 */
using UnityEngine;
using System.Collections;

using RanchoBlastAnalytics;

namespace Match3Engine
{
	public class Level308FUEController : FUEController
	{
		public override void StartTutor ()
		{
			base.StartTutor ();
			if (GameController.Instance.FUE.IsFUEScheduled ("match3_fue_level308"))
			{
				StartCoroutine (TutorRoutine ());
			}
		}


		protected override IEnumerator TutorRoutine ()
		{
			SessionAssistant.Instance.showHint = false;
			fueInProgress = this;

			SetAllColliders (false);
			HUDController.DisableButtons (true, true);
			
			yield return new WaitUntil (() => FieldCamera.Instance.IsFieldShown);

			// Neither step is followed by a fixed pause. The explanation step must finish before
			// the slot-blast step begins.
			yield return StartCoroutine (NoColiderFUE ("FUE_Level308a", "Level308_beehivemechanic", true));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (27);

			yield return StartCoroutine (BlastSlotsFUE ("FUE_Level308b", "Level308_beehivemechanic_tap", null, false));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (28);
			
			SetAllColliders (true);   
			HUDController.EnableButtons ();
			SessionAssistant.Instance.showHint = true;
			SessionAssistant.Instance.RestartHint ();
			GameController.Instance.FUE.ClearScheduledFUE ("match3_fue_level308");
			GameController.Instance.FUE.ScheduleFUE ("match3_fue_level363");
			EndAndSaveTutor ();
		}


	}
}
