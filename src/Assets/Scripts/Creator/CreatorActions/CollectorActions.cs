/*
 * Adds, removes or toggles a collector on a slot. DoAction reads the current state from
 * field.collectors, where 1 means present, and passes the wanted state to SetCollector.
 * SetCollector checks the slot, updates the array, and spawns or destroys the Collector object
 * under the slot. It then copies the result into the slot's isExitPoint flag.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class CollectorAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public CollectorAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;

            Slot currentSlot = slot.Slot;
            Field field = FieldAssistant.main.field;
            bool hasHollow = field.collectors[currentSlot.x, currentSlot.y] == 1;

            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    SetCollector(!hasHollow, slot);
                    break;
                case CreatorActionType.Add:
                    SetCollector(true, slot);
                    break;
                case CreatorActionType.Remove:
                    SetCollector(false, slot);
                    break;
            }
        }

        public void SetCollector(bool value, CreatorSlot slot)
        {
            Slot currentSlot = slot.Slot;
            Field field = FieldAssistant.main.field;
            // Missing or water slots never gain or lose a collector, and their isExitPoint stays
            // as it was.
            if (!field.GetSlot(currentSlot.x, currentSlot.y) || field.GetWater(currentSlot.x, currentSlot.y))
            {
                return;
            }

            bool hasCollector = field.collectors[currentSlot.x, currentSlot.y] == 1;

            if (value == true)
            {
                if (hasCollector)
                {
                    return;
                }

                // A collector is only allowed when the cell at y - 1 is missing or water. For
                // example, at (2,5) with a plain slot at (2,4) the add is refused.
                if (field.GetSlot(currentSlot.x, currentSlot.y - 1) && !field.GetWater(currentSlot.x, currentSlot.y - 1))
                {
                    return;
                }

                field.collectors[currentSlot.x, currentSlot.y] = 1;
                var prefab = ContentAssistant.main.GetItem("Collector");
                prefab.transform.position = currentSlot.transform.position;
                prefab.name = $"Collector_{currentSlot.x}x{currentSlot.y}";
                prefab.transform.parent = currentSlot.transform;
                var comp = prefab.GetComponent<Collector>();
                comp.slot = currentSlot;
                currentSlot.SetCollector(comp);
                comp.Initialize();
            }
            else
            {
                if (!hasCollector)
                {
                    return;
                }

                // The array is cleared even if no Collector child is found below.
                field.collectors[currentSlot.x, currentSlot.y] = 0;

                Collector hollow = currentSlot.GetComponentInChildren<Collector>();
                if (hollow)
                {
                    Object.Destroy(hollow.gameObject);
                }
            }

            // This line is reached only when the array actually changed, so early returns leave
            // isExitPoint untouched.
            slot.isExitPoint = value;
        }
    }
}
