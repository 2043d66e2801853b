/*
 * Pairs two portals by giving them matching ids taken from CreatorFieldAssistant.main.portalsKey.
 * State is kept between calls. portalType holds the sign of the first portal picked, and Connected
 * holds that portal until a portal of the opposite sign is given. The two portals are then linked
 * to each other and both fields are reset.
 */
namespace Match3Engine.Creator
{
	using UnityEngine;

	public class PortalConnections : BaseCreatorAction
	{
		public CreatorActionType creatorActionType;
		public Portal Connected;
		public int portalType = 0;

		public PortalConnections()
		{
		}

		public override void DoAction(CreatorSlot slot)
		{
			CreatorFieldAssistant.main.Ischanged = true;
			Slot currentSlot = slot.Slot;
			int hasPortal = FieldAssistant.main.field.portals[slot.Slot.x, slot.Slot.y];
			if (hasPortal == 0)
			{
				return;
			}

			Portal portal = currentSlot.GetComponentInChildren<Portal>();
			// Portals that are already linked are never renumbered.
			if (portal.Connected != null)
			{
				return;
			}

			// The first free portal fixes the direction from its id, for example 1 or -1 as set by
			// PortalAction.
			if (portalType == 0 && Connected == null && portal.Connected == null)
			{
				portalType = portal.id;
			}

			if (portalType > 0)
			{
				if (portal.id > 0 && Connected == null)
				{


					// Example: with portalsKey at 3, a portal with id 1 raises the key to 4 and is
					// labelled 4. A later portal with id -1 is labelled -4 and linked to it.
					CreatorFieldAssistant.main.portalsKey++;
					portal.id = CreatorFieldAssistant.main.portalsKey;
					FieldAssistant.main.field.portals[currentSlot.x, currentSlot.y] = portal.id;
					Connected = portal;
					TMPro.TextMeshPro value = portal.gameObject.GetComponentInChildren<TMPro.TextMeshPro>();
					value.text = portal.id.ToString();

					Debug.Log("First portal " + portal.id);

				}
				else if (portal.id < 0 && Connected != null)
				{
					portal.id = -CreatorFieldAssistant.main.portalsKey;
					FieldAssistant.main.field.portals[currentSlot.x, currentSlot.y] = portal.id;

					portal.Connected = Connected;
					Connected.Connected = portal;
					Connected = null;
					portalType = 0;
					TMPro.TextMeshPro value = portal.gameObject.GetComponentInChildren<TMPro.TextMeshPro>();
					value.text = portal.id.ToString();
					Debug.Log("Second portal " + portal.id);
				}
			}
			else if (portalType < 0)
			{
				// This is the mirror case: the first portal gets -key and the second gets +key,
				// with the key raised once per pair.
				if (portal.id < 0 && Connected == null)
				{
					 
					CreatorFieldAssistant.main.portalsKey++;
					portal.id = -CreatorFieldAssistant.main.portalsKey;
					FieldAssistant.main.field.portals[currentSlot.x, currentSlot.y] = portal.id;
					Connected = portal;
					TMPro.TextMeshPro value = portal.gameObject.GetComponentInChildren<TMPro.TextMeshPro>();
					value.text = portal.id.ToString();
					Debug.Log("First portal " + portal.id);

				}
				else if (portal.id > 0 && Connected != null)
				{
					portal.id = CreatorFieldAssistant.main.portalsKey;
					FieldAssistant.main.field.portals[currentSlot.x, currentSlot.y] = portal.id;

					portal.Connected = Connected;
					Connected.Connected = portal;
					Connected = null;
					portalType = 0;
					TMPro.TextMeshPro value = portal.gameObject.GetComponentInChildren<TMPro.TextMeshPro>();
					value.text = portal.id.ToString();
					Debug.Log("Second portal " + portal.id);
				}
			}
		}
	}
}
