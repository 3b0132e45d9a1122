// Stand-in for Unity's Instantiate (UnityEngine): copies a GameObject with its children and components, pointing references inside the copy at the copied parts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies each field by the runtime type of its value, so a [Serializable] game object held in
    /// a base-class or interface field keeps its subclass in the copy, unlike Unity's serializer,
    /// which goes by the declared type when there is no [SerializeReference]: it cuts such a value
    /// down to the base class, or does not copy an interface field at all.
    /// </summary>
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var o = (Object)New(original.GetType());
                Copy(original, o, original.GetType(), typeof(Object), map, 0);
                o.name = original.name + "(Clone)";
                return o;
            }
            var root = Make(src, map);
            var pairs = new List<KeyValuePair<object, object>>(map);
            foreach (var p in pairs)
                if (p.Key is Component c && !(c is Transform)) Copy(c, p.Value, c.GetType(), null, map, 0);
            root.name = src.name + "(Clone)";
            root.implied = src.implied || parent is object && parent.gameObject.implied;
            Transform st = src.transform, rt = root.transform;
            if (parent is null) UnityHost.roots.Add(rt);
            else { rt.m_Parent = parent; parent.children.Add(rt); }
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot; }
            else if (worldStays)
            {
                rt.position = st.position;
                rt.rotation = st.rotation;
                Vector3 s = st.lossyScale, ps = parent is object ? parent.lossyScale : Vector3.one;
                rt.localScale = new Vector3(ps.x == 0 ? 0 : s.x / ps.x, ps.y == 0 ? 0 : s.y / ps.y, ps.z == 0 ? 0 : s.z / ps.z);
            }
            UnityHost.RefreshTree(root);
            return (Object)map[original];
        }

        static GameObject Make(GameObject s, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name, s.implied) { tag = s.tag, layer = s.layer, active = s.active };
            RectTransform a = (RectTransform)s.transform, b = (RectTransform)g.transform;
            b.lp = a.lp; b.lr = a.lr; b.ls = a.ls;
            b.sizeDelta = a.sizeDelta; b.pivot = a.pivot; b.anchorMin = a.anchorMin; b.anchorMax = a.anchorMax;
            map[s] = g; map[a] = b;
            foreach (var c in s.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)New(c.GetType());
                if (c is Behaviour x) ((Behaviour)n).on = x.on;
                UnityHost.Attach(g, n);
                map[c] = n;
            }
            foreach (var t in s.transform.children)
            {
                if (t.gameObject.destroyed) continue;
                var k = Make(t.gameObject, map);
                k.transform.m_Parent = b;
                b.children.Add(k.transform);
            }
            return g;
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static bool OurType(Type t) => t.Assembly == typeof(Object).Assembly && t.Namespace != null;

        // The game's classes copy their serialized fields (public or [SerializeField]); the stand-in classes copy every field
        // except readonly ones and delegates, so runtime listeners are not copied.
        static void Copy(object from, object to, Type type, Type stop, Dictionary<object, object> map, int depth)
        {
            for (var t = type; t != null && t != typeof(object) && t != stop && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool game = t.Namespace == null;
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (game && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    if (Value(f.GetValue(from), map, depth, out var v)) f.SetValue(to, v);
                }
            }
        }

        static bool Value(object v, Dictionary<object, object> map, int depth, out object r)
        {
            r = v;
            // A null field stays null in the copy, unlike Unity, which gives a null field of a
            // [Serializable] game class a new default instance. A struct is copied whole, private
            // fields included, where Unity keeps only the struct's serialized fields.
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) r = m; return true; }
            if (v is Delegate || depth > 8) return false;
            var t = v.GetType();
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) if (Value(a.GetValue(i), map, depth + 1, out var e)) n.SetValue(e, i);
                r = n;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) if (Value(x, map, depth + 1, out var e)) n.Add(e);
                r = n;
                return true;
            }
            if (t.Namespace == null && t.IsDefined(typeof(SerializableAttribute), false) || OurType(t))
            {
                r = New(t);
                Copy(v, r, t, null, map, depth + 1);
                return true;
            }
            return false;
        }
    }
}
