/*
 * Runs actions later through coroutines started on the given behaviour, so they stop when its
 * GameObject is deactivated or the behaviour is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public static class MonoBehaviourExtensions
    {
        public static Coroutine After(this MonoBehaviour behaviour, float seconds, Action action)
        {
            return behaviour.StartCoroutine(AfterRoutine(new WaitForSeconds(seconds), action));
        }

        public static Coroutine AfterUpdate(this MonoBehaviour behaviour, Action action)
        {
            // Yielding null waits one frame before the action runs.
            return behaviour.StartCoroutine(AfterRoutine(null, action));
        }

        public static Coroutine LoopRoutine(this MonoBehaviour behaviour, Action action, float interval, int count, float startDelay = 0f)
        {
            return behaviour.StartCoroutine(LoopRoutine(action, interval, count, startDelay));
        }

        /// <summary>
        /// Waits startDelay, then runs the action count times, with an interval after each run,
        /// including the last. A count of zero or less runs nothing.
        /// </summary>
        private static IEnumerator LoopRoutine(Action action, float interval, int count, float startDelay)
        {
            yield return new WaitForSeconds(startDelay);
            for (int i = 0; i < count; i++)
            {
                action();
                yield return new WaitForSeconds(interval);
            }
        }

        private static IEnumerator AfterRoutine(YieldInstruction wait, Action action)
        {
            yield return wait;
            action();
        }
    }
}
