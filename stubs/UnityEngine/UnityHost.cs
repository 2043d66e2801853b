// Stand-in for the Unity player loop: the one call (Step) that advances a frame of simulated time, and scene registration.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class UnityHost
    {
        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> DestroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<AsyncOperation> Operations = new List<AsyncOperation>();
        internal static int Suppressed;
        internal static bool BuildingAsset;

        public static float FrameTime = 1f / 30f;

        public static event Action FrameStarted;

        public static string PersistentDataPath
        {
            set { Application.SetPersistentDataPath(value); }
        }

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.Register(name, build);
        }

        public static void Step()
        {
            Networking.WebFetch.WaitInFlight();
            // Each Step advances time by exactly FrameTime, so every frame lasts the same. In
            // Unity, frame time follows the real time a frame took.
            Time.Advance(FrameTime);
            SceneManager.ProcessPending();
            if (FrameStarted != null)
            {
                FrameStarted();
            }
            var behaviours = Behaviours();
            foreach (var b in behaviours)
            {
                Lifecycle.StartPending(b);
            }
            // FixedUpdate runs exactly once per Step, whatever FrameTime is. Unity runs it as many
            // times as whole fixed timesteps fit the elapsed time, possibly none.
            foreach (var b in Behaviours())
            {
                if (b.isActiveAndEnabled && b.Started)
                {
                    Lifecycle.Call(b, "FixedUpdate");
                }
            }
            foreach (var b in Behaviours())
            {
                if (b.isActiveAndEnabled && b.Started)
                {
                    Lifecycle.Call(b, "Update");
                }
            }
            // Coroutines and Invokes share Unity's delayed calls: a coroutine resumes before an Invoke due in the same frame.
            foreach (var b in behaviours.Where(b => b.Coroutines.Count > 0))
            {
                foreach (var c in b.Coroutines.ToArray())
                {
                    c.Tick(false);
                }
            }
            // As in Unity, an Invoke runs on a disabled behaviour and on an inactive object too.
            foreach (var b in Objects.ToArray().SelectMany(g => g.Components.OfType<MonoBehaviour>()).ToList())
            {
                RunInvocations(b);
            }
            foreach (var op in Operations.ToArray())
            {
                if (op.Update())
                {
                    Operations.Remove(op);
                }
            }
            foreach (var b in Behaviours())
            {
                if (b.isActiveAndEnabled && b.Started)
                {
                    Lifecycle.Call(b, "LateUpdate");
                }
            }
            foreach (var b in Behaviours().Where(b => b.Coroutines.Count > 0))
            {
                foreach (var c in b.Coroutines.ToArray())
                {
                    c.Tick(true);
                }
            }
            foreach (var entry in DestroyQueue.ToArray())
            {
                if (entry.Value <= Time.time + 1e-5f)
                {
                    DestroyQueue.Remove(entry);
                    entry.Key.DestroyNow();
                }
            }
            Input.EndFrame();
        }

        public static void Run(int frames)
        {
            for (var i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static void RunSeconds(float seconds)
        {
            Run(Mathf.CeilToInt(seconds / FrameTime));
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
        {
            for (var i = 0; i < maxFrames && !condition(); i++)
            {
                Step();
            }
            return condition();
        }

        public static void Reset()
        {
            foreach (var go in Objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    go.DestroyNow();
                }
            }
            Objects.Clear();
            DestroyQueue.Clear();
            Operations.Clear();
            SceneManager.Reset();
            Time.Reset();
            PlayerPrefs.Reload();
            Application.IsQuitting = false;
            ReloadGameStatics();
        }

        // A new start of the player reloads the scripting domain: the game's static fields (events included) take their
        // initial values again, each type's field initializers run anew.
        private static void ReloadGameStatics()
        {
            var game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp");
            if (game == null)
            {
                return;
            }
            var types = new HashSet<Type>();
            foreach (var type in game.GetTypes())
            {
                for (var t = type; t != null && t.Assembly == game && !t.ContainsGenericParameters; t = t.BaseType)
                {
                    types.Add(t);
                }
            }
            foreach (var type in types)
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                    {
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                    }
                }
                if (type.TypeInitializer != null)
                {
                    var initializer = new DynamicMethod("Reload" + type.Name, null, Type.EmptyTypes, type, true);
                    var il = initializer.GetILGenerator();
                    il.Emit(OpCodes.Call, type.TypeInitializer);
                    il.Emit(OpCodes.Ret);
                    initializer.Invoke(null, null);
                }
            }
        }

        // Unity sends OnApplicationQuit to the behaviours on active objects before the player quits.
        internal static void SendApplicationQuit()
        {
            foreach (var b in Behaviours())
            {
                Lifecycle.Call(b, "OnApplicationQuit");
            }
        }

        private static void RunInvocations(MonoBehaviour b)
        {
            if (b.Invocations.Count == 0)
            {
                return;
            }
            foreach (var inv in b.Invocations.ToArray())
            {
                if (inv.Due > Time.time + 1e-5f)
                {
                    continue;
                }
                if (inv.Repeat > 0f)
                {
                    inv.Due += inv.Repeat;
                }
                else
                {
                    b.Invocations.Remove(inv);
                }
                Lifecycle.Call(b, inv.MethodName);
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var result = new List<MonoBehaviour>();
            foreach (var go in Objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    result.AddRange(go.Components.OfType<MonoBehaviour>());
                }
            }
            return result;
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return Objects.Where(g => !g.Destroyed && !g.transform.root.gameObject.IsAsset).ToArray();
        }

        internal static void Register(GameObject go)
        {
            if (!go.IsAsset)
            {
                go.OwnerScene = SceneManager.SceneForNewObjects();
                Objects.Add(go);
            }
        }

        internal static void Unregister(GameObject go)
        {
            Objects.Remove(go);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            obj.DestroyQueued = delay <= 0f;
            DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static T AsAsset<T>(Func<T> build)
        {
            BuildingAsset = true;
            try
            {
                return build();
            }
            finally
            {
                BuildingAsset = false;
            }
        }
    }
}
