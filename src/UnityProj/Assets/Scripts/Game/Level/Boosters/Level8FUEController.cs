/*
 * Runs the level-8 tutorial when its FUE key is scheduled. Field colliders, hints and HUD buttons
 * are locked, and one NoColiderFUE step is shown once the field camera has finished showing the
 * field. Input is restored after a short pause. Completion clears the level-8 key and schedules
 * the level-11 key.
 */
namespace Match3Engine
{
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	public class Level8FUEController : FUEController
	{
		bool inTask;


		public override void StartTutor()
		{
			base.StartTutor();

			if (MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled("match3_fue_level8"))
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

			yield return StartCoroutine(NoColiderFUE("FUE_Level8", "Level8_removehaystack", true));

			MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.TrackTutorialMechanicEvent(RanchoBlastAnalytics.ProgressionTutorialMechanicType.tutorialHaysack);

			// Half-second gap between the step closing and input returning.
			yield return new WaitForSeconds(0.5f);
			SetAllColliders(true);

			HUDController.EnableButtons(true);

			MonoSingleton<SessionAssistant>.Instance.showHint = true;
			MonoSingleton<SessionAssistant>.Instance.RestartHint();

			// The next tutorial in this chain is the level-11 key.
			MonoSingleton<GameController>.Instance.FUE.ClearScheduledFUE("match3_fue_level8");
			MonoSingleton<GameController>.Instance.FUE.ScheduleFUE("match3_fue_level11");
			EndAndSaveTutor();
		}
	}
}
