// Stand-in for Unity's object copy (Object.Instantiate): the GameObject tree is copied with its components; a game
// script's serialized fields (public or [SerializeField], as JsonUtility.Serialized tells) are copied, [Serializable]
// values deeply; references into the copied tree point into the copy, others stay. Engine components copy their state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Any object other than a GameObject or a Component gets a shallow memberwise copy, so
            // its reference fields, such as lists, stay shared with the original. Unity copies the
            // serialized data instead.
            if (source == null) return (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);

            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map, c.GetType());
            copy.name = source.name + "(Clone)";
            bool active = source.activeSelfFlag;
            copy.activeSelfFlag = false;
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            copy.activeSelfFlag = active;
            if (copy.activeInHierarchy) EngineLoop.HierarchyActiveChanged(copy, true);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false, source.transform is RectTransform);
            go.activeSelfFlag = source.activeSelfFlag;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = Component.Create(c.GetType(), go);
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentRef = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

        // Fields of UnityEngine.Object, Component and the tree links of Transform are the copy's own.
        static bool Own(FieldInfo f)
        {
            Type d = f.DeclaringType;
            return d == typeof(Object) || d == typeof(Component) || f.Name == "parentRef";
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, Type type, int depth = 0)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Own(f) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (IsEngine(t) ? (f.IsInitOnly || f.IsNotSerialized) : !JsonUtility.Serialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 10) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth + 1));
                return n;
            }
            if (t.IsValueType && (IsEngine(t) || !t.IsSerializable)) return v;
            if (!t.IsSerializable || v is IDictionary) return IsEngine(t) ? v : null;
            object copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map, t, depth + 1);
            return copy;
        }
    }
}
