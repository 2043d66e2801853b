/*
 * Runs the level-5 tutorial once its FUE key is scheduled. Hints, slot colliders and HUD buttons
 * are switched off, and the routine waits for the field to be shown. It then plays one
 * BlastSlotsFUE step, restores input and passes the schedule to the level-6 key.
 */
namespace Match3Engine
{
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	public class Level5FUEController : FUEController
	{
		bool inTask;


		public override void StartTutor()
		{
			base.StartTutor();

			if (MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled("match3_fue_level5"))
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

			yield return StartCoroutine(BlastSlotsFUE("FUE_Level5", "Level5_blastcombobuster"));

			MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.TrackTutorialMechanicEvent(RanchoBlastAnalytics.ProgressionTutorialMechanicType.tutorialC4Puzzle);

			// Half-second pause after the step before colliders and buttons come back.
			yield return new WaitForSeconds(0.5f);
			SetAllColliders(true);

			HUDController.EnableButtons(true);

			MonoSingleton<SessionAssistant>.Instance.showHint = true;
			MonoSingleton<SessionAssistant>.Instance.RestartHint();

			// StartTutor only starts the routine while this key is scheduled, so clearing it here
			// keeps the tutorial from running again; the level-6 key is scheduled next.
			MonoSingleton<GameController>.Instance.FUE.ClearScheduledFUE("match3_fue_level5");
			MonoSingleton<GameController>.Instance.FUE.ScheduleFUE("match3_fue_level6");
			EndAndSaveTutor();
		}
	}
}
