// Stand-in for UnityEngine.GameObject: a named node holding components and a Transform, with active state and the
// Awake/OnEnable/OnDisable calls that activation causes (see EngineLoop).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool dontDestroyOnLoad;
        internal bool isAsset;     // a prefab loaded from a file: never runs, never found by Find
        internal int sceneHandle;
        Transform tr;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset, bool rect = false)
        {
            this.name = name;
            isAsset = asset;
            sceneHandle = SceneManagement.SceneManager.activeHandle;
            tr = rect ? new RectTransform() : new Transform();
            tr.gameObjectRef = this;
            components.Add(tr);
            if (!asset) live.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tr; } }
        internal void ReplaceTransform(Transform t) { components[components.IndexOf(tr)] = t; tr = t; t.gameObjectRef = this; }

        /// <summary>
        /// Any int is stored in this stub. Unity accepts only layers 0 to 31 and reports an error
        /// for others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string can be set as the tag in this stub. Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset) return false;
                for (Transform t = tr; t != null; t = t.parentRef)
                    if (!t.gameObjectRef.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed) return;
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            bool after = activeInHierarchy;
            if (before != after) EngineLoop.HierarchyActiveChanged(this, after);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform)) ReplaceTransform(Component.Create<RectTransform>(this));
                return tr;
            }
            c = Component.Create(type, this);
            components.Add(c);
            if (activeInHierarchy) EngineLoop.ComponentAdded(c);
            return c;
        }

        // A component on a prefab asset: no lifecycle messages.
        internal Component AddAssetComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return AddComponent(type);
            Component c = Component.Create(type, this);
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        // The object itself is searched even when inactive, then each child that is active itself (or all with
        // includeInactive), depth first.
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (Component c in components) if (!c.destroyed && c is T own) return own;
            var list = new List<T>();
            foreach (Transform child in tr.children.ToArray())
            {
                Collect(child, includeInactive, list);
                if (list.Count > 0) return list[0];
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(tr, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObjectRef.activeSelfFlag) return;
            foreach (Component c in t.gameObjectRef.components) if (!c.destroyed && c is T tc) list.Add(tc);
            foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, list);
        }

        /// <summary>
        /// In this stub, objects on the path are searched whether active or not. Unity's
        /// GetComponentInParent without includeInactive returns only components found on active
        /// objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentRef)
            {
                foreach (Component c in t.gameObjectRef.components) if (!c.destroyed && c is T tc) return tc;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null) { EngineLoop.Send(this, methodName, value); }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in live.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    string path = name.TrimStart('/');
                    if (go.transform.parentRef == null)
                    {
                        string first = path.Split('/')[0];
                        if (go.name != first) continue;
                        Transform found = path.Length == first.Length ? go.transform : go.transform.Find(path.Substring(first.Length + 1));
                        if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                    }
                }
                else if (go.name == name) return go;
            }
            return null;
        }
    }
}
