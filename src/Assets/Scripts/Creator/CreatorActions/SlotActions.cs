/*
 * Makes the given slot exist, stop existing or flip between the two through SetExist, depending on
 * creatorActionType.
 */
namespace Match3Engine.Creator
{
    public class SlotAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public SlotAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                {
                    // Toggle reads the slot's current exist flag, so repeated calls alternate.
                    slot.SetExist(!slot.exist);
                    break;
                }
                case CreatorActionType.Add:
                {
                    slot.SetExist(true);
                    break;
                }
                case CreatorActionType.Remove:
                {
                    slot.SetExist(false);
                    break;
                }
            }
        }
    }
}
