/*
 * Cycles a slot's portal through three values kept in field.portals: 0 with no portal, and 1 or -1
 * each with its own Portal object. Only Toggle is handled, and other action types merely set the
 * change flag. SetPortal writes the new value to the array before spawning, so the Portal's id is
 * read straight from the array.
 */
using System;
using UnityEngine;

namespace Match3Engine.Creator
{
    public class PortalAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public PortalAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            int hasPortal = FieldAssistant.main.field.portals[slot.Slot.x, slot.Slot.y];

            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                {
                    Debug.Log($"Toogle action, hasPortal {hasPortal} ");
                    // Each toggle moves one step: 0 goes to 1, 1 goes to -1, and -1 goes back to
                    // 0.
                    SetPortal(hasPortal == 0, slot, hasPortal);
                    break;
                }
            }
        }

        public void SetPortal(bool value, CreatorSlot slot, int hasPortal)
        {
            Slot currentSlot = slot.Slot;
            Field field = FieldAssistant.main.field;

            if (value == true)
            {

                field.portals[slot.Slot.x, slot.Slot.y] = 1;
                var prefab = ContentAssistant.main.GetItem("Portal");

                prefab.name = "Portal_" + currentSlot.x + "x" + currentSlot.y;
                prefab.transform.position = currentSlot.transform.position;
                prefab.transform.SetParent(currentSlot.transform);

                var comp = prefab.GetComponent<Portal>();
                currentSlot.SetPortal(comp);
                comp.slot = currentSlot;
                comp.id = field.portals[currentSlot.x, currentSlot.y];
                comp.Initialize();
            }
            else
            {
                // Any existing Portal child is destroyed first. The -1 state below gets a new
                // object rather than an edited old one.
                Portal portal = currentSlot.GetComponentInChildren<Portal>();
                if (portal)
                {
                    UnityEngine.Object.Destroy(portal.gameObject);
                }

                // Any positive value goes to -1, including ids renumbered by PortalConnections.
                // Any negative value goes to 0.
                if (hasPortal > 0)
                {
                    field.portals[slot.Slot.x, slot.Slot.y] = -1;
                    var prefab = ContentAssistant.main.GetItem("Portal");

                    prefab.name = "Portal_" + currentSlot.x + "x" + currentSlot.y;
                    prefab.transform.position = currentSlot.transform.position;
                    prefab.transform.SetParent(currentSlot.transform);

                    var comp = prefab.GetComponent<Portal>();
                    currentSlot.SetPortal(comp);
                    comp.slot = currentSlot;
                    comp.id = field.portals[currentSlot.x, currentSlot.y];
                    comp.Initialize();
                }
                else
                {
                    field.portals[slot.Slot.x, slot.Slot.y] = 0;
                }
            }
        }
    }
}
