/*
 * A timer bomb chip counts down one step each time the session's move count changes. When it
 * reaches zero while session moves remain, it fails the level. Awake sets up the chip, registers
 * the item and subscribes to the move-change event, and OnDestroy undoes the registration and the
 * subscription. Pool exit and pool entry add it to and remove it from the field's timer bomb list.
 * When it is matched, it is either handed to level collection and destroyed, or it plays a crush
 * animation and returns to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Match3Engine;
using TMPro;
using UnityEngine;

namespace Match3Engine
{
    public class TimerBomb : ChipBehaviour
    {
        [SerializeField]
        private List<BombSpriteInfo> _bombSpriteInfos;
        [SerializeField]
        private SpriteRenderer _baseRenderer;
        [SerializeField]
        private SpriteRenderer _timerRenderer;
        [SerializeField]
        private TextMeshProUGUI _textMesh;
        [SerializeField]
        private ParticleSystem _fuseParticles;

        private int _initialMovesCount;

        public int MovesLeft { get; private set; }

        public Chip chip;

        private void Awake()
        {
            chip = GetComponent<Chip>();
            chip.chipType = "TimerBomb";
            chip.discountedInBoostHints = true;
            // A freshly created instance has MovesLeft of zero, so it starts at 10 moves, and that
            // value is also what ResetTimer restores.
            if (MovesLeft <= 0)
            {
                SetMovesCount(10);
            }
            // The initial count must be captured before ResetTimer, because ResetTimer copies it
            // back into MovesLeft.
            _initialMovesCount = MovesLeft;
            FieldAssistant.main.CacheItem(this);
            ResetTimer();
            chip.DestroyChipAction += () =>
            {
                StartCoroutine(DestroyChipFunction());
            };
            SessionAssistant.OnMovesCountWasChanged += UpdateMovesCount;
        }

        private void UpdateMovesCount()
        {
            // Unity cannot start coroutines on inactive objects, so hidden bombs skip the
            // countdown.
            if (!gameObject.activeInHierarchy)
                return;
            
            StartCoroutine(MovesCountChangeRoutine());
        }

        IEnumerator MovesCountChangeRoutine()
        {
            // Waits one frame and then until the session allows waiting, so the count changes
            // after the move resolves. The state is checked again afterwards because the bomb may
            // have been matched or destroyed, or the level may have finished, in the meantime.
            yield return null;
            yield return Utils.WaitFor(SessionAssistant.Instance.CanIWait);
            var canExpire = gameObject.activeInHierarchy && !chip.matching && !chip.destroing && !SessionAssistant.logic.IsCompleteWithoutFly;
            if (!canExpire)
                yield break;
            
            MovesLeft--;
            // Clamped so that further move changes at zero keep it at zero.
            if (MovesLeft < 0)
            {
                MovesLeft = 0;
            }
            
            RefreshMovesText();

            if (MovesLeft > 0)
            {
                _fuseParticles.Play();
            }
            else
            {
                _fuseParticles.Stop();
            }
                
            // Example: MovesLeft goes from 1 to 0 with 5 session moves left, so the bomb explodes.
            // If the session has no moves left, no explosion starts here.
            if (MovesLeft == 0 && SessionAssistant.MovesCount > 0)
            {
                StartCoroutine(ExplosionRoutine());
                AudioAssistant.Shot("TimerExplosion", 0.5f);
            }
        }

        private void RefreshMovesText()
        {
            _textMesh.text = MovesLeft.ToString();
            _textMesh.transform.DOBlendableScaleBy(Vector3.up * 0.25f, 0.2f).SetLoops(2, LoopType.Yoyo);
        }

        private IEnumerator ExplosionRoutine()
        {
            // The animate counter stays raised for the whole routine and is lowered just before
            // the level fails.
            SessionAssistant.Instance.animate++;
            _fuseParticles.Stop();
            yield return new WaitForSeconds(0.35f);
            MonoSingleton<PoolManager>.Instance.TimerBombExplosion_Pool.GetObject().Spawn(null, transform.position);
            yield return new WaitForSeconds(0.5f);
            SessionAssistant.Instance.animate--;
            SessionAssistant.logic.FailLevelFromTimerExplosion();
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
            SessionAssistant.OnMovesCountWasChanged -= UpdateMovesCount;
        }

        public override Chip GetChip()
        {
            return chip;
        }

        public void AddExtraMoves(int count)
        {
            _fuseParticles.Play();
            MovesLeft += count;
            RefreshMovesText();
        }

        public void SetMovesCount(int count)
        {
            _fuseParticles.Play();
            MovesLeft = count;
            RefreshMovesText();
        }

        IEnumerator DestroyChipFunction()
        {
            // A destroy-locked chip only clears its destroying flag and stays on the field.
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
                upScale = 0.7f
            };

            // When collection accepts the item, the object is destroyed outright instead of being
            // returned to the pool.
            if (logic.Collect(collect_data))
            {
                matching = false;
                chip.ParentRemove();
                Destroy(gameObject);
                yield break;
            }
            AudioAssistant.Shot("TimerExplosion", 0.5f);
            yield return StartCoroutine(DestroyChipNowRoutine());
        }

        IEnumerator DestroyChipNowRoutine()
        {
            chip.animController.Play("DestroyAnim");
            MonoSingleton<PoolManager>.Instance.BerryCrushEffect_Pools[6].GetObject().Spawn(null, transform.position);
            yield return new WaitForSeconds(0.1f);
            matching = false;
            chip.ParentRemove();
            WaitWhile wait_anim = new WaitWhile(() => chip.animController.isPlaying);
            yield return wait_anim;
            Despawn();
        }

        public override void OnPoolEnter()
        {
            transform.localScale = Vector3.one;
            base.OnPoolEnter();
            matching = false;
            chip.animController.Stop();
            FieldAssistant.main.allTimerBombs.Remove(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            chip.ResetChipTransform();
            chip.animController.Play("FadeInAnim");
            FieldAssistant.main.allTimerBombs.Add(this);
        }

        private void ResetTimer()
        {
            MovesLeft = _initialMovesCount;
            RefreshMovesText();
            // First throws if no sprite entry's base chip has this chip's matchColorId, so every
            // color in use needs an entry.
            var current = _bombSpriteInfos.First(i => i.Base.matchColorId == GetChip().matchColorId);
            var renderer = current.Base.artRoot.GetComponent<SpriteRenderer>();
            _baseRenderer.sprite = renderer.sprite;
            _timerRenderer.sprite = current.TimerSprite;
            _fuseParticles.Play();
        }

        [Serializable]
        public class BombSpriteInfo
        {
            public Chip Base;
            public Sprite TimerSprite;
        }
    }
}
