// Stand-in for the Unity engine's Object, GameObject, Component and Behaviour (plain headless replacement).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] internal int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string m_Name = "";
        public virtual string name { get => m_Name; set => m_Name = value; }

        internal static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Instantiate(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Cloner.Instantiate(original, null, position, rotation);

        internal Object CloneAsset()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++nextId;
            return o;
        }

        /// <summary>
        /// A destroyed object ignores these calls here, unlike Unity, which throws
        /// MissingReferenceException when a destroyed object is used.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            if (Alive(obj)) EngineHost.destroys.Add(obj);
        }
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_Transform;
        bool m_Active = true;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
        /// defined.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            EngineHost.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (var t = m_Transform; t != null; t = t.parentT) if (!t.go.m_Active) return false;
                return true;
            }
        }
        internal void SetActiveRaw(bool v) => m_Active = v;

        /// <summary>
        /// SetActive on a destroyed object just returns here.
        /// </summary>
        public void SetActive(bool value)
        {
            if (m_Active == value || destroyed) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy) EngineHost.Refresh(this);
        }

        public bool CompareTag(string t) => tag == t;

        internal void Attach(Component c)
        {
            c.go = this;
            if (c is Transform t) m_Transform = t;
            components.Add(c);
            c.OnAttach();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) EnsureRect();
                return m_Transform;
            }
            if (type.Namespace == "UnityEngine.UI") EnsureRect();
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour b && activeInHierarchy) EngineHost.Sync(b);
            return c;
        }

        void EnsureRect()
        {
            var old = m_Transform;
            if (old is RectTransform) return;
            var r = new RectTransform { m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale, parentT = old.parentT, go = this };
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = r;
            r.children.AddRange(old.children);
            foreach (var ch in r.children) ch.parentT = r;
            components[components.IndexOf(old)] = r;
            m_Transform = r;
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T r) return r;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in components) if (c is T r) l.Add(r);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, includeInactive, l, true);
            return l.Count > 0 ? l[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, includeInactive, l, false);
            return l.ToArray();
        }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            Collect(this, includeInactive, result, false);
        }
        static bool Collect<T>(GameObject g, bool inactive, List<T> l, bool first)
        {
            if (!inactive && !g.activeInHierarchy) return false;
            foreach (var c in g.components) if (c is T r) { l.Add(r); if (first) return true; }
            foreach (var ch in g.m_Transform.children) if (Collect(ch.go, inactive, l, first)) return true;
            return false;
        }

        public void SendMessage(string methodName, object value = null) => Send(methodName, value, true);
        internal bool Send(string methodName, object value, bool require)
        {
            bool found = false;
            if (activeInHierarchy)
                foreach (var c in components.ToArray())
                {
                    var m = c is MonoBehaviour ? Messages.Find(c.GetType(), methodName, value != null) : null;
                    if (m == null || c.destroyed) continue;
                    found = true;
                    Messages.Call(c, m, value);
                }
            if (!found && require) Debug.LogError("SendMessage " + methodName + " has no receiver!");
            return found;
        }
        public void BroadcastMessage(string methodName, object value = null)
        {
            var all = new List<GameObject>();
            Collect(this, false, all);
            bool found = false;
            foreach (var g in all) found |= g.Send(methodName, value, false);
            if (!found) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        static void Collect(GameObject g, bool inactive, List<GameObject> l)
        {
            if (!inactive && !g.activeInHierarchy) return;
            l.Add(g);
            foreach (var ch in g.m_Transform.children) Collect(ch.go, inactive, l);
        }
        internal List<GameObject> Tree() { var l = new List<GameObject>(); Collect(this, true, l); return l; }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.objects.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.m_Transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go.name; set => go.name = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => go.GetComponentsInChildren(includeInactive, result);
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
        public void BroadcastMessage(string methodName, object value = null) => go.BroadcastMessage(methodName, value);
        internal virtual void OnAttach() { }
        internal virtual void OnDetach() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; EnabledChanged(); }
        }
        internal virtual void EnabledChanged() { }
        public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;
    }
}
