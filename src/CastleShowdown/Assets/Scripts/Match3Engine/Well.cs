/*
 * Converts chips from its slot using its points, or its own transform when there are none, passing
 * pointsCount as the count.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Well : ChipConvertBlock
    {
        protected override void Convert()
        {
            AudioAssistant.Shot("WellActivate", 0.5f);
            var from = points != null && points.Length > 0 ? points : new[] { transform };
            BoostManager.ApplyChipConvertWell(from, slot.x, slot.y, Id, pointsCount);
        }
    }
}
