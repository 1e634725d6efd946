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

    public class Tweener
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
            if (target is UnityEngine.Object o && o == null) { killed = true; return; }
            float dt = independent ? Time.unscaledDeltaTime : Time.deltaTime;
            if (delay > 0f) { delay -= dt; if (delay > 0f) return; dt = -delay; delay = 0f; }
            if (!started) { started = true; setup(); }
            elapsed += dt;
            while (true)
            {
                bool back = loopType == LoopType.Yoyo && (loop & 1) == 1;
                float u = duration > 0f ? elapsed / duration : 1f;
                if (u < 1f) { apply(Eval(back ? 1f - u : u)); return; }
                // A loop count of -1 ends after the first cycle here, because ++loop already
                // passes it, unlike DOTween, where -1 loops forever.
                if (++loop >= loops || duration <= 0f) { Finish(back ? 0f : 1f); return; }
                elapsed -= duration;
            }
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

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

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

        internal static void Each(object targetOrId, Action<Tweener> act)
        {
            foreach (var t in tweens)
                if (!t.killed && (ReferenceEquals(t.target, targetOrId) || t.id != null && t.id.Equals(targetOrId))) act(t);
        }

        /// <summary>
        /// complete is ignored: matching tweens are only marked killed, never jumped to their end
        /// values and never given OnComplete, unlike DOTween, where complete true finishes them
        /// first.
        /// </summary>
        public static void Kill(object targetOrId, bool complete = false) { Each(targetOrId, t => t.killed = true); }
    }

    public static class TweenSettingsExtensions
    {
        public static Tweener SetEase(this Tweener t, Ease ease) { t.ease = ease; return t; }
        public static Tweener SetDelay(this Tweener t, float delay) { t.delay = delay; return t; }
        public static Tweener SetLoops(this Tweener t, int loops, LoopType loopType) { t.loops = loops; t.loopType = loopType; return t; }
        public static Tweener SetUpdate(this Tweener t, bool isIndependentUpdate) { t.independent = isIndependentUpdate; return t; }
        public static Tweener SetId(this Tweener t, object id) { t.id = id; return t; }
        public static Tweener OnComplete(this Tweener t, TweenCallback action) { t.onComplete = action; return t; }
    }
}
