// Stand-in for Unity's player loop. The host calls EngineLoop.Tick(seconds) once a frame; it runs Start, Update,
// coroutines, Invoke timers, the OnFrame hook (tweens), the 2D physics step, LateUpdate, end-of-frame coroutines and the
// destroy queue, and keeps Time. Lifecycle messages are found by name on each behaviour's type, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Raised once a frame after Update and the coroutines, before LateUpdate.</summary>
        public static event Action OnFrame;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<Behaviour> awoken = new HashSet<Behaviour>();
        static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();

        class InvokeTimer { public MonoBehaviour owner; public string method; public float at; }

        /// <summary>Runs one frame of <paramref name="seconds"/> real seconds.</summary>
        public static void Tick(float seconds)
        {
            Time.Advance(seconds);
            SceneManagement.SceneManager.ProcessPending();
            Physics2D.Step();
            foreach (Behaviour b in LiveBehaviours())
            {
                if (!started.Contains(b) && b.isActiveAndEnabled && awoken.Contains(b))
                {
                    started.Add(b);
                    Call(b, "Start");
                }
            }
            foreach (Behaviour b in LiveBehaviours()) if (b.isActiveAndEnabled && started.Contains(b)) Call(b, "Update");
            foreach (Behaviour b in LiveBehaviours()) if (b is Animator a && a.isActiveAndEnabled) a.Update(Time.deltaTime);
            RunInvokes();
            RunCoroutines(false);
            OnFrame?.Invoke();
            foreach (Behaviour b in LiveBehaviours()) if (b.isActiveAndEnabled && started.Contains(b)) Call(b, "LateUpdate");
            RunCoroutines(true);
            RunDestroyQueue();
            Action[] after = afterFrame.ToArray();
            afterFrame.Clear();
            foreach (Action a in after) a();
        }

        static readonly List<Action> afterFrame = new List<Action>();

        /// <summary>Runs the action once, after the frame that is running now (or the next one).</summary>
        public static void AfterFrame(Action action) { afterFrame.Add(action); }

        /// <summary>Sends OnApplicationPause, OnApplicationFocus or OnApplicationQuit to every live behaviour.</summary>
        public static void SendApplicationMessage(string message, params object[] args)
        {
            foreach (Behaviour b in LiveBehaviours()) if (b.gameObject.activeInHierarchy) Call(b, message, args);
        }

        internal static IEnumerable<Behaviour> LiveBehaviours()
        {
            foreach (GameObject go in GameObject.live.ToArray())
            {
                if (go.destroyed) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && !b.destroyed) yield return b;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition);
            methods[(type, name)] = m;
            return m;
        }

        internal static bool HasMethod(Behaviour b, string name) { return FindMethod(b.GetType(), name) != null; }

        internal static void Call(Behaviour b, string name, params object[] args)
        {
            if (!(b is MonoBehaviour mb)) return;
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
                // In this stub, any message that returns IEnumerator is started as a coroutine,
                // including Awake and Update. Unity runs such messages as coroutines only for some
                // of them, such as Start, and reports an error for a coroutine Update.
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
        }

        internal static void Send(GameObject go, string name, object value)
        {
            // In this stub, every MonoBehaviour gets the message even when the object is inactive.
            // Unity sends no messages to inactive objects.
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb) Call(mb, name, value);
        }

        // --- activation ---

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b) Activate(b);
        }

        static void Activate(Behaviour b)
        {
            if (!awoken.Contains(b)) { awoken.Add(b); Call(b, "Awake"); }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            var list = new List<Behaviour>();
            Collect(go.transform, list);
            foreach (Behaviour b in list)
            {
                if (b.destroyed || b.gameObject.activeInHierarchy != active) continue;
                if (active) Activate(b);
                else
                {
                    if (b.enabled) Call(b, "OnDisable");
                    if (b is MonoBehaviour mb) StopCoroutines(mb, c => true);
                }
            }
        }

        static void Collect(Transform t, List<Behaviour> list)
        {
            foreach (Component c in t.gameObjectRef.components) if (c is Behaviour b) list.Add(b);
            foreach (Transform child in t.children) if (child.gameObjectRef.activeSelfFlag) Collect(child, list);
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (enabled) Activate(b);
            else Call(b, "OnDisable");
        }

        // --- destruction ---

        internal static void QueueDestroy(Object obj, float delay) { destroyQueue.Add((obj, Time.time + delay)); }

        static void RunDestroyQueue()
        {
            var due = destroyQueue.Where(d => d.at <= Time.time).ToList();
            destroyQueue.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due) if (!d.obj.destroyed) DestroyNow(d.obj);
        }

        // A destroyed tree is first disabled as a whole (OnDisable everywhere), then each object is destroyed.
        internal static void DestroyNow(Object obj, bool disabled = false)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (!disabled && go.activeInHierarchy)
                    foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>()) if (b.enabled && awoken.Contains(b)) Call(b, "OnDisable");
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject, true);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, false);
                go.transform.parentRef?.children.Remove(go.transform);
                go.transform.parentRef = null;
                go.destroyed = true;
                GameObject.live.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject != null && c.gameObject.activeInHierarchy);
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (active && b.enabled && awoken.Contains(b)) Call(b, "OnDisable");
                if (awoken.Contains(b)) Call(b, "OnDestroy");
                if (b is MonoBehaviour mb) StopCoroutines(mb, x => true);
                awoken.Remove(b);
                started.Remove(b);
                invokes.RemoveAll(i => i.owner == b);
            }
            c.destroyed = true;
        }

        // --- coroutines ---

        internal static void StartCoroutine(Coroutine co)
        {
            if (!co.owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + co.owner.name + "' is inactive!");
                co.done = true;
                return;
            }
            coroutines.Add(co);
            co.Step();
            if (co.done) coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) { coroutines.Remove(c); continue; }
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
                if (!c.Ready(endOfFrame)) continue;
                c.Step();
                if (c.done) coroutines.Remove(c);
            }
        }

        // --- Invoke ---

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            // A method name the behaviour lacks is dropped silently when the timer fires, because
            // Call returns on a missing method. Unity logs an error that the invoked method
            // couldn't be called.
            invokes.Add(new InvokeTimer { owner = owner, method = method, at = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method)); }

        internal static bool IsInvoking(MonoBehaviour owner, string method) { return invokes.Any(i => i.owner == owner && i.method == method); }

        static void RunInvokes()
        {
            foreach (InvokeTimer i in invokes.ToArray())
            {
                if (i.at > Time.time) continue;
                invokes.Remove(i);
                if (i.owner.isActiveAndEnabled) Call(i.owner, i.method);
            }
        }
    }
}
