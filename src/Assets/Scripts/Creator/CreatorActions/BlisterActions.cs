/*
 * Adds or removes a blister on the given creator slot, depending on creatorActionType. Slots that
 * do not exist are ignored and leave the change flag untouched.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class AddBlisterAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public AddBlisterAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            if (!slot.exist)
            {
                return;
            }

            CreatorFieldAssistant.main.Ischanged = true;

            switch (creatorActionType)
            {
                // Toggle shares the Add path, so both go through AddOrRemoveBlister. Only Remove
                // forces removal.
                case CreatorActionType.Toggle:
                case CreatorActionType.Add:
                {
                    slot.AddOrRemoveBlister();
                    break;
                }
                case CreatorActionType.Remove:
                {
                    slot.RemoveBlister();
                    break;
                }
            }
        }
    }
}
