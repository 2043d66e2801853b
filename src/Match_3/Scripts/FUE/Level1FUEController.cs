/*
 * Runs the level-1 tutorial as a coroutine. Once the field camera reports the field as shown, it
 * plays three steps in fixed order: blasting highlighted slots, pointing at the collect-task
 * panel, and pointing at the moves counter. Each step is awaited to completion before a 0.5 s
 * pause and an analytics event. Board colliders, HUD buttons and hints stay off for the whole run
 * and are restored at the end. The tutorial then clears its own schedule key and schedules
 * "match3_fue_level2". The two panel steps share a mask scale taken from the on-screen spacing of
 * the first two collect slots.
 */
using UnityEngine;
using System.Collections;

using RanchoBlastAnalytics;


namespace Match3Engine
{
	public class Level1FUEController : FUEController
	{
		public override void StartTutor ()
		{
			base.StartTutor ();

			// The coroutine starts only when "match3_fue" is not reported as scheduled. Otherwise
			// only the base setup runs.
			if (!GameController.Instance.FUE.IsFUEScheduled ("match3_fue"))
			{
				StartCoroutine (TutorRoutine ());
			}
		}

		protected override IEnumerator TutorRoutine()
		{
			SessionAssistant.Instance.showHint = false;
			fueInProgress = this;

			// Input is locked before waiting for the field, so nothing on the board or HUD can be
			// used during the intro.
			SetAllColliders (false);
			HUDController.DisableButtons (true, true);

			//show field
			yield return new WaitUntil (() => FieldCamera.Instance.IsFieldShown);

			yield return StartCoroutine (BlastSlotsFUE ("FUE_Level1", "Level1_blasttwochips", null));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (1);
			// The HUD is locked again after the slot-blast step, so the buttons stay disabled
			// going into the panel steps.
			HUDController.DisableButtons (true, true);
			yield return new WaitForSeconds (0.5f);

			yield return StartCoroutine (TaskPanelFUE ("FUE_Level1a", "Level1_collectallinthetask"));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (2);
			yield return new WaitForSeconds (0.5f);

			yield return StartCoroutine (MovesPanelFUE ("FUE_Level1b", "Level1_movesteps"));
			RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent (3);
			yield return new WaitForSeconds (0.5f);

			// Input and hints are restored first. The schedule keys are swapped before
			// EndAndSaveTutor, so the level-2 key is already set when it runs.
			SetAllColliders (true);
			HUDController.EnableButtons ();
			SessionAssistant.Instance.showHint = true;
			SessionAssistant.Instance.RestartHint ();
			GameController.Instance.FUE.ClearScheduledFUE ("match3_fue");
			GameController.Instance.FUE.ScheduleFUE ("match3_fue_level2");
			EndAndSaveTutor ();
		}

		/// <summary>
		/// Marks a tutorial as displayed and loads the step data by name. It masks the
		/// collect-slots container at its screen-space centre, shows the popup with the given text
		/// key after 0.1 s, and after another 0.8 s points a hand at collect slot 1, mirrored on x
		/// and turned 90°. It then waits for CheckCloseFUE, re-enables buttons and pauses 0.7 s.
		/// </summary>
		protected virtual IEnumerator TaskPanelFUE (string levelName, string fuePopupTextKey)
		{
			isFueDisplayed = true;
			SetFUEData (levelName);

			HUDController.DisableButtons (true, true);

			SetCenterSlot ();
			SetNearSlot ();
			float scale = GetTasksScale ();
			var slotRect = HUDController.Instance.ProgressPanel.CollectSlotsContainer.GetComponent<RectTransform> ();
			var pos = FieldCamera.WorldToScreenPoint (slotRect.TransformPoint(slotRect.rect.center));
			
			// The mask uses the GetTasksScale factor, so its size follows the on-screen size of
			// the task icons.
			mask = CreateMask (data.maskPrefab, pos, 0f, 1f, 2f, scale);
			yield return new WaitForSeconds (0.1f);

			popup = ShowPopup (data.popupPrefab, data.popupShownPos, data.popupHidePos);
			popup.ShowTextBox (fuePopupTextKey);
			yield return new WaitForSeconds (0.8f);

			Vector3 handPos = FieldCamera.WorldToScreenPoint(HUDController.GetCollectPanelSlotPos(1).Value);
			SetPointBlastImage (handPos, new Vector3 (-1f, 1f, 1f), new Vector3(0, 0, 90f));
			yield return StartCoroutine (CheckCloseFUE ());

			HUDController.EnableButtons (false);

			yield return new WaitForSeconds (0.7f);
		}


		/// <summary>
		/// Follows the same sequence as TaskPanelFUE, but the mask targets MovesCountRect.
		/// </summary>
		protected virtual IEnumerator MovesPanelFUE (string levelName, string fuePopupTextKey)
		{
			isFueDisplayed = true;
			SetFUEData (levelName);

			HUDController.DisableButtons (true, true);

			SetCenterSlot ();
			SetNearSlot ();
			float scale = GetTasksScale ();
			var slotRect = HUDController.Instance.ProgressPanel.MovesCountRect;
			var pos = FieldCamera.WorldToScreenPoint (slotRect.TransformPoint (slotRect.rect.center));

			mask = CreateMask (data.maskPrefab, pos, 0f, 1f, 2f, scale);
			yield return new WaitForSeconds (0.1f);

			popup = ShowPopup (data.popupPrefab, data.popupShownPos, data.popupHidePos);
			popup.ShowTextBox (fuePopupTextKey);
			yield return new WaitForSeconds (0.8f);

			// The hand sits 135 canvas units right of the rect centre, multiplied by the canvas
			// scaleFactor so the offset holds on any resolution. For example, a scaleFactor of 2
			// puts it 270 px to the right.
			Vector3 handPos = pos + new Vector3 (135f, 0, 0) * slotRect.GetComponentInParent<Canvas>().scaleFactor;
			SetPointBlastImage (handPos, new Vector3 (-1f, 1f, 1f), new Vector3(0, 0, 90f));
			yield return StartCoroutine (CheckCloseFUE ());
			HUDController.EnableButtons (false);

			yield return new WaitForSeconds (0.7f);
		}

		/// <summary>
		/// Divides the screen distance between collect slots 1 and 2 by a 155 px reference. For
		/// example, slots 310 px apart give a scale of 2.0. Both slot positions are read through
		/// .Value, so slots 1 and 2 must have positions.
		/// </summary>
		private float GetTasksScale()
		{
			int taskPicSizeInPixels = 155;
			var slotPos = HUDController.GetCollectPanelSlotPos (1).Value;
			var firstSlotScreenPos = FieldCamera.WorldToScreenPoint (slotPos);
			var secondSlotScreenPos = FieldCamera.WorldToScreenPoint (HUDController.GetCollectPanelSlotPos (2).Value);
			return (Vector3.Distance(firstSlotScreenPos, secondSlotScreenPos) / taskPicSizeInPixels);
		}
	}
}
