// Stand-in for the DOTween tweening library's core: tweens, settings and the tween manager (plain headless replacement).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, OutQuad, InOutQuad, OutBack, OutCubic, OutQuint, OutSine }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore }

    public abstract class Tween
    {
        internal object target, id;
        internal float duration, delay, elapsed;
        internal int loops = 1, loop;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool independent, paused, killed, started;
        internal TweenCallback onComplete;
        internal Action setup;
        internal Action<float> apply;

        internal void Step()
        {
            if (killed || paused) return;
            if (target is UnityEngine.Object o && (o == null || o is Component c && c.gameObject == null)) { killed = true; return; }
            float dt = independent ? Time.unscaledDeltaTime : Time.deltaTime;
            if (delay > 0f) { delay -= dt; if (delay > 0f) return; dt = -delay; delay = 0f; }
            if (!started) { started = true; setup(); }
            elapsed += dt;
            while (true)
            {
                bool back = loopType == LoopType.Yoyo && (loop & 1) == 1;
                float u = duration > 0f ? elapsed / duration : 1f;
                if (u < 1f) { apply(Eval(back ? 1f - u : u)); return; }
                if (++loop >= loops && loops >= 0 || duration <= 0f) { Finish(back ? 0f : 1f); return; }
                elapsed -= duration;
            }
        }

        internal void Kill(bool complete)
        {
            if (complete && !killed)
            {
                if (!started) { started = true; setup(); }
                Finish(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0f : 1f);
            }
            killed = true;
        }

        void Finish(float x)
        {
            apply(x);
            killed = true;
            if (onComplete != null) onComplete();
        }

        float Eval(float x)
        {
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InOutQuad: return x < 0.5f ? 2f * x * x : 1f - 2f * (1f - x) * (1f - x);
                case Ease.OutBack: { const float s = 1.70158f; float y = x - 1f; return y * y * ((s + 1f) * y + s) + 1f; }
                case Ease.OutCubic: return 1f - MathF.Pow(1f - x, 3f);
                case Ease.OutQuint: return 1f - MathF.Pow(1f - x, 5f);
                case Ease.OutSine: return MathF.Sin(x * MathF.PI / 2f);
                default: return 1f - (1f - x) * (1f - x);
            }
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            EngineHost.TweenUpdate += Update;
            EngineHost.OnReset += tweens.Clear;
        }

        internal static Tweener Add(object target, float duration, Action setup, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, setup = setup, apply = apply };
            tweens.Add(t);
            return t;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float s = 0f;
            return Add(null, duration, () => s = getter(), p => setter(s + (endValue - s) * p));
        }

        static void Update()
        {
            foreach (var t in tweens.ToArray())
                try { t.Step(); } catch (Exception e) { t.killed = true; Debug.LogError(e); }
            tweens.RemoveAll(t => t.killed);
        }

        static int Each(object targetOrId, Action<Tween> act)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (!t.killed && (ReferenceEquals(t.target, targetOrId) || t.id != null && t.id.Equals(targetOrId))) { act(t); n++; }
            return n;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            return Each(targetOrId, t => t.Kill(complete));
        }

        internal static int SetPaused(object target, bool paused)
        {
            return Each(target, t => t.paused = paused);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
