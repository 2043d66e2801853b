/*
 * List and integer helpers: a random pick, a rotated copy and the digits of a number.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Utilities
{
    public static class CollectionExtensions
    {
        public static T GetRandom<T>(this List<T> list)
        {
            // Range with int arguments excludes the maximum, so the index is always valid. An
            // empty list throws.
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        // A copy rotated so that item i lands at (i + offset) modulo the count.
        public static List<T> Shift<T>(this List<T> list, int offset)
        {
            var count = list.Count;
            var result = new List<T>(list);
            for (var i = 0; i < count; i++)
            {
                // The double modulo keeps negative offsets in range: with 4 items and an offset of
                // -1, item 0 lands at 3. An empty list skips the loop, so there is no modulo by
                // zero.
                result[((i + offset) % count + count) % count] = list[i];
            }
            return result;
        }

        // Decimal digits, most significant first.
        public static List<int> GetDigits(this int number)
        {
            var digits = new List<int>();
            // Widening to long lets int.MinValue be negated. The sign is dropped, and the do-while
            // gives [0] for zero.
            var rest = Math.Abs((long)number);
            do
            {
                digits.Insert(0, (int)(rest % 10));
                rest /= 10;
            }
            while (rest > 0);
            return digits;
        }
    }
}
