// Stand-in for the Unity engine's UnityEvent system, with the scene's persistent calls (plain replacement).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        class Call { public Object target; public string method; public object argument; }
        List<Call> persistent = new List<Call>();

        public void AddPersistentListener(Object target, string methodName, object argument = null) =>
            persistent.Add(new Call { target = target, method = methodName, argument = argument });
        public int GetPersistentEventCount() => persistent.Count;
        public string GetPersistentMethodName(int index) => persistent[index].method;
        public object GetPersistentArgument(int index) => persistent[index].argument;

        internal UnityEventBase Clone(Dictionary<Object, Object> map)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var c in persistent)
                e.persistent.Add(new Call { target = c.target is null || !map.TryGetValue(c.target, out var m) ? c.target : m, method = c.method, argument = c.argument });
            return e;
        }

        protected void InvokePersistent()
        {
            foreach (var c in persistent.ToArray())
            {
                if (!c.target) continue;
                MethodInfo best = null;
                foreach (var m in c.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (m.Name != c.method) continue;
                    int n = m.GetParameters().Length;
                    if (n == (c.argument != null ? 1 : 0)) { best = m; break; }
                    if (n < 2 && best == null) best = m;
                }
                if (best == null) { Debug.LogError("Method " + c.method + " not found on " + c.target); continue; }
                var ps = best.GetParameters();
                try { best.Invoke(c.target, ps.Length == 0 ? null : new[] { Convert(c.argument, ps[0].ParameterType) }); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        static object Convert(object a, Type t)
        {
            if (a == null || t.IsInstanceOfType(a)) return a;
            if (t.IsEnum) return a is string s ? Enum.Parse(t, s) : Enum.ToObject(t, a);
            return System.Convert.ChangeType(a, t, CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();
        /// <summary>
        /// Unity's UnityEvent also has RemoveListener and RemoveAllListeners, but this stub can
        /// only add listeners.
        /// </summary>
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            InvokePersistent();
            foreach (var c in calls.ToArray()) c();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        /// <summary>
        /// Unlike Unity, where the generic UnityEvent also calls its persistent listeners, this
        /// stub skips them, so only listeners added by AddListener run.
        /// </summary>
        public void Invoke(T0 arg0)
        {
            foreach (var c in calls.ToArray()) c(arg0);
        }
    }
}
