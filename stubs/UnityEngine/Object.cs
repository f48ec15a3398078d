// Stand-in for UnityEngine.Object: identity, names, Unity's "destroyed equals null", Instantiate as a deep copy,
// Destroy at the end of the frame, DontDestroyOnLoad and the Find helpers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }


        /// <summary>
        /// The type part is the short class name here, where Unity's ToString puts the
        /// namespace-qualified type name in the parentheses.
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }

        public override int GetHashCode() { return instanceId; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, null, null); }

        /// <summary>
        /// worldPositionStays is ignored here, so this acts exactly like the two-argument overload,
        /// unlike Unity, which uses it to choose between keeping the world placement and keeping
        /// the local one.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, null, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, position, rotation); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, position, rotation); }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }

        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, position, rotation); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FindAll(type)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindAll(typeof(T)).Cast<T>().ToArray(); }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in GameObject.live.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }
}
