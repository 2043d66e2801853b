/*
 * Serializable per-child animation steps for a caller that passes elapsed time and frame delta
 * each frame. Each item is live from delayDuration until delayDuration + duration + deltaTime.
 * While live it shows the child and moves or scales it linearly toward its end value, snapping
 * when close.
 */
using System;
using UnityEngine;

namespace BuildingChildItems
{
    [Serializable]
    public abstract class ChildItem
    {
        public float delayDuration = 0f;
        public float duration = 0.2f;

        public Transform child;

        public ChildItem() { }
        /// <summary>
        /// child must be set before any method runs, since each one dereferences it.
        /// </summary>
        public ChildItem(Transform child) {
            this.child = child;
        }

        public void SetActive(bool state) {
            child.gameObject.SetActive(state);
        }
    }

    [Serializable]
    public class ChildMoveItem : ChildItem
    {
        [HideInInspector] public Vector3 startPosition;
        public Vector3 endPosition;

        [HideInInspector] public MovementType movementType;
        public float maxDistanceDelta = 0.015f;
        public ChildMoveItem(Transform child) : base(child) { }

        public void Move(float time, float deltaTime, bool activateChild = true)
        {
            float startIn = delayDuration;
            // The extra deltaTime keeps the final frame inside the window, e.g. delay 0.1,
            // duration 0.2, deltaTime 0.02 gives time 0.1 to 0.32.
            float endIn = duration + delayDuration + deltaTime;

            if (startIn <= time && time <= endIn) {
                SetActive(activateChild);
                // Per-frame step: start (0,0,0), end (1,0,0), duration 0.2, deltaTime 0.02 gives
                // 0.1 per frame, about ten frames.
                var delta = (endPosition - startPosition) * deltaTime / duration;

                // When the next step would land within maxDistanceDelta of the end, the child is
                // placed exactly at endPosition and the translation becomes zero.
                if (Vector3.Distance(child.localPosition + delta, endPosition) <= maxDistanceDelta) {
                    delta = endPosition - child.localPosition;
                    delta = Vector3.zero;
                    SetEndPosition();
                }

                // Translate uses the default Space.Self, so the step is applied along the child's
                // own axes.
                child.Translate(delta);
            }

            // Past the window the child is set to its end, so a run that skips frames still
            // finishes in place.
            if (time > endIn)
                SetEndPosition();
        }

        public void SetStartPosition() {
            child.localPosition = startPosition;
        }

        public void SetEndPosition() {
            child.localPosition = endPosition;
        }
    }

    [Serializable]
    public class ChildScaleItem : ChildItem
    {
        public Vector3 startScale;
        public Vector3 endScale;
        public float maxScaleDelta = 0.15f;

        public ChildScaleItem(Transform child) : base(child) { }

        /// <summary>
        /// Same window and step as Move, but the snap uses the larger maxScaleDelta and there is no
        /// after-window snap.
        /// </summary>
        public void Scale(float time, float deltaTime, bool activateChild = true) {
            float p_startIn = delayDuration;
            float p_endIn = duration + delayDuration + deltaTime;

            if (p_startIn <= time && time <= p_endIn) {
                SetActive(activateChild);
                var p_delta = (endScale - startScale) * deltaTime / duration;

                if (Vector3.Distance(child.localScale + p_delta, endScale) <= maxScaleDelta) {
                    p_delta = endScale - child.localScale;
                }

                child.localScale += p_delta;
            }
        }

        public void SetStartScale() {
            child.localScale = startScale;
        }
        public void SetEndScale() {
            child.localScale = endScale;
        }
    }
}
