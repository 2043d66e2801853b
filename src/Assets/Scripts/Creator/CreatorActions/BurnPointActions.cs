/*
 * Sets, clears or flips a slot's isBurnPoint flag and creates or destroys the matching burn point
 * object to follow it. Calls on slots that do not exist do nothing.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class BurnPointAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public BurnPointAction()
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
                case CreatorActionType.Add:
                {
                    slot.isBurnPoint = true;
                    slot.CreateBurnPoint();
                    break;
                }
                case CreatorActionType.Remove:
                {
                    slot.isBurnPoint = false;
                    slot.DestroyBurnPoint();
                    break;
                }
                case CreatorActionType.Toggle:
                {
                    // After the flip, an on state first destroys any existing burn point so that
                    // CreateBurnPoint does not leave two. An off state only destroys.
                    slot.isBurnPoint = !slot.isBurnPoint;
                    if (slot.isBurnPoint)
                    {
                        slot.DestroyBurnPoint();
                        slot.CreateBurnPoint();
                    }
                    else
                    {
                        slot.DestroyBurnPoint();
                    }

                    break;
                }
            }
        }
    }
}
