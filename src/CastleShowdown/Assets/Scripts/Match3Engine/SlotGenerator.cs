/*
 * Spawns new chips into its slot. Each frame it waits until the session is playing, gravity is
 * allowed and the slot can receive. It then raises GenerationHandler. If the slot is still empty,
 * it asks the field for a random chip born bornHeight above it, then raises OnChipGenerated. On
 * enable it joins the field's generator list and marks gravity shading dirty.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
    public class SlotGenerator : MonoBehaviour
    {
        public static event Action<SlotGenerator> OnChipGenerated;
        public static event Action<SlotGenerator> GenerationHandler;

        public float bornHeight = 0.7f;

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

        public SlotForChip slotForChip
        {
            get { return slot.slotForChip; }
        }

        /// <summary>
        /// The events are static and keep their listeners across fields, so this clears both.
        /// </summary>
        public static void ResetEvents()
        {
            OnChipGenerated = null;
            GenerationHandler = null;
        }

        private void OnEnable()
        {
            if (FieldAssistant.main != null && !FieldAssistant.main.allSlotGenerators.Contains(this))
            {
                FieldAssistant.main.allSlotGenerators.Add(this);
            }
            SlotGravity.Reshading();
        }

        private void OnDestroy()
        {
            if (FieldAssistant.main != null)
            {
                FieldAssistant.main.allSlotGenerators.Remove(this);
            }
        }

        private void Update()
        {
            var session = MonoSingleton<SessionAssistant>.Instance;
            if (session == null || !session.isPlaying || !session.CanIGravity() || !SlotGravity.CanReceive(slot))
            {
                return;
            }
            if (GenerationHandler != null)
            {
                GenerationHandler(this);
            }
            // A GenerationHandler listener may fill the slot first, and then no random chip is
            // made.
            if (slotForChip.GetChip() == null)
            {
                FieldAssistant.main.GetNewRandomChip(slot.x, slot.y, transform.position + Vector3.up * bornHeight);
            }
            if (OnChipGenerated != null)
            {
                OnChipGenerated(this);
            }
        }
    }
}
