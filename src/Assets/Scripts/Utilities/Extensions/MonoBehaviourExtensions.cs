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
            return behaviour.StartCoroutine(AfterRoutine(null, action));
        }

        private static IEnumerator AfterRoutine(YieldInstruction wait, Action action)
        {
            yield return wait;
            action();
        }
    }
}
