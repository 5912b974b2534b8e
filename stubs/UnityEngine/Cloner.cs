// Stand-in for Unity's Instantiate: clones a GameObject with its children and components. A
// script's serialized fields (public or [SerializeField]) are copied, the engine components'
// state is copied whole, and references into the cloned tree point at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Assembly engine = typeof(Cloner).Assembly;

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            // Fields first: the Transform's copied local values are then overridden by the placement.
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            Transform t = clone.transform;
            Vector3 pos = position ?? source.transform.position;
            Quaternion rot = rotation ?? source.transform.rotation;
            if (parent != null)
            {
                t.SetParent(parent, false);
                if (worldStays) { t.position = pos; t.rotation = rot; }
            }
            else { t.position = pos; t.rotation = rot; }
            bool old = Host.forceWake;
            Host.forceWake = true;
            try { Host.RefreshActive(clone); }
            finally { Host.forceWake = old; }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false, src.transform.GetType())
            {
                tag = src.tag,
                layer = src.layer,
                selfActive = src.selfActive,
            };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children.ToList())
            {
                var childClone = CloneTree(child.gameObject, map);
                childClone.transform.parentTransform = go.transform;
                go.transform.children.Add(childClone.transform);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                bool isEngine = type.Assembly == engine;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Transform).IsAssignableFrom(type) && f.Name == "children") continue;
                    if (f.Name == "parentTransform" || f.Name == "awoken" || f.Name == "started") continue;
                    if (!isEngine && !Serialized(f)) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map));
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsGenericType) return false;
            return t.IsValueType || t.IsSerializable || t.Assembly == engine;
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Copy(item, map));
                    return newList;
                case IDictionary dict:
                    var newDict = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry e in dict) newDict[e.Key] = Copy(e.Value, map);
                    return newDict;
            }
            return value;
        }
    }
}
