/*
 * Runs the level-6 tutorial in the same lock, wait, step and unlock order as the other level
 * controllers, using its own ToysFUE step, then schedules the level-7 key. ToysFUE masks the
 * centre slot and shows a popup with the given text key. It then draws two arrows at fixed offsets
 * from each slot in availSlots and waits for CheckCloseFUE before re-enabling HUD buttons.
 */
namespace Match3Engine
{
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	public class Level6FUEController : FUEController
	{
		bool inTask;


		public override void StartTutor()
		{
			base.StartTutor();

			if (MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled("match3_fue_level6"))
			{
				StartCoroutine(TutorRoutine());
			}
		}


		protected override IEnumerator TutorRoutine()
		{
			MonoSingleton<SessionAssistant>.Instance.showHint = false;

			fueInProgress = this;

			SetAllColliders(false);


			HUDController.DisableButtons(true, true, null);

			yield return new WaitUntil(() => MonoSingleton<FieldCamera>.Instance.IsFieldShown);

			yield return StartCoroutine(ToysFUE("FUE_Level6", "Level6_movedowntoys"));

			MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.TrackTutorialMechanicEvent(RanchoBlastAnalytics.ProgressionTutorialMechanicType.tutorialOneUnderOfAnother);

			yield return new WaitForSeconds(0.5f);
			SetAllColliders(true);

			HUDController.EnableButtons(true);

			MonoSingleton<SessionAssistant>.Instance.showHint = true;
			MonoSingleton<SessionAssistant>.Instance.RestartHint();

			MonoSingleton<GameController>.Instance.FUE.ClearScheduledFUE("match3_fue_level6");
			MonoSingleton<GameController>.Instance.FUE.ScheduleFUE("match3_fue_level7");
			EndAndSaveTutor();
		}

		private IEnumerator ToysFUE(string levelName, string fuePopupTextKey)
		{
			// SetFUEData must run before data's mask and popup fields are read below.
			isFueDisplayed = true;

			SetFUEData(levelName);

			HUDController.DisableButtons(true, true, null);

			SetCenterSlot();
			SetNearSlot();

			var scale = GetScale();
			// The mask sits on centerSlot, so SetCenterSlot and SetNearSlot must run first to fill
			// centerSlot and availSlots.
			mask = CreateMask(data.maskPrefab, centerSlot.SlotWorldPosition, 0f, 1f, scale, scale, 1f);

			yield return new WaitForSeconds(0.1f);

			popup = ShowPopup(data.popupPrefab, data.popupShownPos, data.popupHidePos);
			popup.ShowTextBox(fuePopupTextKey);


			yield return new WaitForSeconds(0.8f);
			foreach (var slot in availSlots)
			{
				// Offsets are multiplied by the GetScale value so the arrows keep their distance
				// as the field scale changes; with a scale of 0.01, they land 1.7 and 7.9 units
				// lower than the slot.
				SetArrowBlastImage(slot.SlotWorldPosition + new Vector3(3f, -170f, 0f) * scale, new Vector3(1f, 1f, 1f), new Vector3(0f, 0f, 180f));
				SetArrowBlastImage(slot.SlotWorldPosition + new Vector3(3f, -790f, 0f) * scale, new Vector3(1f, 1f, 1f), new Vector3(0f, 0f, 180f));
			}

			yield return StartCoroutine(CheckCloseFUE());


			// Buttons are re-enabled here with false; TutorRoutine calls EnableButtons(true) after
			// this step returns.
			HUDController.EnableButtons(false);

			yield return new WaitForSeconds(0.7f);
		}
	}
}
