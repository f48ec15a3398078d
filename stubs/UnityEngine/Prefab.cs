// Stand-in for Unity's prefab assets: a prefab is a JSON file describing a GameObject tree (see README "Prefab files").
// The tree is built as an asset (it never runs and is never found); Instantiate makes live copies of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Prefab
    {
        static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

        /// <summary>The prefab asset of a prefab file (built once; Instantiate makes live copies).</summary>
        public static GameObject Load(string file)
        {
            if (cache.TryGetValue(file, out GameObject go) && go != null) return go;
            JObject json = JObject.Parse(File.ReadAllText(file));
            var pending = new List<Action>();
            go = Build(json, null, pending);
            foreach (Action a in pending) a();
            AutoFill(go.transform);
            cache[file] = go;
            return go;
        }

        internal static Type FindType(string name)
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType(name, false);
                if (t != null) return t;
            }
            return null;
        }

        // A node below root by path, made (with the parent's kind of transform) where the file does not hold it.
        internal static Transform Ensure(GameObject root, string path)
        {
            Transform t = root.transform;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    next = new GameObject(part, true, t is RectTransform).transform;
                    next.parentRef = t;
                    t.children.Add(next);
                }
                t = next;
            }
            return t;
        }

        // A script's serialized reference to a GameObject or engine component that the file leaves unset gets a child
        // named after the field, holding that component (the object's own component of that type where it has one).
        static void AutoFill(Transform node)
        {
            foreach (Component c in node.gameObjectRef.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.GetType().Assembly == typeof(Object).Assembly) continue;
                for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Type ft = f.FieldType;
                        if (!JsonUtility.Serialized(f) || f.GetCustomAttribute<HideInInspector>() != null || ft.IsAbstract) continue;
                        if ((ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) || !(ft.Namespace ?? "").StartsWith("UnityEngine") || (Object)f.GetValue(c) != null || PrefabFields.given.Contains((c, f.Name))) continue;
                        Component own = typeof(Transform).IsAssignableFrom(ft) || ft == typeof(GameObject) ? null : node.gameObjectRef.GetComponent(ft);
                        if (own != null) { f.SetValue(c, own); continue; }
                        Transform child = Ensure(node.gameObjectRef, f.Name);
                        f.SetValue(c, ft == typeof(GameObject) ? child.gameObjectRef : child.GetComponent(ft) ?? child.gameObjectRef.AddAssetComponent(ft));
                    }
            }
            foreach (Transform child in node.children.ToArray()) AutoFill(child);
        }

        static GameObject Build(JObject node, GameObject root, List<Action> pending)
        {
            var go = new GameObject((string)node["name"] ?? "GameObject", true, (bool?)node["rect"] ?? false);
            go.activeSelfFlag = (bool?)node["active"] ?? true;
            go.layer = node["layer"]?.Type == JTokenType.String ? LayerMask.NameToLayer((string)node["layer"]) : (int?)node["layer"] ?? 0;
            root = root ?? go;
            if (node["position"] is JArray p) go.transform.localPosition = new Vector3((float)p[0], (float)p[1], p.Count > 2 ? (float)p[2] : 0f);
            if (node["scale"] is JArray s) go.transform.localScale = new Vector3((float)s[0], (float)s[1], s.Count > 2 ? (float)s[2] : 1f);
            foreach (JObject c in (node["components"] as JArray ?? new JArray()).Cast<JObject>())
            {
                Type type = FindType((string)c["type"]) ?? throw new InvalidDataException("prefab: unknown component " + c["type"]);
                Component comp = go.AddAssetComponent(type);
                if (comp is Behaviour b && c["enabled"] != null) b.enabled = (bool)c["enabled"];
                if (c["fields"] is JObject fields)
                {
                    pending.Add(() => PrefabFields.Apply(comp, fields, root));
                }
            }
            foreach (JObject child in (node["children"] as JArray ?? new JArray()).Cast<JObject>())
            {
                GameObject cgo = Build(child, root, pending);
                cgo.transform.parentRef = go.transform;
                go.transform.children.Add(cgo.transform);
            }
            return go;
        }
    }
}
