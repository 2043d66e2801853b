/*
 * Adds or removes a shell on an existing slot. Toggle and Add share AddOrRemoveShell with 1, while
 * Remove calls RemoveShell.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class AddShellAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public AddShellAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            // Nonexistent slots return before the change flag is set.
            if (!slot.exist)
            {
                return;
            }

            CreatorFieldAssistant.main.Ischanged = true;

            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                case CreatorActionType.Add:
                {
                    slot.AddOrRemoveShell(1);
                    break;
                }
                case CreatorActionType.Remove:
                {
                    slot.RemoveShell();
                    break;
                }
            }
        }
    }
}
