/*
 * A poolable visual effect: Spawn parents and places it, plays its Animation and, with
 * autoDespawn, schedules Despawn after GetDuration. Despawn hands it back through DespawnAction,
 * which a pool sets, or destroys the object when nothing has set it. AddToOrder shifts every
 * renderer's sorting order and keeps the running total so OnPoolEnter can undo it.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
    public class EffectBase : MonoBehaviour, IUnityPoolable
    {
        public Transform effectAnchor;
        public float duration = 1f;
        public bool autoDespawn = true;

        private int _orderOffset;

        public Action DespawnAction { get; set; }

        protected virtual void Awake()
        {
            // Without an assigned anchor the effect's own transform serves as one.
            if (effectAnchor == null)
            {
                effectAnchor = transform;
            }
        }

        public EffectBase Spawn(Transform parent = null, Vector3 position = default(Vector3))
        {
            transform.SetParent(parent, false);
            transform.position = position;
            Play();
            if (autoDespawn)
            {
                Invoke("Despawn", GetDuration());
            }
            return this;
        }

        protected virtual void Play()
        {
            var anim = GetComponentInChildren<Animation>();
            if (anim != null)
            {
                anim.Play();
            }
        }

        public virtual float GetDuration()
        {
            return duration;
        }

        public void AddToOrder(int order)
        {
            _orderOffset += order;
            foreach (var r in GetComponentsInChildren<Renderer>(true))
            {
                r.sortingOrder += order;
            }
        }

        public virtual void OnPoolEnter()
        {
            CancelInvoke();
            // Subtracting the running total restores each renderer's order, e.g. calls with +2
            // then +3 are undone by -5, leaving _orderOffset at 0.
            AddToOrder(-_orderOffset);
        }

        public virtual void OnPoolExit()
        {
        }

        public void Despawn()
        {
            CancelInvoke("Despawn");
            if (DespawnAction != null)
            {
                DespawnAction();
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
