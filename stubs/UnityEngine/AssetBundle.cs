// Stand-in for Unity's AssetBundle and Caching: a bundle is a zip archive whose entries are asset paths, loaded the way Resources loads files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        internal Object Result;

        public Object asset
        {
            get { return Result; }
        }
    }

    public sealed class AssetBundle : Object
    {
        private readonly Dictionary<string, byte[]> _entries = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        /// <summary>
        /// Reads the bytes as a zip archive, not Unity's bundle format, and keys entries by
        /// lowercased slash-separated paths.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try
            {
                var bundle = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                {
                    foreach (var entry in zip.Entries.Where(e => e.Name != ""))
                    {
                        var data = new MemoryStream();
                        using (var stream = entry.Open())
                        {
                            stream.CopyTo(data);
                        }
                        bundle._entries[entry.FullName.Replace('\\', '/').ToLowerInvariant()] = data.ToArray();
                    }
                }
                return bundle;
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
                return null;
            }
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        public Object LoadAsset(string name, Type type)
        {
            var path = Find(name);
            if (path == null)
            {
                // A missing name yields a placeholder for art types here, where Unity returns
                // null.
                return Resources.IsArt(type) ? Resources.Placeholder(type, name) : null;
            }
            var key = type.FullName + ":" + path;
            Object asset;
            if (!_loaded.TryGetValue(key, out asset) || !asset)
            {
                asset = Resources.LoadBytes(path, () => _entries[path], type);
                if (asset != null)
                {
                    _loaded[key] = asset;
                }
            }
            return asset;
        }

        /// <summary>
        /// Returns only the main asset, not the sub-assets that Unity's call also gives.
        /// </summary>
        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object
        {
            var asset = LoadAsset<T>(name);
            return asset == null ? new T[0] : new[] { asset };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (var asset in _loaded.Values)
                {
                    DestroyImmediate(asset);
                }
            }
            _loaded.Clear();
            _entries.Clear();
            DestroyImmediate(this);
        }

        private string Find(string name)
        {
            var lower = name.Replace('\\', '/').ToLowerInvariant();
            return _entries.ContainsKey(lower) ? lower
                : _entries.Keys.FirstOrDefault(p => Path.GetFileNameWithoutExtension(p) == lower || Path.GetFileName(p) == lower);
        }
    }

    public static class Caching
    {
        internal static string Root
        {
            get { return Path.Combine(Application.persistentDataPath, "UnityCache"); }
        }

        public static bool ready
        {
            get { return true; }
        }

        public static int expirationDelay { get; set; } = 150 * 24 * 3600;

        public static bool IsVersionCached(string url, int version)
        {
            var file = Networking.WebFetch.CacheFile(url, version);
            return file != null && File.Exists(file);
        }
    }
}
