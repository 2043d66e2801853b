/*
 * The part of a slot that holds its chip and keeps the chip's parentSlot pointing back. It adds
 * itself to the field's allSlotsForChip when enabled and leaves that list on destroy. Every
 * SetChip marks gravity shading dirty and counts a change in the session. A static event passes
 * matched tile counts to listeners.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
    public class SlotForChip : MonoBehaviour
    {
        public static event Action<int> OnMatchTiles;

        [NonSerialized] public Chip chip;

        private Slot _slot;

        public Slot slot
        {
            get
            {
                if (_slot == null)
                {
                    _slot = GetComponent<Slot>();
                }
                return _slot;
            }
        }

        private void OnEnable()
        {
            if (FieldAssistant.main != null && !FieldAssistant.main.allSlotsForChip.Contains(this))
            {
                FieldAssistant.main.allSlotsForChip.Add(this);
            }
        }

        private void OnDestroy()
        {
            if (FieldAssistant.main != null)
            {
                FieldAssistant.main.allSlotsForChip.Remove(this);
            }
        }

        public Chip GetChip()
        {
            return chip;
        }

        public void SetChip(Chip newChip)
        {
            var old = chip;
            chip = newChip;
            // The old chip is cut loose only if it still names this slot as parent, so a chip
            // already moved on keeps its new link.
            if (old != null && old != newChip && old.parentSlot == this)
            {
                old.parentSlot = null;
            }
            if (newChip != null)
            {
                var from = newChip.parentSlot;
                // Taking a chip empties the slot it came from, unless that slot already holds
                // another chip.
                if (from != null && from != this && from.chip == newChip)
                {
                    from.chip = null;
                }
                newChip.parentSlot = this;
                newChip.transform.SetParent(transform, true);
            }
            SlotGravity.Reshading();
            var session = MonoSingleton<SessionAssistant>.Instance;
            if (session != null)
            {
                session.changes++;
            }
        }

        public static void MatchTiles(int count)
        {
            if (OnMatchTiles != null)
            {
                OnMatchTiles(count);
            }
        }
    }
}
