/*
 * Marks the level changed and adds or removes an occupant on the given slot.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class OccupantAction : BaseCreatorAction
    {
        public OccupantAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            slot.AddOrRemoveOccupant();
        }
    }
}
