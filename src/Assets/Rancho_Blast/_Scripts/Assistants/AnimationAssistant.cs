/*
 * Moves collected items and field effects with DOTween through the scene instance held in main.
 * Each fly method starts its tween and returns the flight time, so a caller can wait for arrival;
 * CollectEnergyFlyTo returns its Sequence instead. Explode and SwapTwoItemNow act on
 * FieldAssistant chips and their slots.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Match3Engine
{
    public class AnimationAssistant : MonoBehaviour
    {
        [Serializable]
        public class CollectionTweeningSettings
        {
            public float StartDelay = 0.3f;
            public float FlyDuration = 0.6f;
            public float TimeOffsetForTaskEffect = 0f;
            public float TargetTaskBounceDuration = 0.3f;
            public AnimationCurve TargetTaskBounceScaleX = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);
            public AnimationCurve TargetTaskBounceScaleY = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);
            public AnimationCurve TargetTaskBounceRotation = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);
            public AnimationCurve TargetTaskBounceMoveX = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);
            public AnimationCurve TargetTaskBounceMoveY = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);
        }

        /// <summary>
        /// OnDestroy clears this only while it still points here, so an older instance going away
        /// leaves a newer one in place.
        /// </summary>
        public static AnimationAssistant main;

        public CollectionTweeningSettings CollectionTweening = new CollectionTweeningSettings();
        public LocalTweenSet CannonBombBallsFlySet = new LocalTweenSet();
        public float EnergyFlyDuration = 0.5f;
        public float EnergyFlyInterval = 0.05f;

        private void Awake()
        {
            main = this;
        }

        private void OnDestroy()
        {
            if (main == this)
            {
                main = null;
            }
        }

        public float CollectChipFlyTo(Transform item, Vector3 target, float duration = -1f)
        {
            // A negative duration, such as the default -1, takes FlyDuration: with 0.6 the chip
            // flies for 0.6 s and 0.6 is returned.
            if (duration < 0f)
            {
                duration = CollectionTweening.FlyDuration;
            }
            item.DOMove(target, duration).SetEase(Ease.InOutQuad);
            return duration;
        }

        public float CollectFlyByTweenset(Transform item, Vector3 target, TweenSet set)
        {
            if (set == null)
            {
                return CollectChipFlyTo(item, target);
            }
            return set.Apply(item, new TweenSet.Args { TargetPos = target }).Duration();
        }

        public float CollectCoinFlyTo(Transform item, Vector3 target, Vector3 startDir, float speed)
        {
            // These arguments make the scale factor in CollectElemFlyTo work out to 1, so the coin
            // keeps its size; 4 units at speed 8 take 0.35 + 0.5 = 0.85 s.
            return CollectElemFlyTo(item, target, startDir, 0f, 1f, 1f, 0f, true, speed);
        }

        public Sequence CollectEnergyFlyTo(Transform item, Vector3 target, int index)
        {
            var seq = DOTween.Sequence();
            // Starts are staggered: at interval 0.05, index 3 waits 0.15 s before its flight.
            seq.AppendInterval(index * EnergyFlyInterval);
            seq.Append(item.DOMove(target, EnergyFlyDuration).SetEase(Ease.InQuad));
            return seq;
        }

        public float CollectElemFlyTo(Transform item, Vector3 target, Vector3 startDir, float bigGrowingSize, float zScaleChangingFactor,
            float upScaleFactor, float maxAdditiveScale, bool pingpongMode, float dirChangingRate)
        {
            var start = item.position;
            // This is the control point of a quadratic Bezier, set along startDir and at least one
            // unit out, so the path bulges that way first; startDir is not normalized, so its
            // length stretches the bulge too.
            var control = start + startDir * Mathf.Max(1f, Vector3.Distance(start, target));
            var startScale = item.localScale;
            var duration = 0.35f + Vector3.Distance(start, target) / Mathf.Max(0.1f, dirChangingRate);
            DOTween.To(() => 0f, t =>
            {
                // The tween keeps running if the item is destroyed mid-flight, so each step checks
                // the item first.
                if (item == null)
                {
                    return;
                }
                var a = Vector3.Lerp(start, control, t);
                var b = Vector3.Lerp(control, target, t);
                item.position = Vector3.Lerp(a, b, t);
                // Ping-pong growth peaks at mid-flight and falls back to 0: with upScale 1.5 the
                // factor is 1.5 at t = 0.5 and 1 on arrival.
                var grow = pingpongMode ? Mathf.Sin(t * Mathf.PI) : t;
                var factor = 1f + (upScaleFactor - 1f + maxAdditiveScale) * grow + bigGrowingSize * t;
                item.localScale = new Vector3(startScale.x * factor, startScale.y * factor, startScale.z * Mathf.Lerp(1f, factor, zScaleChangingFactor));
            }, 1f, duration).SetEase(Ease.InOutQuad);
            return duration;
        }

        public void Explode(Vector3 center, float radius, float force, float duration)
        {
            foreach (var chip in FieldAssistant.main.allChips)
            {
                // Only a separate art child is pushed, so the chip's own field position stays put.
                if (chip == null || chip.artRoot == null || chip.artRoot == chip.gameObject)
                {
                    continue;
                }
                var offset = chip.transform.position - center;
                var distance = offset.magnitude;
                if (distance <= 0f || distance > radius)
                {
                    continue;
                }
                // The push falls off linearly to zero at the radius: force 100, radius 4 and
                // distance 1 give 0.75 units.
                var push = offset.normalized * (force * 0.01f) * (1f - distance / radius);
                // Two yoyo halves move the art out and back within duration, and blendable moves
                // let several explosions add up.
                chip.artRoot.transform.DOBlendableLocalMoveBy(push, duration * 0.5f).SetLoops(2, LoopType.Yoyo);
            }
        }

        public void SwapTwoItemNow(Chip a, Chip b)
        {
            var slotA = a.parentSlot;
            var slotB = b.parentSlot;
            if (slotA == null || slotB == null)
            {
                return;
            }
            slotA.SetChip(b);
            slotB.SetChip(a);
            // The swap is instant: both chips snap to their new slots without a tween.
            a.transform.position = slotB.transform.position;
            b.transform.position = slotA.transform.position;
        }
    }
}
