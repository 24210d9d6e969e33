// Stand-in for Unity's serialization as Instantiate uses it: a whole hierarchy is cloned, each component's serialized fields
// (public or [SerializeField], not [NonSerialized], static or readonly) are copied, [Serializable] values deep, and references
// to objects inside the cloned hierarchy point at their clones. Serialized strings, arrays, lists and plain classes are never
// null, as after Unity's deserialization.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (original is Material material) return new Material(material) { name = material.name + "(Clone)" };
            if (source == null)
            {
                Object asset = (Object)Copy(original, original.GetType(), new Dictionary<Object, Object>(), 0, true);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<Object, Object>();
            Engine.Suspend();
            try
            {
                GameObject clone = CloneObjects(source, map, null);
                foreach (var pair in map)
                    if (pair.Key is Component)
                        CopyFields(pair.Key, pair.Value, map, 0);
                clone.name = source.name + "(Clone)";
                Transform t = clone.transform;
                t.Attach(parent);
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (parent != null && worldPositionStays)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
                Engine.Sync(clone);
                return map[original];
            }
            finally
            {
                Engine.Resume();
            }
        }

        static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map, Transform parent)
        {
            var go = new GameObject(source.name, false) { tag = source.tag, layer = source.layer };
            go.SetActiveFlag(source.activeSelf);
            if (source.transform is RectTransform) go.AddComponent(typeof(RectTransform));
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.Attach(parent);
            for (int i = 1; i < source.components.Count; i++)
            {
                Component original = source.components[i];
                if (original.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(original.GetType(), true);
                copy.gameObjectRef = go;
                if (original is Behaviour b) ((Behaviour)copy).SetEnabledFlag(b.enabled);
                go.components.Add(copy);
                map[original] = copy;
            }
            foreach (Transform child in source.transform.children.ToArray())
                if (!child.destroyed) CloneObjects(child.gameObject, map, go.transform);
            return go;
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        /// <summary>Unity's rule for what a field may hold to be serialized.</summary>
        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Plain(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Plain(t.GetGenericArguments()[0]);
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(Object).Assembly) return true;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool Plain(Type element)
        {
            return !element.IsArray && !(element.IsGenericType && element.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(element);
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            (source as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (FieldInfo f in SerializedFields(source.GetType()))
                f.SetValue(target, Copy(f.GetValue(source), f.FieldType, map, depth, false));
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        /// <summary>Gives the serialized fields that hold null the empty value that Unity's deserialization gives them.</summary>
        internal static void Normalize(object target, bool strings = true)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
                if (f.GetValue(target) == null && !typeof(Object).IsAssignableFrom(f.FieldType) && (strings || f.FieldType != typeof(string)))
                    f.SetValue(target, Copy(null, f.FieldType, null, 0, false));
        }

        internal static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth, bool asset)
        {
            if (value is Object reference && !asset)
                return map != null && map.TryGetValue(reference, out Object mapped) ? mapped : reference;
            if (typeof(Object).IsAssignableFrom(type) && !asset) return null;
            if (type == typeof(string)) return value ?? "";
            if (type.IsPrimitive || type.IsEnum) return value;
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                var source = (Array)value;
                Array array = Array.CreateInstance(element, source?.Length ?? 0);
                for (int i = 0; i < array.Length; i++) array.SetValue(Copy(source.GetValue(i), element, map, depth, false), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                if (value != null)
                    foreach (object item in (IList)value) list.Add(Copy(item, element, map, depth, false));
                return list;
            }
            // Past this depth a plain class value is returned as null, so this stub stops copying
            // nested classes sooner than Unity does; Unity's serialization depth limit is 10
            // levels.
            if (depth > MaxDepth) return null;
            if (value == null && (type.IsValueType || asset)) return Activator.CreateInstance(type);
            object copy = type.IsValueType || type.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) == null && !asset
                ? RuntimeHelpers.GetUninitializedObject(type)
                : Activator.CreateInstance(type, true);
            if (value != null) CopyFields(value, copy, map, depth + 1);
            else Normalize(copy);
            return copy;
        }
    }
}
