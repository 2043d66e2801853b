/*
 * Runs the level-7 lasso booster tutorial when its FUE key is scheduled. It grants one Lasso if
 * the player has none, then sets fueInProgress to itself and turns off colliders and
 * SessionAssistant's hint. Once the field is shown, it walks through a shop-booster step and then
 * a NoColiderFUE step. Finally it restores input and hints and hands the schedule over to the
 * level-8 key.
 */
namespace Match3Engine
{
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	public class Level7FUEController : FUEController
	{
		/// <summary>
		/// Passed to ShopBoosterFUE, while StartTutor names BoosterType.Lasso directly for the
		/// grant, so both must change together.
		/// </summary>
		private const BoosterType FUEBoosterType = BoosterType.Lasso;


		public override void StartTutor()
		{
			base.StartTutor();

			if (MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled("match3_fue_level7"))
			{
				// The top-up only happens at zero, so a player who already owns Lasso boosters
				// gets none extra.
				if (MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Lasso) == 0)
				{
					MonoSingleton<GameController>.Instance.AddBooster(BoosterType.Lasso, 1, CurrencySource.FUE);
				}
				StartCoroutine(TutorRoutine());
			}
		}


		protected override IEnumerator TutorRoutine()
		{
			// block hint animation
			MonoSingleton<SessionAssistant>.Instance.showHint = false;

			fueInProgress = this;

			// Colliders stay off for the whole routine and come back on only after both steps
			// finish.
			SetAllColliders(false);

			// React on booster change at button
			HUDController.RefreshBoosterButtons();

			// IsFieldShown turns true only when FieldCamera's show tween completes, so no popup
			// appears while the camera is still moving in.
			yield return new WaitUntil(() => MonoSingleton<FieldCamera>.Instance.IsFieldShown);

			yield return StartCoroutine(ShopBoosterFUE("FUE_Level7", "LevelX_boosterlassoselect", FUEBoosterType));

			MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.TrackTutorialMechanicEvent(RanchoBlastAnalytics.ProgressionTutorialMechanicType.boosterLasso);

			yield return StartCoroutine(NoColiderFUE("FUE_Level7a", "LevelX_boosterlasso", true));

			// enable slot colliders
			SetAllColliders(true);
			// re-enable hint anim
			MonoSingleton<SessionAssistant>.Instance.showHint = true;
			MonoSingleton<SessionAssistant>.Instance.RestartHint();

			// unregister tutorial
			MonoSingleton<GameController>.Instance.FUE.ClearScheduledFUE("match3_fue_level7");
			// Clearing this key and scheduling the level-8 one hands the chain on; EndAndSaveTutor
			// runs last.
			MonoSingleton<GameController>.Instance.FUE.ScheduleFUE("match3_fue_level8");
			EndAndSaveTutor();
		}
	}
}
