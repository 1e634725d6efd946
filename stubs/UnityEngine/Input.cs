// Stand-in for the Unity engine's Input, Touch, Screen and Camera (state fed by the host).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId;
    }

    public static class Input
    {
        static bool held, downPending, upPending, down, up, frameHeld;
        static Vector3 pos, framePos;

        public static Vector3 mousePosition => framePos;
        /// <summary>
        /// Only the left button, 0, is tracked; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && frameHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        /// <summary>
        /// A held mouse counts as one touch here, while Unity on desktop reports no touches for the
        /// mouse.
        /// </summary>
        public static int touchCount => frameHeld || up ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
            return new Touch();
        }

        internal static void Set(float x, float y)
        {
            if (!held) { held = true; downPending = true; }
            pos = new Vector3(x, y, 0);
        }
        internal static void Unset()
        {
            if (held) { held = false; upPending = true; }
        }

        internal static void BeginFrame()
        {
            down = up = false;
            if (downPending) { downPending = false; down = true; }
            else if (upPending) { upPending = false; up = true; }
            frameHeld = down || (held && !upPending);
            framePos = pos;
        }

        internal static void MouseEvents()
        {
            var cam = Camera.main;
            if (!down || cam == null) return;
            var hit = Physics2D.GetRayIntersection(cam.ScreenPointToRay(framePos), Mathf.Infinity, ~(1 << 2));
            if (hit.collider != null) hit.collider.gameObject.Send("OnMouseDown", null, false);
        }

        internal static void Clear()
        {
            held = downPending = upPending = down = up = frameHeld = false;
            pos = framePos = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 720 by 1280, where Unity reports the real screen.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;
        internal override void OnAttach() => all.Add(this);
        internal override void OnDetach() => all.Remove(this);

        public static Camera main => all.Find(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        /// <summary>
        /// Only orthographic and ignores rotation, unlike Unity's full camera projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * w, c.y + (p.y / Screen.height * 2 - 1) * h, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(((p.x - c.x) / w + 1) / 2 * Screen.width, ((p.y - c.y) / h + 1) / 2 * Screen.height, p.z - c.z);
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0.3f)), Vector3.forward);
    }

    public static partial class EngineHost
    {
        public static void Touch(float x, float y) => Input.Set(x, y);
        public static void Release() => Input.Unset();
    }
}
