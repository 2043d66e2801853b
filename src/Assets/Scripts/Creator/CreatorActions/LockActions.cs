/*
 * Adds or removes a lock on an existing slot. Toggle and Add both call AddOrRemoveLock with 1, and
 * only Remove calls RemoveLock.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class AddLockAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public AddLockAction()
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
                    slot.AddOrRemoveLock(1);
                    break;
                }
                case CreatorActionType.Remove:
                {
                    slot.RemoveLock();
                    break;
                }
            }
        }
    }
}
