// Stand-in for Unity's serializer rules: which fields are serialized, default filling, and field copying for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> Cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (Cache.TryGetValue(type, out fields))
            {
                return fields;
            }
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                list.InsertRange(0, t.GetFields(Flags).Where(IsSerialized));
            }
            return Cache[type] = list.ToArray();
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsArray)
            {
                // Jagged arrays and lists of arrays or lists pass this check because element types
                // are tested recursively, unlike Unity, which does not serialize nested
                // containers.
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsGenericTypeDefinition || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            return t.IsSerializable || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        private static bool IsPlainClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsArray
                && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        }

        internal static void FillDefaults(object target, int depth = 0)
        {
            // Nesting stops after 7 levels here, while Unity's serializer stops at 10.
            if (depth > 7)
            {
                return;
            }
            foreach (var f in Fields(target.GetType()))
            {
                var value = f.GetValue(target);
                var t = f.FieldType;
                if (value == null)
                {
                    if (t == typeof(string))
                    {
                        value = "";
                    }
                    else if (t.IsArray)
                    {
                        value = Array.CreateInstance(t.GetElementType(), 0);
                    }
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        value = Activator.CreateInstance(t);
                    }
                    else if (IsPlainClass(t) && t.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(t);
                        FillDefaults(value, depth + 1);
                    }
                    f.SetValue(target, value);
                }
                else if (IsPlainClass(t) && depth < 7)
                {
                    FillDefaults(value, depth + 1);
                }
            }
        }

        internal static void CopyFields(object source, object target, Func<Object, Object> remap)
        {
            foreach (var f in Fields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), remap, 0));
            }
        }

        private static object CopyValue(object value, Func<Object, Object> remap, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            var unityObject = value as Object;
            if (!ReferenceEquals(unityObject, null))
            {
                return !unityObject ? null : remap == null ? unityObject : remap(unityObject);
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), remap, depth), i);
                }
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(CopyValue(item, remap, depth));
                }
                return copy;
            }
            if (depth > 7 || !IsSerializableType(value.GetType()))
            {
                return value.GetType().IsValueType ? value : null;
            }
            // The copy is made from the value's runtime type, so a derived class stored in a field
            // keeps its type, unlike Unity, which serializes a plain field by its declared type
            // only.
            var result = value.GetType().IsValueType ? value : Activator.CreateInstance(value.GetType(), true);
            foreach (var f in Fields(value.GetType()))
            {
                var fieldValue = CopyValue(f.GetValue(value), remap, depth + 1);
                if (result.GetType().IsValueType)
                {
                    var boxed = result;
                    f.SetValue(boxed, fieldValue);
                    result = boxed;
                }
                else
                {
                    f.SetValue(result, fieldValue);
                }
            }
            return result;
        }
    }

    internal static class Cloner
    {
        internal static GameObject Clone(GameObject source, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            UnityHost.Suppressed++;
            GameObject clone;
            try
            {
                clone = CreateTree(source, map);
                foreach (var pair in map.ToArray())
                {
                    var original = pair.Key as Component;
                    if (original != null && !(original is Transform))
                    {
                        Serializer.CopyFields(original, pair.Value, o => Remap(o, map));
                        var behaviour = original as Behaviour;
                        if (behaviour != null)
                        {
                            ((Behaviour)pair.Value).SetEnabledSilently(behaviour.enabled);
                        }
                    }
                }
                clone.name = source.name + "(Clone)";
                clone.transform.SetParent(parent, worldPositionStays);
            }
            finally
            {
                UnityHost.Suppressed--;
            }
            Lifecycle.Activate(clone);
            return clone;
        }

        private static Object Remap(Object o, Dictionary<Object, Object> map)
        {
            Object mapped;
            return map.TryGetValue(o, out mapped) ? mapped : o;
        }

        private static GameObject CreateTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            if (!source.activeSelf)
            {
                go.SetActive(false);
            }
            map[source] = go;
            if (source.transform is RectTransform)
            {
                go.AddComponent<RectTransform>();
            }
            go.transform.CopyFrom(source.transform);
            map[source.transform] = go.transform;
            foreach (var c in source.Components)
            {
                if (!(c is Transform) && !c.Destroyed)
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(copy);
                    map[c] = copy;
                }
            }
            foreach (var child in source.transform.Children)
            {
                CreateTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }
    }
}
