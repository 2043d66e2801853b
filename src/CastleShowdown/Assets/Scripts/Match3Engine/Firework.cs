/*
 * A pooled chip that bursts when destroyed. It takes up to targetsCount random slots from
 * GetOneColorChipSlots(Id) and flies a debris piece to each. After debrisFlyTime it matches those
 * slots and despawns itself. The session's animate counter stays raised for the whole burst. The
 * field's item cache holds it only while it is out of the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Firework : ChipBehaviour
    {
        public int Id;
        public int targetsCount = 4;
        public float debrisFlyTime = 0.5f;
        public SpriteRenderer Sr;
        public Sprite[] sprites;

        private Chip _chip;

        private void Awake()
        {
            _chip = GetComponent<Chip>();
            _chip.chipType = "Firework";
            if (!Sr)
            {
                Sr = GetComponentInChildren<SpriteRenderer>();
            }
            // Destruction runs as a coroutine so the debris flight can be waited on.
            _chip.DestroyChipAction += () => StartCoroutine(DestroyChipFunction());
        }

        public override Chip GetChip()
        {
            return _chip;
        }

        public void Initialize()
        {
            if (Sr && Id >= 0 && Id < sprites.Length)
            {
                Sr.sprite = sprites[Id];
            }
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            StopAllCoroutines();
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            // These locks are set again on every pool exit, so each reuse starts with them on.
            _chip.friable = true;
            _chip.lockMatch = true;
            _chip.lockReplace = true;
            FieldAssistant.main.CacheItem(this);
        }

        private IEnumerator DestroyChipFunction()
        {
            // A chip locked against destruction cancels it by clearing destroing and does nothing
            // else.
            if (_chip.lockDestroy)
            {
                _chip.destroing = false;
                yield break;
            }
            matching = true;
            var session = MonoSingleton<SessionAssistant>.Instance;
            session.animate++;
            var pool = MonoSingleton<PoolManager>.Instance;
            pool.FireworkCrushEffect_Pool.GetObject().Spawn(null, transform.position);
            AudioAssistant.Shot("FireworkCrush", 0.5f);

            var targets = FieldAssistant.main.GetOneColorChipSlots(Id);
            var chosen = new List<Slot>();
            // Picks without repeats: each chosen slot leaves the candidate list, so with 2
            // candidates and targetsCount 4 only 2 debris pieces fly.
            while (chosen.Count < targetsCount && targets.Count > 0)
            {
                var slot = targets[Random.Range(0, targets.Count)];
                targets.Remove(slot);
                chosen.Add(slot);
                var debris = pool.FireworkDebrisEffect_Pool.GetObject().Spawn(null, transform.position);
                AnimationAssistant.main.CollectChipFlyTo(debris.transform, slot.transform.position, debrisFlyTime);
            }
            _chip.ParentRemove();
            // Matches on the chosen slots run only once the debris flight time has passed.
            yield return new WaitForSeconds(debrisFlyTime);
            foreach (var slot in chosen)
            {
                slot.ProcessMatch(false);
            }
            session.animate--;
            matching = false;
            Despawn();
        }
    }
}
