/*
 * Spawns timer bombs. While the session plays and both the on-field count and the total are below
 * their caps, Update adds extra ChipSet ids 60–65, one for each matching level chip with positive
 * probability, then subscribes to OnChipGenerated. The handler gives each generated bomb a random
 * timer and counts it. When the on-field cap or the total cap is reached, it removes ids 60–65 and
 * unsubscribes.
 */
using System;
using UnityEngine;
using System.Linq;

namespace Match3Engine
{
    public class TimerBombsMiniLogic : LevelMiniLogic
    {
        int _bornChance;
        int _maxOnField;
        int _bornCount;
        int _totalMax;
        int _timerLifeMin;
        int _timerLifeMax;

        bool _waitForGeneration;

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);

            _complete = true;
            _bornChance = fd.timerBombs.chance;
            _maxOnField = fd.timerBombs.maxOnField;
            _totalMax = fd.timerBombs.totalSpawnMax;
            _timerLifeMin = fd.timerBombs.timerLifeMin;
            _timerLifeMax = fd.timerBombs.timerLifeMax;
        }

        public override void ResetAll()
        {
            base.ResetAll();
            _bornChance = 0;
            _maxOnField = 0;
            _totalMax = 0;
            _bornCount = 0;
            _waitForGeneration = false;
        }

        void ChipGenerationHandler(SlotGenerator sg)
        {
            if (_waitForGeneration)
            {
                // Reaching the on-field cap unsubscribes, but the chip just generated is still
                // examined and counted below.
                if (FieldAssistant.main.allTimerBombs.Count >= _maxOnField)
                {
                    RemoveTimers();
                    SlotGenerator.OnChipGenerated -= ChipGenerationHandler;
                    _waitForGeneration = false;
                }

                Chip chip = sg.slot.GetChip();
                TimerBomb bomb = chip.GetComponent<TimerBomb>();
                if (bomb != null)
                {
                    // A random timer is set only when both limits are positive; otherwise the bomb
                    // keeps its own move count.
                    if (_timerLifeMin > 0 && _timerLifeMax > 0)
                    {
                        // Random.Range on ints excludes its maximum, so the +1 makes timerLifeMax
                        // reachable: min 3 and max 5 give 3, 4 or 5.
                        bomb.SetMovesCount(UnityEngine.Random.Range(_timerLifeMin, _timerLifeMax + 1));
                    }

                    _bornCount++;
                    if (_bornCount >= _totalMax)
                    {
                        RemoveTimers();
                        SlotGenerator.OnChipGenerated -= ChipGenerationHandler;
                        _waitForGeneration = false;
                    }
                }
            }
        }

        static void RemoveTimers()
        {
            for (int i = 60; i <= 65; i++)
            {
                ChipSet.RemoveChip(i);
            }
        }

        void Update()
        {
            if (SessionAssistant.IsPlaying && 
                FieldAssistant.main.allTimerBombs.Count < _maxOnField &&
                _bornCount < _totalMax && 
                !_waitForGeneration)
            {
                // Set before the loop, so the handler is still subscribed and waiting even if no
                // id gets added.
                _waitForGeneration = true;

                for (int i = 60; i <= 65; i++)
                {
                    // Maps ids 60–65 onto 0–5 (62 becomes 2) to find the level chip with that num.
                    int convertedId = i % 60;
                    var selectedChip = FieldAssistant.main.fieldData.chipSet.FirstOrDefault(chip => chip.num == convertedId);
                    if (selectedChip == null) continue;
                    // A level chip with zero probability gets no timer-bomb variant.
                    var hasProbChip = selectedChip.probability > 0;
                    if (!ChipSet.HasChip(i))
                    {
                        if(hasProbChip)
                            ChipSet.AddExtraChip(i, _bornChance);
                    }
                }

                SlotGenerator.OnChipGenerated += ChipGenerationHandler;
            }
        }

        void OnDestroy()
        {
            SlotGenerator.OnChipGenerated -= ChipGenerationHandler;
        }
    }
}
