/*
 * Implements a block that keeps gravity off in its slot. Once enough items of targetColor are
 * collected, it drives across the board in one direction and explodes every chip it passes.
 * Initialize subscribes to session start, and CreateTask then registers a TargetHiddenTask with
 * the session logic. That task's update events feed Bottle, and its completion calls Activate.
 * DestroyLine raises the session animate counter while the mower moves slot by slot, then removes
 * the task and destroys the object. OnDestroy restores slot gravity and unhooks the handlers.
 */
using UnityEngine;

namespace Match3Engine {
    public class Lawnmower : Block {
        public enum MoveDirection { Down, Up, Left, Right }

        public int targetColor;
        public int activateCount;
        public MoveDirection direction;
        public float speed = 10.0f;

        /// <summary>
        /// Makes Activate start DestroyLine at most once.
        /// </summary>
        private bool _activated = false;
        private int _bottleCount = 0;
        private TargetHiddenTask _activateTask;
        public int Bottle
        {
            get { return _bottleCount; }
            // Negative values are ignored, and the previous count is kept.
            set { if (value >= 0) { _bottleCount = value; UpdateBottle(); } }
        }

        void Awake() {
            _activated = false;
            _bottleCount = 0;
            FieldAssistant.main.CacheItem(this);
        }

        /// <summary>
        /// Gravity is switched back on so chips can fall into the slot the mower occupied.
        /// </summary>
        void OnDestroy() {
            slot.gravity = true;
            FieldAssistant.main.RemoveCachedItem(this);
            SessionAssistant.OnSessionStart -= CreateTask;
            if(_activateTask != null)
            {
                _activateTask.Dispose();
                _activateTask = null;
            }
        }

        /// <summary>
        /// Gravity is disabled so chips do not drop into the mower's slot. Task creation waits for
        /// session start, when SessionAssistant.logic is available.
        /// </summary>
        public override void Initialize() {
            slot.gravity = false;
            eventCountBorn = SessionAssistant.EventCount;
            SessionAssistant.OnSessionStart += CreateTask;
        }

        private void CreateTask()
        {
            // Unsubscribing first makes each subscription create at most one task. Without session
            // logic no task is made, and the mower stays idle.
            SessionAssistant.OnSessionStart -= CreateTask;
            var collect = SessionAssistant.logic;
            if (collect != null)
            {
                _activateTask = new TargetHiddenTask(targetColor, activateCount);
                _activateTask.target = gameObject.GetComponent<Transform>();
                _activateTask.OnUpdate += OnTaskUpdate;
                _activateTask.OnComplete += OnTaskComplete;
                collect.AddTask(_activateTask);
            }
        }

        public void Activate()
        {
            // Example: with activateCount 5, a Bottle of 4 does nothing and a Bottle of 5 starts
            // the run. A later call after activation is ignored.
            if(activateCount <= Bottle && !_activated)
            {
                _activated = !_activated;
                if (ResourceManager.GetGeneralSettings().DebugMode) {
                    Debug.Log("Activate!");
                }
                StartCoroutine(DestroyLine());
            }
        }

        /// <summary>
        /// Left empty so crush requests never remove the mower.
        /// </summary>
        public override void TryCrush() {
        }

        void UpdateBottle()
        {
            if (ResourceManager.GetGeneralSettings().DebugMode) {
                Debug.LogFormat("UpdateBottle {0}", new object[] { _bottleCount });
            }
        }

        private void OnTaskComplete(CollectingTask controlTask)
        {
            Activate();
        }

        private void OnTaskUpdate(CollectingTask controlTask)
        {
            Bottle = controlTask.Collected;
        }

        /// <summary>
        /// Walks neighbours until the board edge (a null slot), a block or an obstacle. The mower
        /// arrives at each slot before that slot's chip explodes.
        /// </summary>
        System.Collections.IEnumerator DestroyLine()
        {
            SessionAssistant.Instance.animate++;
            Slot target = GetNextSlot(slot, direction);
            while(target && !target.GetBlock() && !target.GetObstacle()) {
                yield return MoveTo(target.transform.position);

                Chip targetChip = target.GetChip();
                if (targetChip) {
                    if (ResourceManager.GetGeneralSettings().DebugMode) {
                        Debug.LogFormat("Destroy {0}", new object[] { targetChip.name });
                    }
                    targetChip.ProcessExplodeIn();
                }

                target = GetNextSlot(target, direction);
            }
            RemoveTask();
            // Destroy takes effect only after the current update, so the decrement below still
            // runs.
            Destroy(gameObject);
            SessionAssistant.Instance.animate--;

            yield return null;
        }

        private void RemoveTask()
        {
            var collect = SessionAssistant.logic;
            if (collect != null) {
                collect.RemoveTask(_activateTask);
            }
        }

        /// <summary>
        /// Moves speed*deltaTime units per frame; at speed 10 and 60 fps, that is about 0.17 units.
        /// MoveTowards lands exactly on the target, so the equality test ends the loop.
        /// </summary>
        System.Collections.IEnumerator MoveTo(Vector3 position)
        {
            while (transform.position != position)
            {
                transform.position = Vector3.MoveTowards(transform.position, position, speed*Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Returns null when the slot has no neighbour in that direction, which ends DestroyLine's
        /// loop.
        /// </summary>
        Slot GetNextSlot(Slot currSlot, MoveDirection dir)
        {
            Slot nextSlot = null;
            switch(dir)
            {
                case MoveDirection.Up: nextSlot = currSlot.topSlot; break;
                case MoveDirection.Down: nextSlot = currSlot.bottomSlot; break;
                case MoveDirection.Left: nextSlot = currSlot.leftSlot; break;
                case MoveDirection.Right: nextSlot = currSlot.rightSlot; break;
            }
            return nextSlot;
        }

        /// <summary>
        /// Maps each direction to a unit vector and returns zero for any other enum value.
        /// </summary>
        Vector3 GetMoveDirectionVector(MoveDirection dir)
        {
            Vector3 vector;
            switch (dir)
            {
                case MoveDirection.Up: vector = Vector3.up; break;
                case MoveDirection.Down: vector = Vector3.down; break;
                case MoveDirection.Left: vector = Vector3.left; break;
                case MoveDirection.Right: vector = Vector3.right; break;
                default: vector = Vector3.zero; break;
            }
            return vector;
        }
    }

}
