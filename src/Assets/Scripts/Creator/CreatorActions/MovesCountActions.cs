/*
 * Steps the move count of a cap that is already placed on an existing slot, wrapping back to 1
 * after the last sprite.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class AddMovesCount : BaseCreatorAction
    {
        public Constants.GsChipType chipType = Constants.GsChipType.Cap;

        public AddMovesCount()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            if (!slot.exist)
            {
                return;
            }

            CreatorFieldAssistant.main.Ischanged = true;

            var chip = (int) chipType;
            var value = FieldAssistant.main.field.chips[slot.Slot.x, slot.Slot.y];
            // The cell value is compared as chip type plus one, so a cap matches when the value
            // minus one equals chipType.
            if (value - 1 == (int) chipType)
            {
                var comp = slot.Slot.GetComponentInChildren<Cap>();
                if (comp)
                {
                    comp.MovesCount++;
                    // With four sprites the count runs from 1 to 4. The next call gives 5, and 5 -
                    // 1 = 4 is out of range, so the count resets to 1.
                    if (comp.MovesCount-1<0 || comp.MovesCount -1>=comp.sprites.Length)
                    {
                        comp.MovesCount = 1;
                    }
                    comp.Initialize();
                }
            }
        }
    }
}
