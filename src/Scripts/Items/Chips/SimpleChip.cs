/*
 * A plain chip that picks a random sprite on Awake, registers with the field, and joins or leaves
 * the field's berry list on pool exit and pool entry. Its destroy action either hands the chip to
 * level collection or plays a crush sound. In both cases it then runs the destroy animation and
 * effect and despawns the chip.
 */
using System;
using System.Collections;
using Match3Engine;
using UnityEngine;

namespace Match3Engine
{
    public class SimpleChip : ChipBehaviour
    {
        public SpriteRenderer Sr;
        public Sprite[] sprites;

        Chip chip;

        public SimpleChip()
        {
        }

        void Awake()
        {
            if (!Sr)
            {
                Sr = GetComponentInChildren<SpriteRenderer>();
            }
            chip = GetComponent<Chip>();
            chip.chipType = "Berry";
            FieldAssistant.main.CacheItem(this);
            // With an empty sprites array, the renderer keeps its current sprite.
            if (sprites.Length > 0)
            {
                Sr.sprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];
            }
            chip.DestroyChipAction += delegate ()
            {
                StartCoroutine(DestroyChipFunction());
            };
        }

        private void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void OnPoolEnter()
        {
            transform.localScale = Vector3.one;
            base.OnPoolEnter();
            matching = false;
            chip.animController.Stop();
            FieldAssistant.main.allBerries.Remove(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            chip.ResetChipTransform();
            chip.animController.Play("AppearAnim");
            FieldAssistant.main.allBerries.Add(this);
        }

        public override Chip GetChip()
        {
            return chip;
        }

        IEnumerator DestroyChipFunction()
        {
            if (chip.lockDestroy)
            {
                chip.destroing = false;
                yield break;
            }
            matching = true;
            CollectLevelLogic logic = SessionAssistant.logic;

            CollectItemData collect_data = new CollectItemData
            {
                id = chip.id,
                item = this.transform,
                bornPos = this.transform.position,
                upScale = 0.7f,
                chip = chip
            };
            // On successful collection, the chip is marked as not collapsing into a powerup and is
            // detached from its slot before the shared crush routine runs.
            if (logic.Collect(collect_data)) {
                chip.collapseToPowerup = false;
                matching = false;
                chip.ParentRemove();
            }
            else {
                AudioAssistant.Shot("ChipCrush", 0.7f);
            }
            yield return StartCoroutine(DestroyChipNowRoutine());
        }

        IEnumerator DestroyChipNowRoutine()
        {
            chip.animController.Play("DestroyAnim");
            // The crush effect is taken from the pool at the chip's id, so ids past the end of the
            // pool list get no effect. Failures while spawning are logged, not thrown.
            if (chip.id < MonoSingleton<PoolManager>.Instance.BerryCrushEffect_Pools.Count) {
                try {
                    EffectBase effect = MonoSingleton<PoolManager>.Instance.BerryCrushEffect_Pools[chip.id].GetObject().Spawn(null, transform.position);
                }
                catch (Exception e) {
                    Debug.Log(e.StackTrace);
                }
            }
            yield return new WaitForSeconds(0.1f);
            matching = false;
            chip.ParentRemove();
            // Despawn waits until the destroy animation has finished playing; the chip was already
            // detached from its slot 0.1 seconds in.
            WaitWhile wait_anim = new WaitWhile(() => chip.animController.isPlaying);
            yield return wait_anim;
            Despawn();
        }
    }
}
