/*
 * Places, removes or toggles a simple chip of one color on an existing slot. The RandomColor type
 * takes its own path, AddRandomChip. That path skips clearing a chip of another color and, for
 * Toggle, also checks that a chip object is present.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class AddSimpleChipAction : BaseCreatorAction
    {
        public Constants.SimpleChipType chipType;
        public CreatorActionType creatorActionType;

        public AddSimpleChipAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            if (!slot.exist)
            {
                return;
            }

            CreatorFieldAssistant.main.Ischanged = true;

            if (chipType == Constants.SimpleChipType.RandomColor)
            {
                AddRandomChip(slot);
                return;
            }

            var chip = (int) chipType;

            // A chip of another color is removed up front, so each mode sees either no chip or
            // this one.
            if (slot.color != -1 && slot.color != chip)
            {
                slot.RemoveChip(slot.color);
            }

            switch (creatorActionType)
            {
                case CreatorActionType.Add:
                {
                    slot.AddChip(chip);
                    break;
                }
                case CreatorActionType.Remove:
                {
                    slot.RemoveChip(chip);
                    break;
                }
                case CreatorActionType.Toggle:
                {
                    // Toggle empties the slot when this color is there. Otherwise it replaces the
                    // slot's content with this color.
                    if (slot.color == chip)
                    {
                        slot.RemoveChip();
                    }
                    else
                    {
                        slot.RemoveChip();
                        slot.AddChip(chip);
                    }

                    break;
                }
            }
        }


        public void AddRandomChip(CreatorSlot slot)
        {
            var existChip = slot.Slot.GetChip() != null;
            var chip = (int) chipType;

            switch (creatorActionType)
            {
                case CreatorActionType.Add:
                {
                    slot.AddChip(chip);
                    break;
                }
                case CreatorActionType.Remove:
                {
                    slot.RemoveChip(chip);
                    break;
                }
                case CreatorActionType.Toggle:
                {
                    // A matching color alone is not enough here. The slot must also hold a chip
                    // object, or the call adds a new random chip instead of removing one.
                    if (slot.color == chip && existChip)
                    {
                        slot.RemoveChip();
                    }
                    else
                    {
                        slot.RemoveChip();
                        slot.AddChip(chip);
                    }

                    break;
                }
            }
        }
    }
}
