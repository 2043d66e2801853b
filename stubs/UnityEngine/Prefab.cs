// Stand-in for Unity's prefab assets: a plain JSON file of objects, components and field values (format in README).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Prefab
    {
        internal static GameObject Load(string json, string assetName)
        {
            return UnityHost.AsAsset(() =>
            {
                var fills = new List<KeyValuePair<object, JObject>>();
                var root = Build(JObject.Parse(json), null, fills);
                root.name = assetName;
                Func<JToken, Type, object> references = (token, type) => Reference(root, token, type);
                foreach (var fill in fills)
                {
                    JsonUtility.Populate(fill.Value, fill.Key, references);
                }
                return root;
            });
        }

        private static GameObject Build(JObject json, Transform parent, List<KeyValuePair<object, JObject>> fills)
        {
            var go = new GameObject((string)json["name"] ?? "GameObject");
            if ((bool?)json["rect"] ?? false)
            {
                go.AddComponent<RectTransform>();
            }
            go.transform.SetParent(parent, false);
            go.tag = (string)json["tag"] ?? go.tag;
            go.layer = (int?)json["layer"] ?? 0;
            var transformFields = json["transform"] as JObject;
            if (transformFields != null)
            {
                fills.Add(new KeyValuePair<object, JObject>(go.transform, transformFields));
            }
            foreach (JObject component in (json["components"] as JArray ?? new JArray()))
            {
                var c = go.AddComponent(FindType((string)component["type"]));
                var fields = (JObject)component.DeepClone();
                fields.Remove("type");
                fills.Add(new KeyValuePair<object, JObject>(c, fields));
            }
            foreach (JObject child in (json["children"] as JArray ?? new JArray()))
            {
                Build(child, go.transform, fills);
            }
            if (!((bool?)json["active"] ?? true))
            {
                go.SetActive(false);
            }
            return go;
        }

        internal static Type FindType(string name)
        {
            var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes());
            var type = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name);
            if (type == null)
            {
                throw new UnityException("Prefab names an unknown type: " + name);
            }
            return type;
        }

        private static object Reference(GameObject root, JToken token, Type type)
        {
            if (token.Type == JTokenType.String)
            {
                return Resources.Load((string)token, type);
            }
            var path = token.Type == JTokenType.Object ? (string)token["ref"] : null;
            if (path == null)
            {
                return JsonUtility.InlineAsset(token, type, (t, y) => Reference(root, t, y));
            }
            var target = path == "" ? root.transform : root.transform.Find(path);
            if (target == null)
            {
                throw new UnityException("Prefab reference not found: " + path);
            }
            if (type == typeof(GameObject))
            {
                return target.gameObject;
            }
            return target.GetComponent(type);
        }
    }
}
