// Stand-in for Unity's Resources: loads files copied from src/Assets/Resources; missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".yaml" };
        private static readonly string[] ArtTypeNames = { "TMP_FontAsset", "SkeletonDataAsset" };
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

        internal static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        internal static bool IsArt(Type type)
        {
            return typeof(Texture).IsAssignableFrom(type) || typeof(Sprite).IsAssignableFrom(type)
                || typeof(AudioClip).IsAssignableFrom(type) || typeof(Material).IsAssignableFrom(type)
                || typeof(Font).IsAssignableFrom(type) || typeof(Motion).IsAssignableFrom(type)
                || typeof(RuntimeAnimatorController).IsAssignableFrom(type) || typeof(Audio.AudioMixer).IsAssignableFrom(type)
                || typeof(Audio.AudioMixerSnapshot).IsAssignableFrom(type) || ArtTypeNames.Contains(type.Name);
        }

        internal static Object Placeholder(Type type, string path)
        {
            var art = (Object)Activator.CreateInstance(type, true);
            art.name = Path.GetFileName(path);
            return art;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = systemTypeInstance.FullName + ":" + path;
            Object cached;
            if (Cache.TryGetValue(key, out cached) && cached)
            {
                return cached;
            }
            // One asset a path: an asset loaded as its own type is the same object when asked for as a base type.
            cached = Cache.Where(p => p.Key.EndsWith(":" + path) && p.Value && systemTypeInstance.IsInstanceOfType(p.Value)).Select(p => p.Value).FirstOrDefault();
            if (cached)
            {
                return cached;
            }
            if (typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                var prefab = Load(path, typeof(GameObject)) as GameObject;
                return prefab != null ? prefab.GetComponent(systemTypeInstance) : null;
            }
            var file = FindFile(Path.Combine(Root, path));
            // When no file matches, an art type gets a blank placeholder named after the path;
            // Unity returns null for a path with no asset.
            var result = file != null ? LoadFile(file, systemTypeInstance)
                : IsArt(systemTypeInstance) ? Placeholder(systemTypeInstance, path) : null;
            if (result != null)
            {
                Cache[key] = result;
            }
            return result;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
            return files.Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), typeof(T)) as T)
                .Where(o => o != null).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Completes at once and unloads nothing; Unity frees assets that nothing still
            // references.
            return new AsyncOperation(() => true);
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var pair in Cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).ToList())
            {
                Cache.Remove(pair.Key);
            }
        }

        internal static string FindFile(string pathWithoutExtension)
        {
            var dir = Path.GetDirectoryName(pathWithoutExtension);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            var name = Path.GetFileName(pathWithoutExtension);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }

        internal static Object LoadFile(string file, Type type)
        {
            return LoadBytes(Path.GetFileName(file), () => File.ReadAllBytes(file), type);
        }

        internal static Object LoadBytes(string fileName, Func<byte[]> read, Type type)
        {
            var extension = Path.GetExtension(fileName).ToLowerInvariant();
            var assetName = Path.GetFileNameWithoutExtension(fileName);
            if (TextExtensions.Contains(extension) && type.IsAssignableFrom(typeof(TextAsset)))
            {
                return new TextAsset(read(), assetName);
            }
            if (extension == ".asset")
            {
                var json = new TextAsset(read(), assetName).text;
                var asset = ScriptableObject.CreateInstance(AssetType(Newtonsoft.Json.Linq.JObject.Parse(json), type));
                JsonUtility.FromJsonOverwrite(json, asset, true);
                asset.name = assetName;
                return type.IsInstanceOfType(asset) ? asset : null;
            }
            if (extension == ".prefab" && type.IsAssignableFrom(typeof(GameObject)))
            {
                return Prefab.Load(new TextAsset(read(), assetName).text, assetName);
            }
            if (extension == ".mixer" && type.IsAssignableFrom(typeof(Audio.AudioMixer)))
            {
                return Placeholder(typeof(Audio.AudioMixer), assetName);
            }
            return IsArt(type) ? Placeholder(type, assetName) : null;
        }

        // The type named by an asset's "$type" (a top-level or inline asset), else the requested one.
        internal static Type AssetType(Newtonsoft.Json.Linq.JObject json, Type requested)
        {
            var typeName = (string)json["$type"];
            if (typeName == null)
            {
                return requested;
            }
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null);
        }
    }
}
