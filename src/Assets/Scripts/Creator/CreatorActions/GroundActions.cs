/*
 * Two actions that mark the level changed and toggle the slot's ground or its ground diamond
 * through the slot's own add-or-remove methods.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class GroundAction : BaseCreatorAction
    {
        public GroundAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            slot.AddOrRemoveGround();
        }
    }

    public class GroundDiamondAction : BaseCreatorAction
    {
        public GroundDiamondAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;

            slot.AddOrRemoveGroundDiamond();
        }
    }
}
