/*
 * On each change of the moves count, a Main transporter shifts chips one slot along its chain of
 * transporters, which are linked by Next. Initialize adds every transporter to the field's list
 * but subscribes only Main ones, and OnDestroy undoes both. A shift waits until gravity, matching
 * and animation are idle, moves the free chips, plays a sound and waits for gravity to settle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Transporter : MonoBehaviour
    {
        public int TransportId;
        public Slot slot;
        public Transporter Prev;
        public Transporter Next;
        public bool Main;

        private bool _subscribed;

        public void Initialize()
        {
            FieldAssistant.main.allTransporters.Add(this);
            if (Main && !_subscribed)
            {
                _subscribed = true;
                SessionAssistant.OnMovesCountWasChanged += OnMoveDone;
            }
        }

        private void OnDestroy()
        {
            if (_subscribed)
            {
                SessionAssistant.OnMovesCountWasChanged -= OnMoveDone;
            }
            if (FieldAssistant.main != null)
            {
                FieldAssistant.main.allTransporters.Remove(this);
            }
        }

        private void OnMoveDone()
        {
            if (isActiveAndEnabled && SessionAssistant.logic != null && !SessionAssistant.logic.IsFinished)
            {
                StartCoroutine(ShiftRoutine());
            }
        }

        private IEnumerator ShiftRoutine()
        {
            var session = MonoSingleton<SessionAssistant>.Instance;
            // transporting stays raised from before the idle wait until gravity has settled after
            // the move.
            session.transporting++;
            yield return StartCoroutine(Utils.WaitFor(() => session.gravity == 0 && session.matching == 0 && session.animate == 0, 0.2f));

            var line = new List<Transporter>();
            var current = this;
            // Follows Next until a null link, or until it comes back to this transporter in a
            // ring.
            do
            {
                line.Add(current);
                current = current.Next;
            }
            while (current != null && current != this);

            var chips = new List<Chip>();
            foreach (var item in line)
            {
                var chip = item.slot.GetChip();
                // Locked or dying chips stay where they are and count as no mover.
                chips.Add(chip != null && !chip.lockGravity && !chip.destroing ? chip : null);
            }
            bool changed = true;
            // A mover whose next slot holds a staying chip is blocked, and this spreads back. In
            // ring A→B→C with C's chip locked, b is dropped in the first pass and a in the second.
            while (changed)
            {
                changed = false;
                for (int i = 0; i < line.Count; i++)
                {
                    int n = (i + 1) % line.Count;
                    if (chips[i] != null && chips[n] == null && line[n].slot.GetChip() != null)
                    {
                        chips[i] = null;
                        changed = true;
                    }
                }
            }
            for (int i = 0; i < line.Count; i++)
            {
                // The index wraps, so the last item's chip goes to the first slot. A slot that
                // nothing moves into is emptied when its own chip is leaving.
                var target = line[(i + 1) % line.Count].slot;
                if (chips[i] != null)
                {
                    target.SetChip(chips[i]);
                }
                else if (target.GetChip() != null && chips.Contains(target.GetChip()))
                {
                    target.SetChip(null);
                }
            }
            AudioAssistant.Shot("TransporterMove", 0.5f);
            yield return new WaitWhile(() => session.gravity > 0);
            session.transporting--;
        }
    }
}
