/*
 * Empties a slot. It zeroes a cap's move count, removes any beehive the slot belongs to, and
 * removes the hidden object and every child object. It then clears the slot's own data and the
 * field's stored data.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class ClearSlotAction : BaseCreatorAction
    {
        public ClearSlotAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;

            var slotIfno = slot.Slot;
            var cap = slotIfno.GetComponentInChildren<Cap>();
            if (cap)
            {
                cap.MovesCount = 0;
            }

            ToggleBeehiveAction.RemoveBeehive(slotIfno.x, slotIfno.y);
            slot.RemoveHiddenObject();
            
            // Destroy is deferred, so these children stay in the hierarchy until the frame ends.
            foreach (Transform child in slot.Slot.transform)
            {
                Object.Destroy(child.gameObject);
            }

            slot.ClearSlot();
            FieldAssistant.main.field.ClearField(slotIfno.x, slotIfno.y);
        }
    }
}
