/*
 * Adds, removes or toggles a lizard hole on a slot. DoAction reads the current state from
 * field.lizard and passes the wanted state to SetLizard. SetLizard leaves a cell that already
 * matches alone. Otherwise it updates the array and either spawns a prefab with a LizardHole
 * component or destroys that component's object.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class LizardAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;
        public int lizardId;
        public bool lizardPlus = false;

        public LizardAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            bool hasLizard = FieldAssistant.main.field.lizard[slot.Slot.x, slot.Slot.y];

            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                {
                    Debug.Log($"Toogle action, hasLizard {hasLizard} ");
                    SetLizard(!hasLizard, slot);
                    break;
                }

                case CreatorActionType.Add:
                {
                    Debug.Log($"Add action");
                    SetLizard(true, slot);
                    break;
                }

                case CreatorActionType.Remove:
                {
                    Debug.Log($"Remove action");
                    SetLizard(false, slot);
                    break;
                }
            }
        }

        public void SetLizard(bool value, CreatorSlot slot)
        {
            Slot currentSlot = slot.Slot;
            Field field = FieldAssistant.main.field;

            bool hasLizard = field.lizard[slot.Slot.x, slot.Slot.y];
            Debug.Log($"Set lizard,  value{value}, hasLizard {hasLizard} ");
            if (value)
            {
                if (hasLizard)
                {
                    return;
                }

                Debug.Log("Put lizard ");

                field.lizard[slot.Slot.x, slot.Slot.y] = true;
                // Prefab names use the id, with any negative id mapped to 0: id 3 loads "Lizard3",
                // while -1 and -2 both load "Lizard0".
                var prefab = ContentAssistant.main.GetItem("Lizard" + (lizardId < 0 ? "0" : $""+lizardId));
                prefab.transform.position = currentSlot.transform.position;
                prefab.name = $"Lizard{(lizardId < 0 ? "0" : $"" + lizardId)}_{slot.Slot.x}x{slot.Slot.y}";
                prefab.transform.parent = currentSlot.transform;

                prefab.AddComponent<LizardHole>();
                LizardHole lizardHole = prefab.GetComponent<LizardHole>();
                Debug.Log("Slot" + currentSlot);
                lizardHole.slot = currentSlot;
                // Color takes the raw id, so a negative id stays negative here even though the
                // prefab name uses 0.
                lizardHole.color = lizardId;
                lizardHole.plus = lizardPlus;
                // Only id -1 tints the sprite black. Every other id, -2 included, keeps it white.
                lizardHole.gameObject.GetComponent<SpriteRenderer>().color = lizardId != -1 ? Color.white: new Color(0,0,0);
            }
            else
            {
                Debug.Log("Delete lizard ");

                if (!hasLizard)
                {
                    return;
                }

                // The flag is cleared even when no LizardHole child is found to destroy.
                field.lizard[slot.Slot.x, slot.Slot.y] = false;

                LizardHole lizardHole = currentSlot.GetComponentInChildren<LizardHole>();
                if (lizardHole)
                {
                    Object.Destroy(lizardHole.gameObject);
                }
            }
        }
    }
}
