/*
 * Runs the bull booster on the clicked slot's column. It spawns the bull effect 1.2 units below a
 * slot of that column and clears the column with a vertical line explosion. Only afterwards does
 * it record the booster use, call the callback and unlock input.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

namespace Match3Engine
{
	public class BoosterBull : BoosterBase
	{
        public override void Init()
        {
            boosterType = BoosterType.Bull;
        }

		override protected IEnumerator ApplyBoosterRoutine(Slot slot, UnityAction callback = null)
        {
            AudioAssistant.Shot("BoosterBullActivate");
            ControlAssistant.LockInput();


            // Chip flying stays off for the whole booster and is turned back on near the end.
            CollectLevelLogic.canFlyChip = false;

            Vector3 pos = Vector3.zero;
            Slot firstSlot = null;

            // Scans y from field.width down to 0 and keeps the first slot that exists; if none is
            // found, reading its position below fails.
            for (int i = FieldAssistant.main.field.width; i >= 0; i--)
            {
                if (firstSlot != null)
                {
                    break;
                }
                firstSlot = FieldAssistant.main.GetSlot(slot.x, i);
            }

            pos = firstSlot.transform.position + Vector3.down * 1.2f;
            PoolManager.Instance.BullBoosterEffect_Pool.GetObject().Spawn(null, pos);

            SessionAssistant.EventCount++;

            yield return StartCoroutine(LineExplodeRoutine(slot,BombLine.Directions.Vertical,true, 3.8f));

            if (GameController.Instance != null)
            {
                GameController.Instance.UseBooster(boosterType);
                GameController.Instance.DeselectBooster(boosterType);
            }
            SessionAssistant.logic.DeselectBooster(boosterType);

            if(callback!=null)
                callback.Invoke();

            CollectLevelLogic.canFlyChip = true;
          
            HUDController.RefreshBoosterButtons();

            ControlAssistant.UnlockInput(false);

            MonoSingleton<SessionAssistant>.Instance.RestartHint();
        }
    }
}
