/*
 * Runs the beehive booster on a clicked chip. It spends energy from the HUD bar and gets from the
 * field the slots holding chips with the clicked chip's id. Those chips cannot match for 1.8
 * seconds, then their flags are restored and each of their slots is hit. Finally one move is
 * taken. Input stays locked from before the energy is used until the last step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine
{
    public class BoosterBeehive : BoosterBase
    {
        public override void Init()
        {
            boosterType = BoosterType.Beehive;
        }

        protected override IEnumerator ApplyBoosterRoutine(Slot slot, UnityAction callback = null)
        {
            // Deselection comes first, before any wait, so the booster button is released as soon
            // as the routine starts.
            SessionAssistant.logic.DeselectBooster(boosterType);

            Chip chip = slot.GetChip();

            ControlAssistant.LockInput();

            HUDController.GetEnergyBar().Use();

            yield return ActivateForChipsRoutine(chip.id);

            SessionAssistant.MovesCount--;

            if (SessionAssistant.logic != null)
            {
                SessionAssistant.logic.SpentBeehiveEnergy();
            }

            // One frame passes before the HUD refresh, hint restart and input unlock.
            yield return null;

            HUDController.RefreshBoosterButtons();

            MonoSingleton<SessionAssistant>.Instance.RestartHint();

            ControlAssistant.UnlockInput(false);
        }

        /// <summary>
        /// Valid only for an unlocked slot whose chip is a standard or timer tile without
        /// lockDestroy; an empty slot is rejected outright.
        /// </summary>
        protected override bool IsCorrectChipType(Slot slot)
        {
            bool result = base.IsCorrectChipType(slot);

            result &= !slot.GetLock();

            Chip chip = slot.GetChip();
            if (chip)
            {
                var isStandardChip = Utils.IsStandardTile(chip.id) || Utils.IsTimerTile(chip.id);
                result &= isStandardChip && !chip.lockDestroy;
            }
            else
            {
                return false;
            }

            return result;
        }

        protected override void DoActionForSlot(Slot slot, bool processNear = false)
        {
            if (slot.GetLock())
            {
                return;
            }
            base.DoActionForSlot(slot, processNear); 
        }

        IEnumerator ActivateForChipsRoutine(int _actId)
        {
            var matchChips = new Dictionary<Chip, bool>();

            var slotList = FieldAssistant.main.GetOneColorChipSlots(_actId, (chip)=> 
            {
                // Keeps each chip's own lockMatch for the restore below; Dictionary.Add throws if
                // one chip is reported twice.
                matchChips.Add(chip, chip.lockMatch);
                chip.lockMatch = true;
            });
            
            yield return new WaitForSeconds(1.8f);

            foreach (var chip in matchChips)
            {
                // A chip destroyed during the wait compares equal to null in Unity and is skipped.
                if(chip.Key != null)
                {
                    chip.Key.lockMatch = chip.Value;
                    chip.Key.animController.Stop();
                }
            }

            foreach (var slot in slotList)
            {
                DoActionForSlot(slot, true);
            }
        }
    }
}
