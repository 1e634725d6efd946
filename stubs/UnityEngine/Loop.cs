// Stand-in for the Unity engine's MonoBehaviour, player loop and message dispatch (plain headless replacement).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, live, startQueued;
        [NonSerialized] internal Action update, lateUpdate;
        [NonSerialized] internal List<Coroutine> routines;

        internal override void EnabledChanged() { if (go.activeInHierarchy) EngineHost.Sync(this); }

        public void Invoke(string methodName, float time) => Invoker.Add(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invoker.Add(this, methodName, time, repeatRate);
        public void CancelInvoke() => Invoker.Cancel(this, null);
        public void CancelInvoke(string methodName) => Invoker.Cancel(this, methodName);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }
        /// <summary>
        /// Only an enumerator is accepted here; Unity also stops by a Coroutine handle or a method
        /// name.
        /// </summary>
        public void StopCoroutine(IEnumerator routine)
        {
            if (routines != null) routines.Find(c => c.routine == routine)?.Stop();
        }
        public void StopAllCoroutines()
        {
            if (routines != null) foreach (var c in routines.ToArray()) c.Stop();
        }
    }

    static class Messages
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            if (cache.TryGetValue((type, name, withArg), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo other = null;
                foreach (var m in t.GetMethods(Flags))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == (withArg ? 1 : 0)) { found = m; break; }
                    if (n < 2) other = m;
                }
                found = found ?? other;
            }
            return cache[(type, name, withArg)] = found;
        }

        internal static object Call(object target, MethodInfo m, object arg)
        {
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.Exception(e.InnerException); }
            catch (Exception e) { Debug.Exception(e); }
            return null;
        }

        internal static object Send(MonoBehaviour b, string name)
        {
            var m = Find(b.GetType(), name, false);
            return m == null ? null : Call(b, m, null);
        }

        internal static Action Delegate(MonoBehaviour b, string name)
        {
            var m = Find(b.GetType(), name, false);
            if (m == null) return null;
            if (m.ReturnType == typeof(void) && m.GetParameters().Length == 0) return (Action)m.CreateDelegate(typeof(Action), b);
            return () => Call(b, m, null);
        }

        internal static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.Exception(e); }
        }
    }

    public static partial class EngineHost
    {
        public static float FrameLength = 1f / 60f;
        public static bool LogEnabled = true;
        public static event Action TweenUpdate;
        public static event Action OnReset;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
        internal static readonly List<GameObject> destroys = new List<GameObject>();
        internal static double time, unscaledTime;
        internal static float deltaTime, unscaledDeltaTime, timeScale = 1;
        internal static int frameCount;

        public static void Seed(int seed) => Random.rng = new System.Random(seed);

        internal static void Sync(MonoBehaviour b)
        {
            if (b.destroyed) return;
            bool active = b.go.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                b.update = Messages.Delegate(b, "Update");
                b.lateUpdate = Messages.Delegate(b, "LateUpdate");
                Messages.Send(b, "Awake");
                active = !b.destroyed && b.go.activeInHierarchy;
            }
            bool on = active && b.enabled;
            if (on && !b.live)
            {
                b.live = true;
                if (!b.started && !b.startQueued) { b.startQueued = true; starts.Add(b); }
                Messages.Send(b, "OnEnable");
            }
            else if (!on && b.live)
            {
                b.live = false;
                Messages.Send(b, "OnDisable");
            }
            if (!active && !b.destroyed) b.StopAllCoroutines();
        }

        internal static void Refresh(GameObject g)
        {
            foreach (var c in g.components.ToArray()) if (c is MonoBehaviour b) Sync(b);
            foreach (var ch in g.transform.children.ToArray()) Refresh(ch.go);
        }

        public static void Frame()
        {
            frameCount++;
            // The step is always FrameLength scaled by timeScale, whatever real time passes, while
            // Unity's deltaTime follows the measured frame time.
            unscaledDeltaTime = FrameLength;
            deltaTime = FrameLength * timeScale;
            time += deltaTime;
            unscaledTime += FrameLength;
            Input.BeginFrame();
            for (int guard = 0; starts.Count > 0 && guard < 100; guard++)
            {
                var list = starts.ToArray();
                starts.Clear();
                foreach (var b in list)
                {
                    b.startQueued = false;
                    if (b.destroyed || b.started || !b.live) continue;
                    b.started = true;
                    if (Messages.Send(b, "Start") is IEnumerator e) b.StartCoroutine(e);
                }
            }
            // Physics steps once per frame by deltaTime and no FixedUpdate message is ever sent,
            // unlike Unity, which steps physics in fixed steps and calls FixedUpdate before each.
            Physics2D.Step(deltaTime);
            Input.MouseEvents();
            foreach (var b in behaviours.ToArray()) if (b.update != null && b.live && b.started && !b.destroyed) Messages.Safe(b.update);
            Invoker.Run();
            Coroutine.Run();
            if (TweenUpdate != null) Messages.Safe(TweenUpdate);
            foreach (var b in behaviours.ToArray()) if (b.lateUpdate != null && b.live && b.started && !b.destroyed) Messages.Safe(b.lateUpdate);
            RunDestroys();
        }

        public static void Run(float seconds)
        {
            double end = unscaledTime + seconds - FrameLength * 0.001;
            while (unscaledTime < end) Frame();
        }

        static void RunDestroys()
        {
            if (destroys.Count == 0) return;
            var due = destroys.ToArray();
            destroys.Clear();
            foreach (var o in due) DestroyNow(o);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            var tree = g.Tree();
            foreach (var x in tree) foreach (var c in x.components.ToArray()) if (c is MonoBehaviour b && b.live) { b.live = false; Messages.Send(b, "OnDisable"); }
            foreach (var x in tree) foreach (var c in x.components.ToArray()) if (c is MonoBehaviour b && b.awoken) Messages.Send(b, "OnDestroy");
            g.transform.parentT?.children.Remove(g.transform);
            g.transform.parentT = null;
            foreach (var x in tree) Kill(x);
        }

        static void Kill(GameObject g)
        {
            foreach (var c in g.components)
            {
                if (c is MonoBehaviour b) b.StopAllCoroutines();
                c.OnDetach();
                c.destroyed = true;
            }
            g.destroyed = true;
            objects.Remove(g);
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) Kill(g);
            behaviours.Clear();
            starts.Clear();
            destroys.Clear();
            Invoker.all.Clear();
            Coroutine.all.Clear();
            Physics2D.Clear();
            Input.Clear();
            time = unscaledTime = 0;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1;
            PlayerPrefs.Forget();
            OnReset?.Invoke();
        }
    }
}
