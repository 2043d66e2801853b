/*
 * Adds a hidden object of the configured type, 1 by default, to the given slot.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
	public class GnomeAction : BaseCreatorAction
	{
		public int type = 1;

		public GnomeAction()
		{
		}

		public override void DoAction(CreatorSlot slot)
		{
			CreatorFieldAssistant.main.Ischanged = true;
			slot.AddHiddenObject(type);
		}
	}
}
