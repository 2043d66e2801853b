/*
 * Runs the level-363 tutorial when its key is scheduled. It plays an explanation step and a
 * slot-blast step, reporting an analytics event after each, while colliders, HUD buttons and hints
 * are off. It then restores them and clears its key.
 */
using UnityEngine;
using System.Collections;

using RanchoBlastAnalytics;

namespace Match3Engine
{
	public class Level363FUEController : FUEController
	{
		public override void StartTutor ()
		{
			base.StartTutor ();
			if (GameController.Instance.FUE.IsFUEScheduled ("match3_fue_level363"))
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

			yield return StartCoroutine (NoColiderFUE ("FUE_Level363a", "Level363_slicemechanic", true));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (29);

			yield return StartCoroutine (BlastSlotsFUE ("FUE_Level363b", "Level363_slicemechanic_tap", null, false));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (30);
			SetAllColliders (true);
			HUDController.EnableButtons ();
			SessionAssistant.Instance.showHint = true;
			SessionAssistant.Instance.RestartHint ();
			// No next key is scheduled here, so after this controller no tutorial key from this
			// file set remains.
			GameController.Instance.FUE.ClearScheduledFUE ("match3_fue_level363");
			EndAndSaveTutor ();
		}
	}
}
