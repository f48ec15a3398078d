// Stand-in for UnityEngine.MonoBehaviour: coroutines, Invoke and print. The lifecycle messages (Awake, Start, Update...)
// are found by name and called by EngineLoop.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            var co = new Coroutine(this, routine);
            EngineLoop.StartCoroutine(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineLoop.FindMethod(GetType(), methodName);
            // A missing method throws MissingMethodException here, where Unity logs an error and
            // returns null.
            if (m == null) throw new MissingMethodException(GetType().Name, methodName);
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            Coroutine co = StartCoroutine(routine);
            if (co != null) co.methodName = methodName;
            return co;
        }

        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => c.Root == routine); }

        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, c => c == routine); }

        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.methodName == methodName); }

        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { EngineLoop.Invoke(this, methodName, time); }

        public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }

        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
