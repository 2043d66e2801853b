// Stand-in for Unity's UnityEngine.Events: actions and events with runtime listeners and persistent (serialized) calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// This stub holds only a target and a method name. Raise passes the event's own arguments or
    /// none, whereas Unity also serializes each call's argument mode and any fixed argument value.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        [NonSerialized]
        private List<Delegate> _listeners = new List<Delegate>();

        private List<Delegate> Listeners
        {
            get { return _listeners ?? (_listeners = new List<Delegate>()); }
        }

        protected void Add(Delegate listener)
        {
            Listeners.Add(listener);
        }

        protected void Remove(Delegate listener)
        {
            Listeners.Remove(listener);
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        protected void Raise(params object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.target)
                {
                    var method = call.target.GetType().GetMethods().FirstOrDefault(m => m.Name == call.methodName && m.GetParameters().Length == args.Length)
                        ?? call.target.GetType().GetMethod(call.methodName, Type.EmptyTypes);
                    method.Invoke(call.target, method.GetParameters().Length == 0 ? null : args);
                }
            }
            foreach (var listener in Listeners.ToArray())
            {
                listener.DynamicInvoke(args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        public void Invoke()
        {
            Raise();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            Raise(arg0);
        }
    }
}
