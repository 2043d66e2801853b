/*
 * Runs the level-252 tutorial when its key is scheduled. It locks colliders, HUD buttons and
 * hints, waits for the field, and plays a single slot-blast step with a custom tap image. After
 * 0.5 s it restores input, clears its key and schedules "match3_fue_level308" before
 * EndAndSaveTutor.
 */
using UnityEngine;
using System.Collections;

using RanchoBlastAnalytics;

namespace Match3Engine
{
	public class Level252FUEController : FUEController
	{
		public override void StartTutor ()
		{
			base.StartTutor ();
			if (GameController.Instance.FUE.IsFUEScheduled ("match3_fue_level252"))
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

			// The callback places a tap image 17 units left and 10 units down of the centre slot's
			// world position, rotated −90°. centerSlot is read when the callback runs, not when
			// the lambda is created.
			yield return StartCoroutine (BlastSlotsFUE ("FUE_Level252", "Level252_timermechanic", () => SetTapBlastImage (centerSlot.SlotWorldPosition + Vector3.left * 17f + Vector3.down * 10f, Vector3.one, new Vector3(0, 0, -90f))));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (26);
			yield return new WaitForSeconds (0.5f);

			SetAllColliders (true);   
			HUDController.EnableButtons ();
			SessionAssistant.Instance.showHint = true;
			SessionAssistant.Instance.RestartHint ();
			GameController.Instance.FUE.ClearScheduledFUE ("match3_fue_level252");
			GameController.Instance.FUE.ScheduleFUE ("match3_fue_level308");
			EndAndSaveTutor ();
		}
	
	}
}
