// Stand-in for DOTween's shortcut extensions on Transform and Component (plain headless replacement).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Move(Transform t, float d, bool local, Vector3 end, bool x, bool y, bool z)
        {
            Vector3 s = Vector3.zero;
            return DOTween.Add(t, d, () => s = local ? t.localPosition : t.position, p =>
            {
                Vector3 c = local ? t.localPosition : t.position, v = s + (end - s) * p;
                v = new Vector3(x ? v.x : c.x, y ? v.y : c.y, z ? v.z : c.z);
                if (local) t.localPosition = v; else t.position = v;
            });
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) { return Move(t, duration, false, endValue, true, true, true); }
        public static Tweener DOMoveX(this Transform t, float endValue, float duration) { return Move(t, duration, false, new Vector3(endValue, 0f, 0f), true, false, false); }
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) { return Move(t, duration, false, new Vector3(0f, endValue, 0f), false, true, false); }
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) { return Move(t, duration, true, endValue, true, true, true); }
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) { return Move(t, duration, true, new Vector3(endValue, 0f, 0f), true, false, false); }

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            Quaternion s = Quaternion.identity;
            return DOTween.Add(t, duration, () => s = t.rotation, p => t.rotation = Quaternion.Slerp(s, endValue, p));
        }

        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
        {
            Vector3[] pts = null;
            float[] len = null;
            return DOTween.Add(t, duration, () =>
            {
                pts = new Vector3[path.Length + 1];
                pts[0] = t.position;
                path.CopyTo(pts, 1);
                len = new float[pts.Length];
                for (int i = 1; i < pts.Length; i++) len[i] = len[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
            }, p =>
            {
                int n = pts.Length - 1, i = 0;
                float dist = p * len[n];
                while (i < n - 1 && len[i + 1] < dist) i++;
                float seg = len[i + 1] - len[i], u = seg > 0f ? (dist - len[i]) / seg : 1f;
                Vector3 p1 = pts[i], p2 = pts[i + 1];
                if (pathType == PathType.Linear) { t.position = p1 + (p2 - p1) * u; return; }
                Vector3 p0 = pts[Math.Max(i - 1, 0)], p3 = pts[Math.Min(i + 2, n)];
                t.position = (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u) + (p1 * 3f - p0 - p2 * 3f + p3) * (u * u * u)) * 0.5f;
            });
        }

        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 s = Vector3.zero;
            return DOTween.Add(t, duration, () => s = t.position, p =>
            {
                float u = p * numJumps;
                u -= MathF.Floor(u);
                t.position = s + (endValue - s) * p + new Vector3(0f, jumpPower * 4f * u * (1f - u), 0f);
            });
        }

        /// <summary>
        /// snapping is ignored, so positions are never rounded to whole numbers, unlike DOTween,
        /// which snaps them when it is true.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut = true)
        {
            Vector3 s = Vector3.zero;
            Vector3[] pts = null;
            return DOTween.Add(t, duration, () =>
            {
                s = t.localPosition;
                int n = Math.Max(2, (int)(vibrato * duration));
                pts = new Vector3[n + 1];
                float ang = UnityEngine.Random.Range(0f, 360f);
                for (int i = 1; i < n; i++)
                {
                    float r = (fadeOut ? strength * (n - i) / n : strength), a = ang * MathF.PI / 180f;
                    pts[i] = new Vector3(MathF.Cos(a) * r, MathF.Sin(a) * r, 0f);
                    ang = ang - 180f + UnityEngine.Random.Range(-randomness, randomness);
                }
            }, p =>
            {
                int n = pts.Length - 1;
                float f = p * n;
                int i = Math.Min((int)f, n - 1);
                t.localPosition = s + pts[i] + (pts[i + 1] - pts[i]) * (f - i);
            });
        }

        /// <summary>
        /// Only marks the component's tweens killed; there is no complete argument here, unlike
        /// DOTween's DOKill, which can jump them to their end first.
        /// </summary>
        public static void DOKill(this Component target) { DOTween.Kill(target); }
        public static void DOPause(this Component target) { DOTween.Each(target, t => t.paused = true); }
        public static void DOPlay(this Component target) { DOTween.Each(target, t => t.paused = false); }
    }
}
