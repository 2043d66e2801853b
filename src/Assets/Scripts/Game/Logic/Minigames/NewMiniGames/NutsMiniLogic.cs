/*
 * Keeps acorns coming up to a cap. While the session plays and fewer than _maxOnField acorns are
 * cached, Update puts chip id 6 into the ChipSet with _bornChance and subscribes to the static
 * SlotGenerator.OnChipGenerated event. After each generated chip, the handler removes the id and
 * unsubscribes once the cap is reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class NutsMiniLogic : LevelMiniLogic
    {
        int _bornChance;
        int _maxOnField;

        List<MonoBehaviour> _nuts;
        bool _waitForGeneration;

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);

            _complete = true;
            _bornChance = fd.trashChips.chance;
            _maxOnField = fd.trashChips.max;
            _nuts = FieldAssistant.main.ForceCachedItemsList(typeof(Acorn));
        }

        public override void ResetAll()
        {
            base.ResetAll();
            _bornChance = 0;
            _maxOnField = 0;
            _waitForGeneration = false;
        }

        void ChipGenerationHandler(SlotGenerator sg)
        {
            // Below the cap the handler does nothing, so the chip stays available and the
            // subscription stays live.
            if (_waitForGeneration && _nuts.Count >= _maxOnField)
            {
                ChipSet.RemoveChip(6);
                SlotGenerator.OnChipGenerated -= ChipGenerationHandler;
                _waitForGeneration = false;
            }
        }

        void Update()
        {
            if (SessionAssistant.IsPlaying &&
                _nuts.Count < _maxOnField &&
                !_waitForGeneration)
            {
                // The flag stops Update from adding the chip and subscribing again on every frame.
                _waitForGeneration = true;
                if (!ChipSet.HasChip(6))
                    ChipSet.AddExtraChip(6, _bornChance);
                SlotGenerator.OnChipGenerated += ChipGenerationHandler;
            }
        }

        void OnDestroy()
        {
            // The event is static, so the handler has to be removed here or it would outlive this
            // component.
            SlotGenerator.OnChipGenerated -= ChipGenerationHandler;
        }
    }
}
