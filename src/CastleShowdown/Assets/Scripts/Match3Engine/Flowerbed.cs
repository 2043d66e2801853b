/*
 * Plays its sound and converts chips from its slot through BoostManager. Its point transforms are
 * the sources when there are at least pointsCount of them; otherwise it uses pointsCount copies of
 * its own transform.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Flowerbed : ChipConvertBlock
    {
        protected override void Convert()
        {
            AudioAssistant.Shot("FlowerbedActivate", 0.5f);
            var from = Spawns();
            BoostManager.ApplyChipConvert(from, slot.x, slot.y, Id, from.Length);
        }

        private Transform[] Spawns()
        {
            if (points != null && points.Length >= pointsCount)
            {
                return points;
            }
            var result = new Transform[pointsCount];
            for (int i = 0; i < pointsCount; i++)
            {
                result[i] = transform;
            }
            return result;
        }
    }
}
