// Stand-in for the Unity engine's UI (UnityEngine.UI, EventSystems) and the host's tap / screen-text access.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }
        void OnEnable() => current = this;
        /// <summary>
        /// Always false, unlike Unity, which reports true while the pointer is over a UI element.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        static Material s_Default;
        public Color color = Color.white;
        [SerializeField] Material m_Material;
        public RectTransform rectTransform => transform as RectTransform;
        public Material material
        {
            get => m_Material ?? (s_Default ?? (s_Default = new Material { name = "Default UI Material" }));
            set => m_Material = value;
        }
        public Material materialForRendering => material;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        float m_FillAmount = 1;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class Selectable : EventSystems.UIBehaviour
    {
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn = true;
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }
}

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static GameObject FindPath(string path)
        {
            var parts = path.Split('/');
            foreach (var g in objects)
            {
                if (g.transform.parentT != null || g.name != parts[0]) continue;
                var t = Descend(g.transform, parts, 1);
                if (t != null) return t.go;
            }
            return null;
        }

        static Transform Descend(Transform t, string[] parts, int i)
        {
            if (i == parts.Length) return t;
            foreach (var c in t.children)
                if (c.go.name == parts[i]) { var r = Descend(c, parts, i + 1); if (r != null) return r; }
            return null;
        }

        public static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (var t = go.transform; t != null; t = t.parentT) names.Insert(0, t.go.name);
            return string.Join("/", names);
        }

        public static string Tap(string path, string method, string arg = null)
        {
            var go = FindPath(path);
            if (go == null) return "not found: " + path;
            if (!go.activeInHierarchy) return "not active: " + path;
            var button = go.GetComponent<Button>();
            Selectable s = button;
            if (s == null) s = go.GetComponent<Toggle>();
            if (s == null) return "no Button or Toggle: " + path;
            if (!s.enabled) return "not interactable: " + path;
            try
            {
                if (button == null) { var toggle = (Toggle)s; toggle.isOn = !toggle.isOn; return null; }
                var ev = button.onClick;
                int n = ev.GetPersistentEventCount();
                bool match = n == 0;
                var names = new List<string>();
                for (int i = 0; i < n && !match; i++)
                {
                    var a = ev.GetPersistentArgument(i);
                    names.Add(ev.GetPersistentMethodName(i) + (a != null ? "(" + a + ")" : ""));
                    match = ev.GetPersistentMethodName(i) == method && (arg == null || (a != null && Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture) == arg));
                }
                if (!match) return "no call " + method + (arg != null ? "(" + arg + ")" : "") + " on " + path + " (has " + string.Join(", ", names) + ")";
                ev.Invoke();
                return null;
            }
            catch (Exception e)
            {
                Debug.Exception(e);
                return "exception in " + path + ": " + e.GetType().Name + ": " + e.Message;
            }
        }

        public static string ScreenText()
        {
            var sb = new StringBuilder();
            foreach (var g in objects.ToArray()) if (g.transform.parentT == null) Texts(g, sb);
            return sb.ToString();
        }

        static void Texts(GameObject g, StringBuilder sb)
        {
            if (!g.activeInHierarchy) return;
            var t = g.GetComponent<Text>();
            var m = g.GetComponent<TextMesh>();
            var tg = g.GetComponent<Toggle>();
            string s = t != null && t.enabled ? t.text : m != null ? m.text : tg != null ? (tg.isOn ? "on" : "off") : null;
            if (!string.IsNullOrEmpty(s)) sb.Append(PathOf(g)).Append(": ").Append(s.Replace("\n", "\\n")).Append('\n');
            foreach (var c in g.transform.children) Texts(c.go, sb);
        }
    }
}
