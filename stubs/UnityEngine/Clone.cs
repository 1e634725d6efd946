// Stand-in for the Unity engine's serialization rules and Instantiate copying (plain reflection replacement).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Ser
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly && (t.Namespace ?? "").StartsWith("UnityEngine");
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        internal static Type Element(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;

        internal static bool Plain(Type t) => !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
            && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");

        internal static bool Serializable(Type t, bool inner = false)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            var e = Element(t);
            if (e != null) return !inner && (!t.IsArray || t.GetArrayRank() == 1) && Serializable(e, true);
            return Plain(t);
        }

        internal static object Create(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // What Unity's serializer puts where a field is null (a class that can hold itself stays null).
        static readonly Dictionary<Type, bool> fillable = new Dictionary<Type, bool>();
        internal static object Default(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (Element(t) != null) return Activator.CreateInstance(t);
            if (t.IsValueType || !Plain(t)) return null;
            if (!fillable.TryGetValue(t, out var ok)) fillable[t] = ok = !Recursive(t, new HashSet<Type>());
            return ok ? Create(t) : null;
        }
        static bool Recursive(Type t, HashSet<Type> path)
        {
            if (!path.Add(t)) return true;
            foreach (var f in Fields(t))
            {
                var ft = Element(f.FieldType) ?? f.FieldType;
                if (!ft.IsValueType && Plain(ft) && Recursive(ft, path)) return true;
            }
            path.Remove(t);
            return false;
        }

        // Unity's rules: public or [SerializeField], not static, readonly or [NonSerialized]; engine types keep all their state.
        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            var names = new HashSet<string>();
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngine(t);
                foreach (var f in t.GetFields(Flags))
                {
                    if (f.IsNotSerialized || (!engine && (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)))) continue;
                    if (names.Add(f.Name)) list.Add(f);
                }
            }
            return cache[type] = list.ToArray();
        }
    }

    static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent, Vector3? pos, Quaternion? rot) where T : Object
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var a = original.CloneAsset();
                a.name = original.name + "(Clone)";
                return (T)a;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Object, Object>>();
            var root = Copy(src, map, pairs);
            root.SetActiveRaw(false);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
            root.name = src.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            if (pos.HasValue) root.transform.position = pos.Value;
            if (rot.HasValue) root.transform.rotation = rot.Value;
            root.SetActiveRaw(src.activeSelf);
            if (root.activeInHierarchy) EngineHost.Refresh(root);
            return (T)map[original];
        }

        static GameObject Copy(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Object, Object>> pairs)
        {
            var g = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            g.SetActiveRaw(src.activeSelf);
            g.tag = src.tag;
            g.layer = src.layer;
            map[src] = g;
            foreach (var c in src.components)
            {
                var n = c is Transform ? g.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) g.Attach(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Object, Object>(c, n));
            }
            foreach (var ch in src.transform.children)
            {
                var cg = Copy(ch.go, map, pairs);
                cg.transform.parentT = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Ser.Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src) ?? Ser.Default(f.FieldType), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            // Past depth 10 the copy gets the very same array, list or plain object as the
            // original; Unity never shares such a value between an original and its clone.
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 10) return v;
            if (v is UnityEventBase e) return e.Clone(map);
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (Ser.Element(t) != null)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) n.Add(CopyValue(x, map, depth + 1));
                return n;
            }
            if (!Ser.Plain(t) || (t.IsValueType && Ser.IsEngine(t))) return v;
            var copy = t.IsValueType ? RuntimeHelpers.GetObjectValue(v) : Ser.Create(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
