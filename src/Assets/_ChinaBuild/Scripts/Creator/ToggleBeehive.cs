/*
 * Places a beehive on a slot or removes the beehive the slot belongs to. Placing records a Beehive
 * at the slot in allBeehives and lets BeehivePart build the parts. RemoveBeehive, which
 * ClearSlotAction also calls, first deletes the record at the part's origin. It then destroys the
 * given part and every part connected to it.
 */
using UnityEngine;
using UnityEngine.UI;

using Match3Engine;
using Match3Engine.Creator;

public class ToggleBeehiveAction : BaseCreatorAction {

    public override void DoAction(CreatorSlot slot) {

        if (slot.Slot.GetBeehivePart() == null) {
            // Placement needs a slot at (x + 1, y + 1). When GetSlot returns null, the call does
            // nothing.
            bool enoughEmptySlots = CreatorFieldAssistant.main.GetSlot(slot.Slot.x + 1, slot.Slot.y + 1) != null;
            if (enoughEmptySlots) {
                Match3Level.Beehive beehive = new Match3Level.Beehive { x = slot.Slot.x, y = slot.Slot.y };
                CreatorFieldAssistant.main.allBeehives.Add(beehive);
                BeehivePart.GenerateFullBeehive(beehive, CreatorFieldAssistant.main);
            }
        } else {
            RemoveBeehive(slot.Slot.x, slot.Slot.y);
        }
    }

    void AddBeehive(int x, int y) {

    }

    public static void RemoveBeehive(int x, int y, int depth = 0) {
        Slot slotToCheck = CreatorFieldAssistant.main.GetSlot(x, y);
        BeehivePart neededBeehivePart = slotToCheck.GetBeehivePart();
        Slot originSlot = null;
        if (!neededBeehivePart)
            return;
        if (depth == 0) {
            originSlot = neededBeehivePart.OriginBeehivePart.GetComponentInParent<Slot>();
            CreatorFieldAssistant.main.allBeehives.RemoveAll(beehive => beehive.x == originSlot.x && beehive.y == originSlot.y);
        }
        slotToCheck.SetBeehivePart(null);
        Object.DestroyImmediate(neededBeehivePart.gameObject);
        // Calls with depth above 0 remove only their own part, so the recursion goes one level
        // deep.
        if (depth > 0) {
            return;
        }
        foreach (BeehivePart beehivePart in neededBeehivePart.ConnectedParts) {
            // Null or already destroyed entries are skipped.
            if (!beehivePart)
				continue;
            CreatorSlot slotTopDestroyBeehive = beehivePart.chip.GetComponentInParent<CreatorSlot>();
            RemoveBeehive(slotTopDestroyBeehive.Slot.x, slotTopDestroyBeehive.Slot.y, depth + 1);
        }
    }
}
