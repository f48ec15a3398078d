// Stand-in for UnityEngine.Events: UnityAction and UnityEvent with runtime listeners and the persistent calls a prefab
// file names (a target GameObject and a method name), which survive Instantiate as Unity's serialized calls do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<Object> persistentTargets = new List<Object>();
        public Object GetPersistentTarget(int index) { return index < persistentTargets.Count ? persistentTargets[index] : null; }
        public List<string> persistentMethods = new List<string>();
        public List<Object> persistentArguments = new List<Object>();     // an object the call passes, or null

        // A persistent call runs the named public method of the target object or of its first component that has it,
        // with the event's argument, the call's own "(argument)" or the object it names ("(@PATH)").
        protected void InvokePersistent(object arg)
        {
            for (int i = 0; i < persistentMethods.Count; i++)
            {
                string name = persistentMethods[i];
                GameObject go = persistentTargets[i] as GameObject;
                if (string.IsNullOrEmpty(name) || go == null) continue;
                int open = name.IndexOf('(');
                if (open > 0) { arg = name.Substring(open + 1).TrimEnd(')'); name = name.Substring(0, open); }
                foreach (object target in new object[] { go }.Concat(go.components))
                {
                    MethodInfo m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                    if (m == null) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    Object o = i < persistentArguments.Count ? persistentArguments[i] : null;
                    object a = ps.Length == 0 ? null : o != null ? (ps[0].ParameterType.IsInstanceOfType(o) ? o : ((GameObject)o).GetComponent(ps[0].ParameterType))
                             : ps[0].ParameterType.IsEnum ? Enum.Parse(ps[0].ParameterType, arg.ToString()) : Convert.ChangeType(arg, ps[0].ParameterType);
                    m.Invoke(target, ps.Length == 0 ? null : new[] { a });
                    break;
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { InvokePersistent(null); foreach (UnityAction a in calls.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> a in calls.ToArray()) a(arg0); }
    }
}
