/*
 * A block that collects as id 28 and picks its crush effect pool by the level left after the hit.
 * From level 3 one hit leaves 2 and uses pool 2, clamped to the last pool.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Stone : Block
    {
        protected override int CollectId
        {
            get { return 28; }
        }

        protected override void SpawnCrushEffect()
        {
            var pools = MonoSingleton<PoolManager>.Instance.StoneCrushEffect_Pool;
            if (pools.Count > 0)
            {
                pools[Mathf.Clamp(level, 0, pools.Count - 1)].GetObject().Spawn(null, transform.position);
            }
        }
    }
}
