// Stand-in for Unity's Component, Behaviour and MonoBehaviour: attachment, enabled state, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject Owner;

        public override string name
        {
            get { return Owner == null ? base.name : Owner.name; }
            set
            {
                if (Owner == null)
                {
                    base.name = value;
                }
                else
                {
                    Owner.name = value;
                }
            }
        }

        public GameObject gameObject
        {
            get { return Owner; }
        }

        public Transform transform
        {
            get { return Owner == null ? null : Owner.transform; }
        }

        public string tag
        {
            get { return Owner.tag; }
            set { Owner.tag = value; }
        }

        public bool CompareTag(string value)
        {
            return Owner.CompareTag(value);
        }

        public T GetComponent<T>()
        {
            return Owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return Owner.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return Owner.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return Owner.GetComponents<T>();
        }

        public void GetComponents<T>(List<T> results)
        {
            Owner.GetComponents(results);
        }

        public Component[] GetComponents(Type type)
        {
            return Owner.GetComponents(type);
        }

        public T GetComponentInChildren<T>()
        {
            return Owner.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return Owner.GetComponentInChildren<T>(includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return Owner.GetComponentInChildren(type);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return Owner.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Owner.GetComponentsInChildren<T>(includeInactive);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            Owner.GetComponentsInChildren(includeInactive, results);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return Owner.GetComponentsInChildren(type, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return Owner.GetComponentInParent<T>();
        }

        public T[] GetComponentsInParent<T>()
        {
            return Owner.GetComponentsInParent<T>();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            return Owner.GetComponentsInParent<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Owner.SendMessage(methodName, value, options);
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Owner.BroadcastMessage(methodName, value, options);
        }

        internal override void DestroyNow()
        {
            if (Destroyed)
            {
                return;
            }
            // Destroying a Transform takes its whole GameObject with it in this stub; Unity
            // refuses and logs an error instead.
            if (this is Transform)
            {
                Owner.DestroyNow();
                return;
            }
            Lifecycle.Removing(this);
            Destroyed = true;
            Owner.Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                Lifecycle.EnabledChanged(this);
            }
        }

        internal void SetEnabledSilently(bool value)
        {
            _enabled = value;
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && Owner != null && Owner.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal readonly List<Invocation> Invocations = new List<Invocation>();
        internal bool Awoken;
        internal bool Started;
        internal bool EnableCalled;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (Owner == null || !Owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Lifecycle.FindMethod(GetType(), methodName);
            var args = method.GetParameters().Length == 0 ? new object[0] : new[] { value };
            var coroutine = StartCoroutine((IEnumerator)method.Invoke(this, args));
            if (coroutine != null)
            {
                coroutine.MethodName = methodName;
            }
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Coroutines.ToArray())
            {
                if (c.Root == routine)
                {
                    c.Stop();
                }
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in Coroutines.ToArray())
            {
                if (c.MethodName == methodName)
                {
                    c.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Coroutines.ToArray())
            {
                c.Stop();
            }
        }

        public void Invoke(string methodName, float time)
        {
            Invocations.Add(new Invocation(methodName, Time.time + time, -1f));
        }

        public void CancelInvoke()
        {
            Invocations.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            Invocations.RemoveAll(i => i.MethodName == methodName);
        }

        public bool IsInvoking()
        {
            return Invocations.Count > 0;
        }

        public bool IsInvoking(string methodName)
        {
            return Invocations.Exists(i => i.MethodName == methodName);
        }
    }

    internal class Invocation
    {
        public readonly string MethodName;
        public float Due;
        public readonly float Repeat;

        public Invocation(string methodName, float due, float repeat)
        {
            MethodName = methodName;
            Due = due;
            Repeat = repeat;
        }
    }
}
