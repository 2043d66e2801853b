/*
 * Runs the windmill booster. After a 5 second wait for its effect, it hits every cell of the field
 * in eight timed steps, with a fixed mask choosing each cell's step. It then records the use,
 * calls the callback and unlocks input.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

namespace Match3Engine
{
    public class BoosterMill : BoosterBase
    {
        public override void Init()
        {
            boosterType = BoosterType.Mill;
        }
        override protected IEnumerator ApplyBoosterRoutine(Slot slot, UnityAction callback = null)
        {
            AudioAssistant.Shot("BoosterWindmillActivate");

            ControlAssistant.LockInput();
            
            CollectLevelLogic.canFlyChip = false;

            // Each cell holds the step, 0 to 7, in which that cell is hit.
            int[,] mask =
            {
                { 0, 0, 0, 0, 0, 0, 7, 7, 7, 7, 6 },
                { 1, 0, 0, 0, 0, 0, 7, 7, 7, 6, 6 },
                { 1, 1, 0, 0, 0, 0, 7, 7, 6, 6, 6 },
                { 1, 1, 1, 0, 0, 0, 7, 6, 6, 6, 6 },
                { 1, 1, 1, 1, 0, 0, 6, 6, 6, 6, 6 },
                { 1, 1, 1, 1, 1, 0, 5, 5, 5, 5, 5 },
                { 2, 2, 2, 2, 2, 3, 4, 5, 5, 5, 5 },
                { 2, 2, 2, 2, 3, 3, 4, 4, 5, 5, 5 },
                { 2, 2, 2, 3, 3, 3, 4, 4, 4, 5, 5 },
                { 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5 },
                { 2, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 }
            };

            EffectBase eff = PoolManager.Instance.MillBoosterEffect_Pool.GetObject().Spawn(null, Vector3.zero);

            SessionAssistant.EventCount++;

            yield return new WaitForSeconds(5f);
            // matching stays raised for the whole sweep.
            MonoSingleton<SessionAssistant>.Instance.matching++;
            var currField = FieldAssistant.main.field;

            int sectorCount = 8;

            // The field maps onto the mask's far corner: an 11x11 mask and a 9x9 field give
            // offsets of 2 and 2, so cell (0,0) reads mask[2,2]. A field wider or taller than 11
            // gives a negative offset and an out-of-range index.
            int offsetX = mask.GetLength(0) - currField.width;
            int offsetY = mask.GetLength(1) - currField.height;

            for (int counter = 0; counter < sectorCount; counter++)
            {
                for (int i = 0; i < currField.width; i++)
                {
                    for (int j = 0; j < currField.height; j++)
                    {
                        if (mask[i+offsetX,j+offsetY] == counter)
                        {
                            DoActionForSlot(FieldAssistant.main.GetSlot(i, j), false);
                        }
                    }
                }
                // 0.2 s between steps, so the eight steps take 1.6 s.
                yield return new WaitForSeconds(0.2f);
            }

            MonoSingleton<SessionAssistant>.Instance.matching--;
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
