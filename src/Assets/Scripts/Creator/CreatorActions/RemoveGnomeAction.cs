/*
 * Removes the given slot's hidden object.
 */
namespace Match3Engine.Creator
{
	public class RemoveGnomeAction : BaseCreatorAction
	{
		public RemoveGnomeAction()
		{
		}

		public override void DoAction(CreatorSlot slot)
		{
			slot.RemoveHiddenObject();
		}
	}
}
