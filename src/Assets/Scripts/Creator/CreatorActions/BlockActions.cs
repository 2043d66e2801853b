/*
 * Two actions for block obstacles. BlockAction places a Block or Stone prefab on a slot and raises
 * its level on each later call, until the level passes the sprite count and the block is removed.
 * RemoveBlockAction clears the block in one step. Both keep FieldAssistant.main.field.blocks in
 * step with the Block object under the slot's transform.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class BlockAction : BaseCreatorAction
    {
        public bool isStone;
        public int level = 1;

        public BlockAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;

            var field = FieldAssistant.main.field;
            var x = slot.Slot.x;
            var y = slot.Slot.y;
            // The stored level drives the cycle, and 0 means no block yet. With three sprites,
            // calls give levels 1, 2 and 3. The fourth call computes 4, which exceeds the count,
            // so the block is destroyed and the cell is reset to 0.
            var level = field.blocks[x, y];
            var label = isStone ? "Stone" : "Block";
            if (level == 0)
            {
                level++;
                field.blocks[x, y] = level;
                var block = ContentAssistant.main.GetItem(label);
                block.transform.position = slot.Slot.transform.position;
                block.name = $"{label}_{x}x{y}";
                block.transform.parent = slot.Slot.transform;
                var comp = block.GetComponent<Block>();
                comp.level = level;
                comp.slot = slot.Slot;
                comp.Initialize();
                slot.Slot.SetBlock(comp);
            }
            else
            {
                level++;
                field.blocks[x, y] = level;
                var comp = slot.GetComponentInChildren<Block>();
                comp.level = level;
                var max = comp.sprites.Length;
                if (level > max)
                {
                    // Destroy is deferred to the end of the frame, but the cell is zeroed at once.
                    Object.Destroy(comp.gameObject);
                    field.blocks[x, y] = 0;
                }
                else
                {
                    comp.Initialize();
                }
            }
        }
    }

    public class RemoveBlockAction : BaseCreatorAction
    {
        public RemoveBlockAction()
        {
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;

            var field = FieldAssistant.main.field;
            var x = slot.Slot.x;
            var y = slot.Slot.y;
            // Cells without a slot or without a block are left alone. DestroyImmediate below
            // removes the object within this call.
            if (!field.slots[x, y])
            {
                return;
            }
            if (field.blocks[x, y] == 0)
            {
                return;
            }

            field.blocks[x, y] = 0;
            var block = slot.GetComponentInChildren<Block>();
            if (block)
            {
                Object.DestroyImmediate(block.gameObject);
            }
        }
    }
}
