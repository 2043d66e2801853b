/*
 * A layered obstacle on a slot. A match beside it, or any TryCrush in a new session event, takes
 * off one level and redraws it. At zero it clears its cell in the field's block grid, leaves its
 * slot, reports a collectable and destroys itself. At level 0 or below it ignores hits.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Block : MonoBehaviour
    {
        public Slot slot;
        public int level = 1;
        public int color = -1;
        public Sprite[] sprites;

        /// <summary>
        /// Holds SessionAssistant.EventCount from Initialize or the last hit, so a block loses at
        /// most one level per event.
        /// </summary>
        protected int eventCountBorn = -1;

        protected virtual int CollectId
        {
            get { return 27; }
        }

        public virtual void Initialize()
        {
            eventCountBorn = SessionAssistant.EventCount;
            UpdateSprite();
        }

        protected void UpdateSprite()
        {
            var sr = GetComponent<SpriteRenderer>();
            // sprites[level - 1] is the look for a level, so level 1 uses element 0; an
            // out-of-range level keeps the current sprite.
            if (sr != null && level > 0 && level <= sprites.Length)
            {
                sr.sprite = sprites[level - 1];
            }
        }

        public virtual void ProcessMatchNear(Chip near)
        {
            TryCrush();
        }

        public virtual void TryCrush()
        {
            if (eventCountBorn == SessionAssistant.EventCount || level <= 0)
            {
                return;
            }
            eventCountBorn = SessionAssistant.EventCount;
            level--;
            SpawnCrushEffect();
            AudioAssistant.Shot("BlockCrush", 0.5f);
            if (level > 0)
            {
                FieldAssistant.main.field.blocks[slot.x, slot.y] = level;
                UpdateSprite();
                return;
            }
            // The grid cell is zeroed before the slot lets go of the block.
            FieldAssistant.main.field.blocks[slot.x, slot.y] = 0;
            slot.SetBlock(null);
            if (SessionAssistant.logic != null)
            {
                SessionAssistant.logic.Collect(new CollectItemData
                {
                    id = CollectId,
                    item = transform,
                    bornPos = transform.position,
                    upScale = 0.7f
                });
            }
            Destroy(gameObject);
        }

        protected virtual void SpawnCrushEffect()
        {
            MonoSingleton<PoolManager>.Instance.BlockCrushEffect_Pool.GetObject().Spawn(null, transform.position);
        }
    }
}
