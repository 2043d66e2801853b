/*
 * Adds or removes a flowerbed of the configured simple chip type on the given slot, passing the
 * type as an int.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class FlowerbedAction : BaseCreatorAction
    {
        public Constants.SimpleChipType chipType;

        public FlowerbedAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            slot.AddOrRemoveFlowerbed((int)chipType);
        }
    }
}
