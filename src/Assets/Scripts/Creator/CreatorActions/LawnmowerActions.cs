/*
 * Toggles a lawnmower on an existing slot. It clears the slot first in every case, then builds a
 * new lawnmower only if none was there before.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class AddLawnmowerAction : BaseCreatorAction
    {
        public AddLawnmowerAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            if (!slot.exist)
            {
                return;
            }

            CreatorFieldAssistant.main.Ischanged = true;

            // This is read before clearing, because the clear destroys the current block.
            var existlawn = slot.Slot.GetBlock() as Lawnmower;
            new ClearSlotAction().DoAction(slot);
            if (!existlawn)
            {
                CreateLawnmower(slot);
            }
        }

        private void CreateLawnmower(CreatorSlot slot)
        {
            var lawnmower = ContentAssistant.main.GetItem("Lawnmower");
            lawnmower.transform.position = slot.Slot.transform.position;
            lawnmower.transform.parent = slot.Slot.transform;
            lawnmower.name = "Lawnmower";
            var comp = lawnmower.GetComponent<Lawnmower>();
            // Fixed setup values are written before Initialize. Afterwards the slot color and
            // field.blocks take the lawnmower's color and level.
            comp.color = 29;
            comp.targetColor = 0;
            comp.activateCount = 5;
            comp.speed = 6;
            comp.direction = Lawnmower.MoveDirection.Down;
            comp.slot = slot.Slot;
            comp.Initialize();
            slot.Slot.SetBlock(comp);
            slot.color = comp.color;
            var x = slot.Slot.x;
            var y = slot.Slot.y;
            FieldAssistant.main.field.blocks[x, y] = comp.level;
        }
    }
}
