/*
 * Runs the mole booster on a standard chip. After a mole HUD animation, it gets from the field the
 * slots holding chips with the clicked chip's id. Each unlocked slot shows a mole effect and a
 * flying copy of its chip before the base action. The booster then records the use, calls the
 * callback and unlocks input. matching stays raised from the end of the first wait until the gun
 * reappears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine
{
    public class BoosterMole : BoosterBase
    {
        public override void Init()
        {
            boosterType = BoosterType.Mole;
        }

        protected override IEnumerator ApplyBoosterRoutine(Slot slot, UnityAction callback = null)
        {
            // Deselects before the empty-slot check, so the booster is released even when nothing
            // happens; that early exit leaves input and chip flying unchanged.
            SessionAssistant.logic.DeselectBooster(boosterType);

            Chip chip = slot.GetChip();
            if (chip == null) { yield break;}

            AudioAssistant.Shot("BoosterMoleActivate");

            ControlAssistant.LockInput();
            CollectLevelLogic.canFlyChip = false;

            SessionAssistant.EventCount++;

            yield return StartCoroutine(ActivateForSlotsRoutine(slot));

            if (GameController.Instance != null)
            {
                GameController.Instance.UseBooster(boosterType);
                GameController.Instance.DeselectBooster(boosterType);
            }

            if (callback != null)
                callback.Invoke();


            CollectLevelLogic.canFlyChip = true;
            HUDController.RefreshBoosterButtons();

            ControlAssistant.UnlockInput(false);

            MonoSingleton<SessionAssistant>.Instance.RestartHint();
        }

        private IEnumerator ActivateForSlotsRoutine(Slot clickSlot)
        {
            var clickChip = clickSlot.GetChip();
            if (clickChip == null) { yield break; }

            // Timeline: 3 s of mole on screen, 1.25 s before the hits, 1 s before the gun returns
            // and 0.5 s more, 5.75 s in all.
            HUDController.ShowMole();
            HUDController.HideGun();
            yield return new WaitForSeconds(3f);
            MonoSingleton<SessionAssistant>.Instance.matching++;
            HUDController.HideMole();
            yield return new WaitForSeconds(1.25f);
            
            var slotList = FieldAssistant.main.GetOneColorChipSlots(clickChip.id);
 
            foreach (var slot in slotList)
            {
                DoActionForSlot(slot, true); 
            }

            yield return new WaitForSeconds(1f);
            HUDController.ShowGun();
            yield return new WaitForSeconds(0.5f);
            MonoSingleton<SessionAssistant>.Instance.matching--;
        }

        /// <summary>
        /// Accepts standard tiles only; timer tiles and empty slots are rejected.
        /// </summary>
        protected override bool IsCorrectChipType(Slot slot)
        {
            bool result = base.IsCorrectChipType(slot);

            Chip chip = slot.GetChip();
            if (chip)
            {
                var isStandardChip = Utils.IsStandardTile(chip.id);
                result &= isStandardChip;
            }
            else
            {
                return false;
            }

            return result;
        }

        protected override void DoActionForSlot(Slot slot, bool processNear = false)
        {
            // An unlocked slot must hold a chip, since its id and transform are read; its copy
            // follows the effect's anchor and is destroyed after 1 s. Locked slots skip this but
            // still reach the base action.
            if (!slot.GetLock())
            {
                EffectBase eff = PoolManager.Instance.MoleBoosterEffect_Pool.GetObject().Spawn(null, slot.transform.position);
                Chip chip = slot.GetChip();
                var itemData = new CollectItemData();
                itemData.id = chip.id;
                itemData.item = chip.transform;
                itemData.bornPos = chip.transform.position;
                var t = CollectLevelLogic.CreateCollectChip(itemData);
                t.transform.parent = eff.effectAnchor;
                UnityEngine.Object.Destroy(t, 1);
                AudioAssistant.Shot("ChipDestroyByMole");
            }

            base.DoActionForSlot(slot, processNear); 
        }
    }
}
