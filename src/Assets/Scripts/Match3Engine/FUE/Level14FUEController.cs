/*
 * Runs the level 14 tutorial while "match3_fue_level14" is scheduled. It locks every slot and the
 * HUD, waits for the field to be shown, and then runs BlastSlotsFUE, where only the asset's slots
 * are tappable until the player moves or CloseFue is called. After an analytics event and a 0.5 s
 * pause it restores input and hints, then schedules level 20's tutorial and saves.
 */
using System.Collections;
using Match3Engine;
using UnityEngine;
using Assets.Scripts.Core;
using RanchoBlastAnalytics;

namespace Match3Engine
{
    public class Level14FUEController : FUEController
    {
        private bool inTask;
        
        public override void StartTutor() {
            base.StartTutor();
            if (GameController.Instance.FUE.IsFUEScheduled("match3_fue_level14"))
            {
                StartCoroutine(TutorRoutine());
            }
        }

        protected override IEnumerator TutorRoutine()
        {
            SessionAssistant.Instance.showHint = false;
            fueInProgress = this;
            SetAllColliders(false);
            HUDController.DisableButtons(true, true);
            yield return new WaitUntil(() => { return FieldCamera.Instance.IsFieldShown; });
            // BlastSlotsFUE unlocks the HUD when it ends, so the outer DisableButtons covers only
            // the wait for the field and the EnableButtons after the pause repeats that unlock.
            yield return StartCoroutine(BlastSlotsFUE("FUE_Level14", "Level14_blistermechanic"));
            RanchoBlastAnalyticsController.Instance.TrackTutorialMechanicEvent(16);
            
            yield return new WaitForSeconds(0.5f);
            
            SetAllColliders(true);
            HUDController.EnableButtons();
            SessionAssistant.Instance.showHint = true;
            SessionAssistant.Instance.RestartHint();
            GameController.Instance.FUE.ClearScheduledFUE("match3_fue_level14");
            GameController.Instance.FUE.ScheduleFUE("match3_fue_level20");

            EndAndSaveTutor();
        }
    }
}
