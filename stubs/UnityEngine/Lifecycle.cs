// Stand-in for Unity's message dispatch: Awake, OnEnable, Start, OnDisable, OnDestroy and named messages by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<string, MethodInfo> Methods = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = type.FullName + "." + name;
            MethodInfo method;
            if (Methods.TryGetValue(key, out method))
            {
                return method;
            }
            for (var t = type; t != null && method == null; t = t.BaseType)
            {
                method = t.GetMethods(Flags).Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            }
            Methods[key] = method;
            return method;
        }

        internal static bool Call(Object target, string name, object value = null)
        {
            var method = FindMethod(target.GetType(), name);
            if (method == null)
            {
                return false;
            }
            try
            {
                var result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
                var routine = result as IEnumerator;
                var behaviour = target as MonoBehaviour;
                // Here any message that returns an IEnumerator on a MonoBehaviour is started as a
                // coroutine, Awake and OnEnable included, while Unity runs only some messages,
                // such as Start, as coroutines.
                if (routine != null && behaviour != null)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        private static bool Live(GameObject go)
        {
            return UnityHost.Suppressed == 0 && !go.transform.root.gameObject.IsAsset;
        }

        internal static void Added(Component c)
        {
            var b = c as MonoBehaviour;
            if (b != null && Live(c.gameObject) && c.gameObject.activeInHierarchy)
            {
                Wake(b);
            }
        }

        private static void Wake(MonoBehaviour b)
        {
            if (!b.Awoken)
            {
                b.Awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.EnableCalled && !b.Destroyed && b.gameObject.activeInHierarchy)
            {
                b.EnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        private static void Sleep(MonoBehaviour b, bool stopCoroutines)
        {
            if (b.EnableCalled)
            {
                b.EnableCalled = false;
                Call(b, "OnDisable");
            }
            if (stopCoroutines)
            {
                b.StopAllCoroutines();
            }
        }

        internal static void Activate(GameObject root)
        {
            ActiveChanged(root, root.activeInHierarchy);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (!Live(go))
            {
                return;
            }
            foreach (var b in go.Components.OfType<MonoBehaviour>().ToArray())
            {
                if (active)
                {
                    Wake(b);
                }
                else
                {
                    Sleep(b, true);
                }
            }
            foreach (var child in go.transform.Children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActiveChanged(child.gameObject, active);
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            var b = behaviour as MonoBehaviour;
            if (b == null || b.gameObject == null || !Live(b.gameObject) || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (b.enabled)
            {
                Wake(b);
            }
            else
            {
                Sleep(b, false);
            }
        }

        internal static void Removing(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null)
            {
                return;
            }
            Sleep(b, true);
            b.Invocations.Clear();
            if (b.Awoken)
            {
                Call(b, "OnDestroy");
            }
        }

        internal static void Destroying(GameObject go)
        {
            foreach (var c in go.Components.ToArray())
            {
                Removing(c);
            }
        }

        internal static void StartPending(MonoBehaviour b)
        {
            // As in Unity, an object destroyed before its first frame (say, a duplicate singleton in Awake) gets no Start or Update.
            if (!b.Started && b.Awoken && b.isActiveAndEnabled && !b.DestroyQueued && !b.gameObject.DestroyQueued)
            {
                b.Started = true;
                Call(b, "Start");
            }
        }
    }
}
