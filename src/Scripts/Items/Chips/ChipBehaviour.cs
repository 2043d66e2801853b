/*
 * Pool-facing base of a chip's behaviour. On entering the pool it detaches its Chip from the slot
 * and removes the shell, and on leaving the pool it resets the Chip's flags. Despawn returns the
 * object through DespawnAction, or destroys it when no action is set.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
    public abstract class ChipBehaviour : MonoBehaviour, IUnityPoolable
    {
        [HideInInspector]
        public bool matching;

        public Action DespawnAction { get; set; }

        public abstract Chip GetChip();

        public virtual void OnPoolEnter()
        {
            matching = false;
            var chip = GetComponent<Chip>();
            if (chip)
            {
                chip.ParentRemove();
                chip.RemoveShell();
            }
        }

        public virtual void OnPoolExit()
        {
            var chip = GetComponent<Chip>();
            if (chip)
            {
                chip.ResetState();
            }
        }

        protected virtual void LateUpdate()
        {
        }

        public ChipBehaviour Spawn(Transform parent, Vector3 position)
        {
            // The parent is set without keeping the world position, so the position set next
            // decides where the object appears.
            transform.SetParent(parent, false);
            transform.position = position;
            return this;
        }

        public void Despawn()
        {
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
