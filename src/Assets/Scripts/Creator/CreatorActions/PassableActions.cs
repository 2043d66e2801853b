/*
 * Flips the given slot's passable flag through SetPassable.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class PassableAction : BaseCreatorAction
    {
        public PassableAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            slot.SetPassable(!slot.passable);
        }
    }
}
