/*
 * Keeps Firework items on the field topped up to a level maximum. While the cached Firework list
 * holds fewer than _maxOnField entries, Update adds chip 11 to ChipSet as an extra chip with the
 * level's chance and subscribes to SlotGenerator.OnChipGenerated. After each generated chip, the
 * handler checks the count again; once it reaches the maximum, it removes chip 11 and
 * unsubscribes. _waitForGeneration keeps the subscription from being added twice.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Match3Engine
{
    public class FireworkMiniLogic : LevelMiniLogic
    {

        private int _bornChance;
        private int _maxOnField;
        private bool _waitForGeneration;
        private List<MonoBehaviour> _fireworks;

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            // Sets the base completion flag at once, since this logic has no goal of its own.
            _complete = true;
            _bornChance = fd.helpBonusChips.chance;
            _maxOnField = fd.helpBonusChips.max;
            _fireworks = FieldAssistant.main.ForceCachedItemsList(typeof(Firework));
        }

        public override void ResetAll()
        {
            base.ResetAll();
            _bornChance = 0;
            _maxOnField = 0;
        }

        private void ChipGenerationHandler(SlotGenerator sg)
        {
            // Acts only while a wait is open. RemoveChip looks in the base list first, then in the
            // extra list.
            if (_waitForGeneration && _fireworks.Count >= _maxOnField)
            {
                ChipSet.RemoveChip(11);
                SlotGenerator.OnChipGenerated -= ChipGenerationHandler;
                _waitForGeneration = false;
            }
        }

        private void Update()
        {
            if (_fireworks.Count < _maxOnField && !_waitForGeneration)
            {
                _waitForGeneration = true;
                // When chip 11 is already in the set, it is left with its existing probability.
                if (!ChipSet.HasChip(11))
                {
                    ChipSet.AddExtraChip(11, _bornChance);
                }
                SlotGenerator.OnChipGenerated += ChipGenerationHandler;
            }
        }

        private void OnDestroy()
        {
            SlotGenerator.OnChipGenerated -= ChipGenerationHandler;
        }
    }
}
