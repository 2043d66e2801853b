// Stand-in for Unity's JsonUtility: reads and writes the serialized fields of an object, by Unity's rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            // Unity's FromJson rejects types derived from MonoBehaviour or ScriptableObject. This
            // stub creates an instance of any type, even one without a public parameterless
            // constructor.
            var target = Activator.CreateInstance(type, true);
            target = Populate(JObject.Parse(json), target, null);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            Populate(JObject.Parse(json), objectToOverwrite, null);
        }

        internal static void FromJsonOverwrite(string json, object objectToOverwrite, bool assetReferences)
        {
            Populate(JObject.Parse(json), objectToOverwrite, assetReferences ? (Func<JToken, Type, object>)LoadReference : null);
        }

        private static object LoadReference(JToken token, Type type)
        {
            return token.Type == JTokenType.String ? Resources.Load((string)token, type) : InlineAsset(token, type, LoadReference);
        }

        internal static Object InlineAsset(JToken token, Type type, Func<JToken, Type, object> references)
        {
            if (token.Type != JTokenType.Object || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                return null;
            }
            type = Resources.AssetType((JObject)token, type);
            var asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type)
                : (Object)Activator.CreateInstance(type, true);
            Populate((JObject)token, asset, references);
            return asset;
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : Write(obj).ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        private static JToken Write(object value)
        {
            // In this stub, every UnityEngine.Object reference is written as JSON null. Unity's
            // ToJson writes such a reference as an object holding its instance ID.
            if (value == null || value is Object)
            {
                return JValue.CreateNull();
            }
            var type = value.GetType();
            if (type.IsEnum)
            {
                return new JValue(Convert.ToInt64(value));
            }
            if (type.IsPrimitive || value is string)
            {
                return new JValue(value);
            }
            var list = value as IList;
            if (list != null)
            {
                return new JArray(list.Cast<object>().Select(Write));
            }
            var result = new JObject();
            foreach (var f in Serializer.Fields(type))
            {
                result[f.Name] = Write(f.GetValue(value));
            }
            return result;
        }

        internal static object Populate(JObject json, object target, Func<JToken, Type, object> references)
        {
            var type = target.GetType();
            foreach (var property in json.Properties())
            {
                var field = Serializer.Fields(type).FirstOrDefault(f => f.Name == property.Name)
                    ?? Serializer.Fields(type).FirstOrDefault(f => f.GetCustomAttributes(typeof(Serialization.FormerlySerializedAsAttribute), false)
                        .Any(a => ((Serialization.FormerlySerializedAsAttribute)a).oldName == property.Name));
                if (field != null)
                {
                    field.SetValue(target, Read(property.Value, field.FieldType, field.GetValue(target), references));
                    continue;
                }
                var setter = type.GetProperty(property.Name);
                if (setter != null && setter.CanWrite && references != null)
                {
                    setter.SetValue(target, Read(property.Value, setter.PropertyType, setter.GetValue(target), references));
                }
            }
            return target;
        }

        internal static object Read(JToken token, Type type, object existing, Func<JToken, Type, object> references)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                return references == null ? existing : references(token, type);
            }
            if (token.Type == JTokenType.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsEnum)
            {
                return token.Type == JTokenType.String ? Enum.Parse(type, (string)token) : Enum.ToObject(type, (long)token);
            }
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal))
            {
                return token.ToObject(type);
            }
            var elementType = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (elementType != null)
            {
                var items = token.Select(t => Read(t, elementType, null, references)).ToList();
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(elementType, items.Count);
                    for (var i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                items.ForEach(i => list.Add(i));
                return list;
            }
            if (token.Type != JTokenType.Object)
            {
                return token.ToObject(type);
            }
            // Like Unity, a serializable class needs no parameterless constructor.
            var target = existing ?? (type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type));
            return Populate((JObject)token, target, references);
        }
    }
}
