/*
 * Runs the lawnmower booster on the clicked slot's row. It places the mower effect on the lowest-x
 * existing slot of that row and runs a horizontal line explosion. It then records the use, calls
 * the callback, re-enables chip flying and unlocks input.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

namespace Match3Engine
{
	public class BoosterMowingMachine : BoosterBase
	{
        public override void Init()
        {
            boosterType = BoosterType.MowingMachine;
        }

        protected override IEnumerator ApplyBoosterRoutine(Slot slot, UnityAction callback = null)
        {
            AudioAssistant.Shot("BoosterLawnmoverActivate");
            ControlAssistant.LockInput();
            CollectLevelLogic.canFlyChip = false;

            Slot firstSlot = null;
            // Scans x from 0 up to field.width and keeps the first slot that exists; the effect
            // position needs one to be found.
            for (int i = 0; i <= FieldAssistant.main.field.width; i++)
            {
                if (firstSlot != null)
                {
                    break;
                }
                firstSlot = FieldAssistant.main.GetSlot(i, slot.y);
            }

            EffectBase eff =PoolManager.Instance.MowingMachineBoosterEffect_Pool.GetObject().Spawn(null, firstSlot.transform.position);

            SessionAssistant.EventCount++;

            yield return StartCoroutine(LineExplodeRoutine(slot,BombLine.Directions.Horisontal,false, 2.2f, 0.15f));

            if (GameController.Instance != null)
            {
                GameController.Instance.UseBooster(boosterType);
                GameController.Instance.DeselectBooster(boosterType);
            }
            SessionAssistant.logic.DeselectBooster(boosterType);

            if (callback != null)
                callback.Invoke();

            CollectLevelLogic.canFlyChip = true;
            HUDController.RefreshBoosterButtons();

            ControlAssistant.UnlockInput(false);

            MonoSingleton<SessionAssistant>.Instance.RestartHint();
        }
    }
}
