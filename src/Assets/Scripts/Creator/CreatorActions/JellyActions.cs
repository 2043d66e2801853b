/*
 * Stacks jelly layers on a slot. Each call raises the level kept in field.jellies, spawning a
 * Jelly prefab on the first call and removing it once the level passes the Jelly's sprite count.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class GrassAction : BaseCreatorAction
    {
        public int level = 1;

        public GrassAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;

            var field = FieldAssistant.main.field;
            var x = slot.Slot.x;
            var y = slot.Slot.y;
            // Cells without a slot are skipped, although the change flag is already set.
            if (!field.slots[x, y])
            {
                return;
            }

            var level = field.jellies[x, y];
            if (level == 0)
            {
                level++;
                field.jellies[x, y] = level;
                var jelly = ContentAssistant.main.GetItem("Jelly");
                jelly.transform.position = slot.Slot.transform.position;
                jelly.name = $"Jelly_{x}x{y}";
                jelly.transform.parent = slot.Slot.transform;
                var comp = jelly.GetComponent<Jelly>();
                comp.level = level;
                comp.slot = slot.Slot;
                comp.Initialize();
            }
            else
            {
                level++;
                field.jellies[x, y] = level;
                var comp = slot.GetComponentInChildren<Jelly>();
                comp.level = level;
                var max = comp.sprites.Length;
                // With two sprites, calls give levels 1 and 2. The third call gives 3, which is
                // greater than 2, so the jelly is destroyed at once and the cell is reset to 0.
                if (level > max)
                {
                    Object.DestroyImmediate(comp.gameObject);
                    field.jellies[x, y] = 0;
                }
                else
                {
                    comp.Initialize();
                }
            }
        }
    }
}
