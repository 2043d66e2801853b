/*
 * Spawns one toy chip type into the match-3 field. Initialize reads that toy's chance, on-field
 * cap and total from the level's field data, then hooks Generate to the slot generator event,
 * which may drop a new toy into an empty slot being filled. The logic counts as complete once the
 * total has been born, toys already on the field included. ResetAll and OnDestroy unhook it.
 */
using UnityEngine;

namespace Match3Engine
{
    public class ToyMiniLogic : LevelMiniLogic
    {
        private int _toyType;
        private int _chance;
        private int _maxOnField;
        private int _total;
        private int _bornCount;

        public void Initialize(Match3Level.FieldData fd, Constants.ChipType chipType)
        {
            base.Initialize(fd);
            _toyType = (int)chipType;
            // For a chip type other than the six toys no setting is read, so the total keeps its
            // current value, zero on a fresh instance, and the logic is complete at once.
            switch (chipType)
            {
                case Constants.ChipType.Toy_1: Set(fd.collectToy1.chance, fd.collectToy1.max, fd.collectToy1.total); break;
                case Constants.ChipType.Toy_2: Set(fd.collectToy2.chance, fd.collectToy2.max, fd.collectToy2.total); break;
                case Constants.ChipType.Toy_3: Set(fd.collectToy3.chance, fd.collectToy3.max, fd.collectToy3.total); break;
                case Constants.ChipType.Toy_4: Set(fd.collectToy4.chance, fd.collectToy4.max, fd.collectToy4.total); break;
                case Constants.ChipType.Toy_5: Set(fd.collectToy5.chance, fd.collectToy5.max, fd.collectToy5.total); break;
                case Constants.ChipType.Toy_6: Set(fd.collectToy6.chance, fd.collectToy6.max, fd.collectToy6.total); break;
            }
            _bornCount = FieldAssistant.main.allToys[_toyType].Count;
            _complete = _bornCount >= _total;
            SlotGenerator.GenerationHandler += Generate;
        }

        private void Set(int chance, int max, int total)
        {
            _chance = chance;
            _maxOnField = max;
            _total = total;
        }

        public override void ResetAll()
        {
            base.ResetAll();
            SlotGenerator.GenerationHandler -= Generate;
            _bornCount = 0;
            _total = 0;
        }

        private void Generate(SlotGenerator generator)
        {
            if (!SessionAssistant.IsPlaying || generator.slotForChip.GetChip() != null || _bornCount >= _total
                || FieldAssistant.main.allToys[_toyType].Count >= _maxOnField || Random.Range(0, 100) >= _chance)
            {
                return;
            }
            FieldAssistant.main.GetNewToy(generator.slot.x, generator.slot.y, generator.transform.position + Vector3.up * generator.bornHeight, _toyType);
            _bornCount++;
            _complete = _bornCount >= _total;
        }

        private void OnDestroy()
        {
            SlotGenerator.GenerationHandler -= Generate;
        }
    }
}
