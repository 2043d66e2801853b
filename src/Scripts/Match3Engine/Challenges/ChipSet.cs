/*
 * A static weighted chip picker shared by all callers. Base chips carry relative weights,
 * normalized into cumulative borders in [0,1]. Extra chips carry absolute percentages, with
 * borders summed over 100. GetRandomChipId first rolls against the extra list and, only if that
 * roll misses, rolls again on the base list. Every mutator calls Update to rebuild the borders, so
 * they stay in step with the lists; Initialize clears the lists and reloads them from level data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Match3Engine
{
    public static class ChipSet
    {
        public static void Initialize(Match3Level.FieldData fieldData)
        {
            Clear();
            if (fieldData.chipSet != null)
            {
                foreach (Match3Level.Chip chip in fieldData.chipSet)
                {
                    AddChip(chip.num, chip.probability);
                }
            }
        }

        public static void AddChip(int num, int probability)
        {
            // Adding a num that already exists replaces its weight, so each num appears at most
            // once per list.
            Probability item = chipsProbability.Find(x => x.num == num);
            if (item == null)
            {
                chipsProbability.Add(new Probability { num = num, probability = probability });
            }
            else
            {
                item.probability = probability;
            }
            Update();
        }

        public static void AddExtraChip(int num, int probability)
        {
            Probability item = extraChipsProbability.Find(x => x.num == num);
            if (item == null)
            {
                extraChipsProbability.Add(new Probability { num = num, probability = probability });
            }
            else
            {
                item.probability = probability;
            }
            hasExtraChips = true;
            Update();
        }

        public static void RemoveChip(int num)
        {
            var item = chipsProbability.Find(x => x.num == num);
            if (item != null)
            {
                chipsProbability.Remove(item);
            }
            else
            {
                item = extraChipsProbability.Find(x => x.num == num);
                if (item != null)
                {
                    extraChipsProbability.Remove(item);
                    // Only a removal from the extra list recomputes the flag. If the num is in
                    // both lists, only the base entry is removed.
                    hasExtraChips = extraChipsProbability.Count > 0;
                }
            }
            Update();
        }

        public static bool HasChip(int num)
        {
            return chipsProbability.Exists(x => x.num == num) ||
                    (hasExtraChips && extraChipsProbability.Exists(x => x.num == num));
        }

        public static void Clear()
        {
            chipsProbability.Clear();
            extraChipsProbability.Clear();
            hasExtraChips = false;
        }

        public static int GetRandomChipId()
        {
            // Example: an extra list with one entry at 20 gives border 0.2. A roll of 0.15 returns
            // that entry; a roll of 0.5 misses, and a fresh roll goes to the base list.
            float num = Random.value;

            if (hasExtraChips)
            {
                for (int i = 0; i < extraChipsProbability.Count; i++)
                {
                    if (extraChipsProbability[i].border >= num)
                        return extraChipsProbability[i].num;
                }
                num = Random.value;
            }

            for (int i = 0; i < chipsProbability.Count; i++)
            {
                if (chipsProbability[i].border >= num)
                    return chipsProbability[i].num;
            }

            // Reached when the base list is empty or the roll exceeds the last border.
            return 0;
        }

        /// <summary>
        /// Ignores extra chips and draws only from the base weights.
        /// </summary>
        public static int GetRandomSimpleChipId()
        {
            float num = Random.value;

            for (int i = 0; i < chipsProbability.Count; i++)
            {
                if (chipsProbability[i].border >= num)
                    return chipsProbability[i].num;
            }

            return 0;
        }

        static void Update()
        {
            float sum = 0f;

            foreach (Probability item in chipsProbability)
            {
                // Non-positive weights are rewritten in place to 100. Example: weights 100, 0 and
                // 200 become 100, 100 and 200, with sum 400 and borders 0.25, 0.5 and 1.0.
                if (item.probability <= 0)
                    item.probability = 100;

                sum += item.probability;
            }

            float border = 0;

            foreach (Probability item in chipsProbability)
            {
                border += item.probability / sum;
                item.border = border;
            }

            if (hasExtraChips)
            {
                border = 0;
                if (extraChipsProbability.Count > 1)
                    extraChipsProbability.Sort((a, b) => a.probability - b.probability);
                foreach (Probability item in extraChipsProbability)
                {
                    border += item.probability / 100f;
                    item.border = border;
                }
            }
        }

        private static List<Probability> chipsProbability = new List<Probability>();
        private static List<Probability> extraChipsProbability = new List<Probability>();
        private static bool hasExtraChips = false;

        /// <summary>
        /// One weighted entry: num is the chip id, probability is its weight or percentage, and
        /// border is the cumulative upper bound set by Update.
        /// </summary>
        private class Probability
        {
            public int num;
            public int probability;
            public float border;
        }
    }
}
