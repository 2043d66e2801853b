/*
 * Moves chips down the field one slot per step. An empty slot that can receive looks straight up,
 * past empty passable slots, for a chip to take. Failing that, a shadowed slot takes a chip
 * diagonally, first from the upper left, then from the upper right. A slot is shadowed when it has
 * no open straight line up to a generator or output portal. All shadow flags are recomputed by the
 * next slot update after Reshading marks them dirty.
 */
using UnityEngine;

namespace Match3Engine
{
    public class SlotGravity : MonoBehaviour
    {
        private static bool _shadingDirty = true;

        private Slot _slot;

        public bool shadow { get; private set; }

        public static void Reshading()
        {
            _shadingDirty = true;
        }

        private void Awake()
        {
            _slot = GetComponent<Slot>();
        }

        private void OnEnable()
        {
            if (FieldAssistant.main != null && !FieldAssistant.main.allSlotGravities.Contains(this))
            {
                FieldAssistant.main.allSlotGravities.Add(this);
            }
        }

        private void OnDestroy()
        {
            if (FieldAssistant.main != null)
            {
                FieldAssistant.main.allSlotGravities.Remove(this);
            }
        }

        private static void Recalculate()
        {
            // Cleared first, so only one Update after a Reshading call does the full pass.
            _shadingDirty = false;
            foreach (var gravity in FieldAssistant.main.allSlotGravities)
            {
                if (gravity != null)
                {
                    gravity.shadow = !gravity.HasStraightSupply();
                }
            }
        }

        private bool HasStraightSupply()
        {
            var current = _slot;
            // Walks upward: a slot with a generator or an output portal (id > 0) counts as supply,
            // and a missing or blocked upper slot ends the walk. With a generator two up and an
            // empty slot between, the result is true; with a block between, false.
            while (true)
            {
                // an output portal is fed by its input portal (Portal), as a generator feeds its slot
                if (current.GetComponent<SlotGenerator>() != null || (current.GetPortal() != null && current.GetPortal().id > 0))
                {
                    return true;
                }
                var top = current.GetNeighbour(Side.Top);
                if (top == null || IsBlocked(top))
                {
                    return false;
                }
                current = top;
            }
        }

        private static bool IsBlocked(Slot slot)
        {
            var chip = slot.GetChip();
            return !slot.gravity || slot.locked || slot.GetBlock() != null || IsInputPortal(slot) || (chip != null && chip.lockGravity);
        }

        private static bool IsInputPortal(Slot slot)
        {
            var portal = slot.GetPortal();
            return portal != null && portal.id < 0;
        }

        public static bool CanReceive(Slot slot)
        {
            // Passable slots never take a chip; the search in Update looks through them instead.
            return slot.gravity && !slot.passable && !slot.locked && slot.waitChip <= 0 && slot.GetBlock() == null
                && slot.GetHoney() == null && slot.GetChip() == null;
        }

        private static bool CanGive(Slot slot)
        {
            if (IsBlocked(slot) || slot.waitChip > 0)
            {
                return false;
            }
            var chip = slot.GetChip();
            // A chip being destroyed, matched or swap-animated stays where it is until that ends.
            return chip != null && !chip.lockGravity && !chip.destroing && !chip.matching && !chip.swappingAnim;
        }

        private void Update()
        {
            var session = MonoSingleton<SessionAssistant>.Instance;
            if (session == null || !session.enabled || FieldAssistant.main == null || !session.CanIGravity())
            {
                return;
            }
            if (_shadingDirty)
            {
                Recalculate();
            }
            if (!CanReceive(_slot))
            {
                return;
            }

            var source = _slot.GetNeighbour(Side.Top);
            // Skips empty passable slots, so a chip two up over a passable gap falls straight into
            // this slot.
            while (source != null && source.passable && !IsBlocked(source) && source.GetChip() == null)
            {
                source = source.GetNeighbour(Side.Top);
            }
            if (source != null && CanGive(source))
            {
                _slot.SetChip(source.GetChip());
                return;
            }

            // Only shadowed slots fill diagonally; a slot with straight supply waits for chips
            // from above.
            if (shadow)
            {
                TakeDiagonal(Side.Left);
                if (_slot.GetChip() == null)
                {
                    TakeDiagonal(Side.Right);
                }
            }
        }

        private void TakeDiagonal(Side side)
        {
            var neighbour = _slot.GetNeighbour(side);
            var top = _slot.GetNeighbour(Side.Top);
            // Reaches the upper side slot through the side neighbour, or through the top neighbour
            // when there is no side slot.
            var diagonal = neighbour != null ? neighbour.GetNeighbour(Side.Top) : (top != null ? top.GetNeighbour(side) : null);
            if (diagonal == null || !CanGive(diagonal))
            {
                return;
            }
            var below = diagonal.GetNeighbour(Side.Bottom);
            // If the slot under the diagonal chip can take it, the chip is left to fall straight
            // down there instead.
            if (below != null && CanReceive(below))
            {
                return;
            }
            _slot.SetChip(diagonal.GetChip());
        }
    }
}
