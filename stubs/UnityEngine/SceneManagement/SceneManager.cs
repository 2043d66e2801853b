// Stand-in for Unity's SceneManagement: scenes are built by code registered with UnityHost.RegisterScene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal SceneData Data;

        public string name
        {
            get { return Data == null ? null : Data.Name; }
        }

        public string path
        {
            // The path is built from the name inside a fixed Assets/Scenes folder, unlike Unity,
            // which gives the scene's own asset path from the build settings.
            get { return Data == null ? null : "Assets/Scenes/" + Data.Name + ".unity"; }
        }

        public bool isLoaded
        {
            get { return Data != null && Data.Loaded; }
        }

        public int handle
        {
            get { return Data == null ? 0 : Data.Handle; }
        }

        public bool IsValid()
        {
            return Data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            var data = Data;
            return UnityHost.AllGameObjects().Where(g => g.transform.parent == null && g.OwnerScene.Data == data).ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.Data == b.Data;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.Data != b.Data;
        }

        public override bool Equals(object other)
        {
            return other is Scene && this == (Scene)other;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    internal class SceneData
    {
        private static int _nextHandle;
        public readonly int Handle = ++_nextHandle;
        public string Name;
        public bool Loaded;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static readonly List<SceneData> Loaded = new List<SceneData>();
        private static readonly List<KeyValuePair<AsyncOperation, Action>> Pending = new List<KeyValuePair<AsyncOperation, Action>>();
        private static SceneData _active;
        private static SceneData _building;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void Register(string name, Action build)
        {
            Builders[name] = build;
        }

        internal static Scene SceneForNewObjects()
        {
            // With no scene loaded yet, an unnamed scene is made and set active here, unlike
            // Unity, where a loaded scene is always present at runtime.
            if (_building == null && _active == null)
            {
                _active = new SceneData { Name = "", Loaded = true };
                Loaded.Add(_active);
            }
            return new Scene { Data = _building ?? _active };
        }

        internal static void Reset()
        {
            Loaded.Clear();
            Pending.Clear();
            _active = null;
            _building = null;
        }

        internal static void ProcessPending()
        {
            foreach (var entry in Pending.ToArray())
            {
                if (entry.Key.allowSceneActivation)
                {
                    Pending.Remove(entry);
                    entry.Value();
                    entry.Key.Finish();
                }
                else
                {
                    entry.Key.SetProgress(0.9f);
                }
            }
        }

        public static Scene GetActiveScene()
        {
            return SceneForNewObjects();
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene { Data = Loaded.LastOrDefault(s => s.Name == name) };
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            Pending.Add(new KeyValuePair<AsyncOperation, Action>(op, () => Load(sceneName, mode)));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return null;
            }
            // The only loaded scene can be queued for unloading here, after which a new unnamed
            // scene is made on demand; Unity refuses to unload the last loaded scene and returns
            // null.
            var op = new AsyncOperation();
            Pending.Add(new KeyValuePair<AsyncOperation, Action>(op, () => Unload(scene.Data)));
            return op;
        }

        private static void Unload(SceneData data)
        {
            foreach (var root in new Scene { Data = data }.GetRootGameObjects())
            {
                if (!root.DontDestroy)
                {
                    root.DestroyNow();
                }
            }
            data.Loaded = false;
            Loaded.Remove(data);
            if (_active == data)
            {
                _active = Loaded.FirstOrDefault();
            }
            if (sceneUnloaded != null)
            {
                sceneUnloaded(new Scene { Data = data });
            }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var data in Loaded.ToArray())
                {
                    Unload(data);
                }
            }
            var scene = new SceneData { Name = name, Loaded = true };
            Loaded.Add(scene);
            var old = GetActiveScene();
            _building = scene;
            try
            {
                Builders[name]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                _building = null;
            }
            if (mode == LoadSceneMode.Single)
            {
                _active = scene;
                if (activeSceneChanged != null)
                {
                    activeSceneChanged(old, new Scene { Data = scene });
                }
            }
            if (sceneLoaded != null)
            {
                sceneLoaded(new Scene { Data = scene }, mode);
            }
        }
    }
}
