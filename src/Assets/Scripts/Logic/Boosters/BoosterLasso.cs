/*
 * Runs the lasso booster, which accepts slots with blocks, locks or goods kits as well as chips. A
 * standard or timer chip gets a copy that rides the lasso effect for its last 1.1 seconds; any
 * other slot just waits for the effect. Both paths then call ProcessBooster with Lasso on the
 * slot, record the use, invoke the callback and unlock input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

namespace Match3Engine
{
	public class BoosterLasso : BoosterBase
	{

        public override void Init()
        {
            boosterType = BoosterType.Lasso;
        }

        protected override IEnumerator ApplyBoosterRoutine(Slot slot, UnityAction callback = null)
        {
            var chip = slot.GetChip();
            var isStandardChip = chip != null
                && (Utils.IsStandardTile(chip.id) || Utils.IsTimerTile(chip.id));

            if (isStandardChip)
            {
                yield return ApplyOnStandardChip(slot, callback);
            }
            else
            {
                yield return ApplyOnGeneralSlot(slot, callback);
            }
        }

        IEnumerator ApplyOnStandardChip(Slot slot, UnityAction callback = null)
        {
            AudioAssistant.Shot("BoosterLassoActivate");
            ControlAssistant.LockInput();
          
            CollectLevelLogic.canFlyChip = false;

            // Pool 0 is used when slot.y is at least 3, pool 1 otherwise.
            EffectBase eff = PoolManager.Instance.LassoBoosterEffect_Pool[(slot.y >= 3 ? 0 : 1)].GetObject().Spawn(null, slot.transform.position);
            float timeMove = 1.1f;

            // Waits until 1.1 s remain in the effect; for a 2.5 s effect that is 1.4 s.
            yield return new WaitForSeconds(eff.GetDuration() - timeMove);
            
            // A locked slot gets no flying copy.
            if (slot.GetLock() == null)
            {
                Chip chip = slot.GetChip();

                var itemData = new CollectItemData();
                itemData.id = chip.id;
                itemData.bornPos = chip.transform.position;
                itemData.item = chip.transform;
                // The copy is parented to the effect at scale 1.1 and destroyed after 1.1 s, when
                // the effect is due to end.
                var t = CollectLevelLogic.CreateCollectChip(itemData);
                t.transform.parent = eff.transform;
                t.transform.localScale = Vector3.one*1.1f;
                UnityEngine.Object.Destroy(t, timeMove);
            }
         
            SessionAssistant.EventCount++;

            DoActionForSlot(slot, false);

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

        /// <summary>
        /// Same sequence as ApplyOnStandardChip without the chip copy, used for empty slots and for
        /// chips that are not standard or timer tiles.
        /// </summary>
        IEnumerator ApplyOnGeneralSlot(Slot slot, UnityAction callback = null)
        {
            AudioAssistant.Shot("BoosterLassoActivate");
            ControlAssistant.LockInput();
           
            CollectLevelLogic.canFlyChip = false;

            EffectBase eff = PoolManager.Instance.LassoBoosterEffect_Pool[(slot.y >= 3 ? 0 : 1)].GetObject().Spawn(null, slot.transform.position);
            float timeMove = 1.1f;

            yield return new WaitForSeconds(eff.GetDuration() - timeMove);

            SessionAssistant.EventCount++;

            DoActionForSlot(slot, false);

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

        /// <summary>
        /// With a chip, a lockDestroy chip is still accepted if the slot also has a block or lock.
        /// Without a chip, the slot needs a block, goods kit or lock.
        /// </summary>
        protected override bool IsCorrectChipType(Slot slot)
        {
            bool result = base.IsCorrectChipType(slot);

            Chip chip = slot.GetChip();
            if (chip)
            {
                result &= !chip.lockDestroy || slot.GetBlock() != null || slot.GetLock() != null;
            }
            else if (!slot.GetBlock() && !slot.GetGoodsKit() && !slot.GetLock()) //items in jail on chip
            {
                result = false;
            }

            return result;
        }

        protected override void DoActionForSlot(Slot slot, bool processNear = false)
        {
            // A null slot is ignored. The chip's powerupCombo is cleared before the slot is
            // processed with the Lasso booster type.
            if (slot != null)
            {
                var chip = slot.GetChip();
                if (chip)
                {
                    chip.powerupCombo = false;
                }

                slot.ProcessBooster(BoosterType.Lasso, false);
            }
        }
    }
}
