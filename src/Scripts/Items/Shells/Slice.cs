/*
 * A layered chip that takes several hits before it is destroyed. Each destroy check removes one
 * hit point and updates the state sprite, and only the hit that reaches zero lets destruction go
 * ahead. Destruction then either hands the chip to level collection and destroys the object, or
 * plays a crush effect and returns it to the pool. While out of the pool, it is listed in the
 * field's slice list for its id.
 */
using Match3Engine;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Match3Engine
{
    public class Slice : ChipBehaviour
    {
        [SerializeField]
        private Sprite[] _stateSprites;
        [SerializeField]
        private SpriteRenderer _stateRenderer;
        [SerializeField]
        private TweenSet _hitAnimSet;
        [SerializeField]
        private ParticleSystem _hitPS;

        private Chip _chip;
        private int _hitPoints;

        private Vector3 _stateRendererDefaultPos;

        private int HitPoints
        {
            get => _hitPoints;
            set
            {
                var oldValue = _hitPoints;
                // The stored value is clamped to between zero and the sprite count, and the sprite
                // shown is indexed by it. The hit effect plays only when the value drops.
                _hitPoints = Mathf.Clamp(value, 0, _stateSprites.Length);
                var spriteIndex = _hitPoints;
                if (spriteIndex < 0)
                {
                    spriteIndex = 0;
                }
                _stateRenderer.sprite = _stateSprites[spriteIndex];
                if (_hitPoints < oldValue)
                {
                    PlayHit();
                }
            }
        }

        private void Awake()
        {
            _chip = GetComponent<Chip>();
            // Set directly, bypassing the setter, so no sprite change or hit effect happens on
            // Awake. With 3 sprites it starts at 2.
            _hitPoints = _stateSprites.Length - 1;
            _chip.chipType = "Slice";
            _chip.lockMatch = true;
            _chip.lockReplace = true;
            _chip.DestroyPredicate += ChipDestroyPredicate;
            _chip.DestroyChipAction += () =>
            {
                StartCoroutine(DestroyChipFunction());
            };
            _stateRendererDefaultPos = _stateRenderer.transform.localPosition;
        }

        private bool ChipDestroyPredicate()
        {
            // With 3 sprites: going from 2 to 1 returns false and shows sprite 1, then going from
            // 1 to 0 returns true and allows destruction.
            HitPoints -= 1;
            return HitPoints == 0;
        }

        private void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.allSlices[_chip.id].Remove(this);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            // World y is read before the local position is reset, and then z is shifted by 0.01
            // per unit of y; for example, y = 2 adds 0.02 to z.
            var pos = _stateRenderer.transform.position;
            _stateRenderer.transform.localPosition = _stateRendererDefaultPos;
            _stateRenderer.transform.position += Vector3.back * -0.01f * pos.y;
        }

        public override Chip GetChip() => _chip;

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            matching = false;
            _chip.animController.Stop();
            FieldAssistant.main.allSlices[_chip.id].Remove(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            // Restores hit points through the setter so that the full state sprite is shown again.
            HitPoints = _stateSprites.Length - 1;
            _chip.animController.Play("FadeInAnim");
            _chip.friable = true;
            _chip.lockMatch = true;
            _chip.lockReplace = true;
            FieldAssistant.main.allSlices[_chip.id].Add(this);
        }

        private IEnumerator DestroyChipFunction()
        {
            // A destroy-locked slice only clears its destroying flag.
            if (_chip.lockDestroy)
            {
                _chip.destroing = false;
                yield break;
            }
            matching = true;
            CollectLevelLogic logic = SessionAssistant.logic;
            
            CollectItemData collect_data = new CollectItemData
            {
                id = _chip.id,
                item = transform,
                bornPos = transform.position,
                upScale = 0.7f
            };

            // Collected slices are destroyed rather than returned to the pool.
            if (logic.Collect(collect_data))
            {
                matching = false;
                _chip.ParentRemove();
                Destroy(gameObject);
                AudioAssistant.Shot("AcornCrush", 0.5f);
                yield break;
            }

            AudioAssistant.Shot("AcornCrush", 0.5f);
            yield return StartCoroutine(DestroyChipNowRoutine());
        }

        private IEnumerator DestroyChipNowRoutine()
        {
            _chip.animController.Play("DestroyAnim");

            EffectBase effect = MonoSingleton<PoolManager>.Instance.BerryCrushEffect_Pools[6].GetObject().Spawn(null, transform.position);

            yield return new WaitForSeconds(0.1f);
            matching = false;
            _chip.ParentRemove();
            WaitWhile wait_anim = new WaitWhile(() => _chip.animController.isPlaying);
            yield return wait_anim;
            Despawn();
        }

        private void PlayHit()
        {
            _hitAnimSet.Apply(_stateRenderer.transform, new TweenSet.Args { SpriteRenderer = _stateRenderer });
            _hitPS.Play();
        }
    }
}
