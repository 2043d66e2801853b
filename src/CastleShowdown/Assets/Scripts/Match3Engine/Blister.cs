/*
 * Covers a slot's chip and locks it: Initialize needs slot set, saves the chip's four lock flags,
 * sets all four, and registers with FieldAssistant's cache. A match in the slot, an explosion
 * there or a match next to it crushes the blister, which restores the saved flags, spawns an
 * effect, plays a sound, reports a collected item and destroys itself; OnDestroy drops the cache
 * entry.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Blister : MonoBehaviour
    {
        public Slot slot;

        private bool _defChipLockSwap;
        private bool _defChipLockGravity;
        private bool _defChipLockReplace;
        private bool _defChipLockDestroy;
        private Chip _chip;

        public void Initialize()
        {
            // An empty slot leaves _chip null, so no flags are saved or later restored.
            _chip = slot.GetChip();
            if (_chip != null)
            {
                _defChipLockSwap = _chip.lockSwap;
                _defChipLockGravity = _chip.lockGravity;
                _defChipLockReplace = _chip.lockReplace;
                _defChipLockDestroy = _chip.lockDestroy;
                _chip.lockSwap = _chip.lockGravity = _chip.lockReplace = _chip.lockDestroy = true;
            }
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            if (FieldAssistant.main != null)
            {
                FieldAssistant.main.RemoveCachedItem(this);
            }
        }

        public bool ProcessMatchIn()
        {
            Crush();
            return true;
        }

        public bool ProcessExplodeIn()
        {
            Crush();
            return true;
        }

        public bool ProcessMatchNear(Chip near)
        {
            Crush();
            return true;
        }

        private void Crush()
        {
            // Once crushed, the slot no longer points here, so any later call returns before an
            // effect, sound or collection can repeat.
            if (slot.GetBlister() != this)
            {
                return;
            }
            slot.SetBlister(null);
            MonoSingleton<PoolManager>.Instance.BlisterCrushEffect_Pool.GetObject().Spawn(null, transform.position);
            AudioAssistant.Shot("BlisterCrush", 0.5f);
            // Flags are put back only if the chip still sits in the slot's chip slot.
            if (_chip != null && _chip.parentSlot == slot.slotForChip)
            {
                _chip.lockSwap = _defChipLockSwap;
                _chip.lockGravity = _defChipLockGravity;
                _chip.lockReplace = _defChipLockReplace;
                _chip.lockDestroy = _defChipLockDestroy;
            }
            if (SessionAssistant.logic != null)
            {
                SessionAssistant.logic.Collect(new CollectItemData
                {
                    id = 26,
                    item = transform,
                    bornPos = transform.position,
                    upScale = 0.7f
                });
            }
            Destroy(gameObject);
        }
    }
}
