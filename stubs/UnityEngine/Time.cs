// Stand-in for the Unity engine's Time, Invoke scheduling and coroutines (simulated frame time).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => EngineHost.deltaTime;
        public static float unscaledDeltaTime => EngineHost.unscaledDeltaTime;
        public static float time => (float)EngineHost.time;
        public static float realtimeSinceStartup => (float)EngineHost.unscaledTime;
        public static float timeScale { get => EngineHost.timeScale; set => EngineHost.timeScale = value; }
    }

    static class Invoker
    {
        internal class Entry { public MonoBehaviour target; public string name; public double due; public float rate; public bool dead; }
        internal static readonly List<Entry> all = new List<Entry>();

        internal static void Add(MonoBehaviour b, string name, float time, float rate) =>
            all.Add(new Entry { target = b, name = name, due = EngineHost.time + time, rate = rate });

        internal static void Cancel(MonoBehaviour b, string name)
        {
            foreach (var e in all) if (e.target == b && (name == null || e.name == name)) e.dead = true;
        }

        static void Next(Entry e) => e.due = e.rate > 0 ? e.due + e.rate : EngineHost.time + 1e-9;

        internal static void Run()
        {
            foreach (var e in all.ToArray())
            {
                if (e.target.destroyed) e.dead = true;
                else if (e.due <= EngineHost.time && !e.target.gameObject.activeInHierarchy)
                {
                    // Due while inactive: it does not fire (a repeating one keeps its rhythm).
                    if (e.rate < 0) e.dead = true;
                    else while (e.due <= EngineHost.time) Next(e);
                }
                for (int n = 0; !e.dead && e.due <= EngineHost.time && e.target.gameObject.activeInHierarchy && n < 1000; n++)
                {
                    if (e.rate < 0) e.dead = true;
                    else Next(e);
                    var m = Messages.Find(e.target.GetType(), e.name, false);
                    if (m == null || m.GetParameters().Length > 0) Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.name + " couldn't be called.");
                    else Messages.Call(e.target, m, null);
                }
            }
            all.RemoveAll(e => e.dead);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        int frame;
        double until, untilReal;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            (owner.routines ?? (owner.routines = new List<Coroutine>())).Add(c);
            all.Add(c);
            c.Step();
            return c;
        }

        internal void Stop()
        {
            done = true;
            owner.routines?.Remove(this);
        }

        void Step()
        {
            bool more = false;
            try { more = routine.MoveNext(); }
            catch (System.Exception e) { Debug.Exception(e); }
            if (done) return;
            if (!more) { Stop(); return; }
            frame = EngineHost.frameCount;
            // Only WaitForSeconds and WaitForSecondsRealtime delay the next step; any other
            // yielded value, a nested Coroutine included, resumes next frame, unlike Unity, which
            // waits for that coroutine to end.
            until = routine.Current is WaitForSeconds w ? EngineHost.time + w.seconds : 0;
            untilReal = routine.Current is WaitForSecondsRealtime r ? EngineHost.unscaledTime + r.seconds : 0;
        }

        internal static void Run()
        {
            foreach (var c in all.ToArray()) if (!c.done && EngineHost.frameCount > c.frame && EngineHost.time >= c.until && EngineHost.unscaledTime >= c.untilReal) c.Step();
            all.RemoveAll(c => c.done);
        }
    }
}
