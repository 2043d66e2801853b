/*
 * Places, removes or toggles a chip of the configured chipType on an existing slot, passing
 * chipAddingArgs along whenever it adds.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class AddChipAction : BaseCreatorAction
    {
        public Constants.ChipType chipType = Constants.ChipType.Nut;
        public SChipAddingArgs chipAddingArgs;
        public CreatorActionType creatorActionType;

        public AddChipAction()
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
            // A slot whose color is neither -1 nor this chip loses that chip first. Every mode
            // below therefore sees either -1 or this chip.
            if (slot.color != -1 && slot.color != chip)
            {
                slot.RemoveChip(slot.color);
            }

            switch (creatorActionType)
            {
                case CreatorActionType.Add:
                {
                    slot.AddChip(chip, chipAddingArgs);
                    break;
                }
                case CreatorActionType.Remove:
                {
                    slot.RemoveChip(chip);
                    break;
                }
                case CreatorActionType.Toggle:
                {
                    // Toggle removes the chip when it is already there. Otherwise it clears the
                    // slot and adds the chip, so repeated calls flip between empty and this chip.
                    if (slot.color == chip)
                    {
                        slot.RemoveChip();
                    }
                    else
                    {
                        slot.RemoveChip();
                        slot.AddChip(chip, chipAddingArgs);
                    }

                    break;
                }
            }
        }
    }
}
