/*
 * Runs the level-2 tutorial when its key is scheduled. Before locking input it aims the cannon's
 * next shot at slot (4,4) and adds 8 cannon energy. The steps then run in order: a slot blast,
 * tapping the resulting bomb, waiting for a cannon bomb to appear, an explanation step, selecting
 * that bomb, and a final slot-blast step. Afterwards hints, buttons and colliders come back and
 * "match3_fue_level3" is scheduled.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

using RanchoBlastAnalytics;


namespace Match3Engine
{
	public class Level2FUEController : FUEController
	{
		public int test = 1;

		public override void StartTutor ()
		{
			base.StartTutor ();

			if (GameController.Instance.FUE.IsFUEScheduled ("match3_fue_level2"))
			{
				StartCoroutine (TutorRoutine ());
			}
		}

		protected override IEnumerator TutorRoutine()
		{
			SessionAssistant.Instance.showHint = false;

			// The energy bar must be a UICannonEnergyBarBoosterElement. With any other type the
			// cast gives null, and the next line dereferences it.
			var cannon = HUDController.GetEnergyBar() as UICannonEnergyBarBoosterElement;
			cannon.CustomSlotForNextShot = FieldAssistant.main.GetSlot (4, 4);

			int energy = 8;
			// Cannon energy is added only when a logic instance exists. Without one, the shot
			// target is still set but no energy is added.
			if (SessionAssistant.logic != null)
			{
				SessionAssistant.logic.AddCannonEnergy (energy);
			}

			fueInProgress = this;

			SetAllColliders (false);
			HUDController.DisableButtons (true, true);

			//show field
			yield return new WaitUntil (() => FieldCamera.Instance.IsFieldShown);

			yield return StartCoroutine (BlastSlotsFUE ("FUE_Level2", "Level2_blasttolinebomb", null, false));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (4);
			yield return new WaitForSeconds (0.5f);

			yield return StartCoroutine (TapBomb ("FUE_Level2a", "Level2_linebomb", null, false));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (5);
			// Cannon bombs exist only after the tap step has played out, so the coroutine waits
			// for at least one to exist. It then pauses 0.5 s and takes the first.
			yield return new WaitUntil (() => FieldAssistant.main.allCannonBombs.Count > 0);
			yield return new WaitForSeconds (0.5f);
			var bomb = FieldAssistant.main.allCannonBombs.FirstOrDefault ();

			yield return StartCoroutine (NoColiderFUE ("FUE_Level2c", "Level2_cannonbomb", false));
			// The bomb captured earlier is selected only after the explanation step closes.
			SessionAssistant.Instance.SelectBoosterChip (bomb);
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (6);

			yield return StartCoroutine (BlastSlotsFUE ("FUE_Level2d", "Level2_hivemechanic", null, true));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (7);
			SessionAssistant.Instance.showHint = true;
			SessionAssistant.Instance.RestartHint ();
			HUDController.EnableButtons ();
			SetAllColliders (true);

			GameController.Instance.FUE.ClearScheduledFUE ("match3_fue_level2");
			GameController.Instance.FUE.ScheduleFUE ("match3_fue_level3");
			EndAndSaveTutor ();
		}

		/// <summary>
		/// Masks the energy bar at its rect centre using the field scale, shows the popup, and
		/// places a mirrored tap image on the same point. It then waits for CheckCloseFUE and
		/// re-enables buttons, with no trailing pause.
		/// </summary>
		protected virtual IEnumerator BeehiveBoosterFUE (string levelName, string fuePopupTextKey)
		{
			isFueDisplayed = true;
			SetFUEData (levelName);

			HUDController.DisableButtons (true, true);

			var eBar = HUDController.GetEnergyBar ();

			float scale = FieldCamera.GetFieldScale();
			var pos = FieldCamera.WorldToScreenPoint (eBar.transform.TransformPoint ((eBar.transform as RectTransform).rect.center));

			mask = CreateMask (data.maskPrefab, pos, 0f, 1f, 2f, scale);
			yield return new WaitForSeconds (0.1f);

			popup = ShowPopup (data.popupPrefab, data.popupShownPos, data.popupHidePos);
			popup.ShowTextBox (fuePopupTextKey);
			yield return new WaitForSeconds (0.8f);

			SetTapBlastImage (pos, new Vector3 (-1f, 1f, 1f), new Vector3 (0, 0, -90f));
			yield return StartCoroutine (CheckCloseFUE ());

			HUDController.EnableButtons (false);
		}
	}
}
