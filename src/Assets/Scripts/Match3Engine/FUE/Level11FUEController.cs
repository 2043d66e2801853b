/*
 * Runs the level 11 tutorial on the mowing-machine booster while "match3_fue_level11" is
 * scheduled. It grants one booster first if the player has none. Next, ShopBoosterFUE points at
 * the booster button, which locks and unlocks the HUD itself, and after an analytics event a
 * NoColiderFUE step explains its use. Finally, colliders and hints are restored, level 14's
 * tutorial is scheduled in place of this one, and the progress is saved.
 */
using System.Collections;
using Match3Engine;
using RanchoBlastAnalytics;
using UnityEngine;

namespace Match3Engine
{
    public class Level11FUEController : FUEController
    {
        private const BoosterType FUEBoosterType = BoosterType.MowingMachine;
        
        public override void StartTutor()
        {
            base.StartTutor();
            if (GameController.Instance.FUE.IsFUEScheduled("match3_fue_level11"))
            {
                if (GameController.Instance.GetBoosterCount(FUEBoosterType) == 0)
                {
                    GameController.Instance.AddBooster(FUEBoosterType, 1, CurrencySource.FUE);
                }
                StartCoroutine(TutorRoutine());
            }
        }
        
        protected override IEnumerator TutorRoutine()
        {
            SessionAssistant.Instance.showHint = false;
            fueInProgress = this;
            SetAllColliders(false);
            // Runs after StartTutor may have just granted a booster, before ShopBoosterFUE looks
            // up the booster button.
            HUDController.RefreshBoosterButtons();
            yield return new WaitUntil(() => { return FieldCamera.Instance.IsFieldShown; });
            yield return StartCoroutine(ShopBoosterFUE("FUE_Level11", "LevelX_boostermowerselect", BoosterType.MowingMachine));
            RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent(1001);

            yield return StartCoroutine(NoColiderFUE("FUE_Level11a", "LevelX_boostermower", true));
            SetAllColliders(true);
            SessionAssistant.Instance.showHint = true;
            SessionAssistant.Instance.RestartHint();
            GameController.Instance.FUE.ClearScheduledFUE("match3_fue_level11");
            GameController.Instance.FUE.ScheduleFUE("match3_fue_level14");
            EndAndSaveTutor();
        }
    }
}
