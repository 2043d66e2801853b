/*
 * Instantiates prefabs by key. A key is matched first against the inspector list by object name,
 * then loaded from Resources under resourcesFolder, and the result is cached, a missing prefab as
 * null. Every GetItem overload ends in the three-argument one, which returns null for an unknown
 * key and names the new instance after its key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class ContentAssistant : MonoBehaviour
    {
        public static ContentAssistant main;

        public string resourcesFolder = "Match3/";
        public List<GameObject> cItems = new List<GameObject>();

        private readonly Dictionary<string, GameObject> _content = new Dictionary<string, GameObject>();

        private void Awake()
        {
            main = this;
            foreach (var item in cItems)
            {
                if (item != null)
                {
                    // If two items share a name, the later one wins.
                    _content[item.name] = item;
                }
            }
        }

        private void OnDestroy()
        {
            if (main == this)
            {
                main = null;
            }
        }

        private GameObject GetPrefab(string key)
        {
            GameObject prefab;
            if (!_content.TryGetValue(key, out prefab))
            {
                prefab = Resources.Load<GameObject>(resourcesFolder + key);
                _content[key] = prefab;
            }
            return prefab;
        }

        public GameObject GetItem(string key)
        {
            return GetItem(key, Vector3.zero, Quaternion.identity);
        }

        public GameObject GetItem(string key, Vector3 position)
        {
            return GetItem(key, position, Quaternion.identity);
        }

        public GameObject GetItem(string key, Vector3 position, Quaternion rotation)
        {
            var prefab = GetPrefab(key);
            if (prefab == null)
            {
                return null;
            }
            var item = Instantiate(prefab, position, rotation);
            // Renaming drops the "(Clone)" suffix that Instantiate adds, so the instance name
            // matches its key.
            item.name = key;
            return item;
        }

        public T GetItem<T>(string key) where T : Component
        {
            return GetItem<T>(key, Vector3.zero);
        }

        public T GetItem<T>(string key, Vector3 position) where T : Component
        {
            var item = GetItem(key, position);
            // Returns null when the prefab is missing or has no T component.
            return item != null ? item.GetComponent<T>() : null;
        }
    }
}
