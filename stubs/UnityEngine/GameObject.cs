// Stand-in for Unity (UnityEngine): GameObject with name, tag, layer, active state, components and lookups; on scene objects lookups supply what is missing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, implied, prefab;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name, params Type[] components) : this(name, UnityHost.building)
        {
            UnityHost.roots.Add(transform);
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool implied)
        {
            this.name = name;
            this.implied = implied;
            transform = new RectTransform { gameObject = this };
            comps.Add(transform);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null ? !prefab : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            UnityHost.RefreshTree(this);
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => UnityHost.Add(this, type);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return implied && UnityHost.CanAdd(type) ? AddComponent(type) : null;
        }

        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in comps) if (!c.destroyed && c is T t) r.Add(t);
            return r.ToArray();
        }

        // Searches this object and the children that are active (all with includeInactive); on a scene object a missing T is added here.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var r = new List<Component>();
            Collect(typeof(T), includeInactive, r, true);
            if (r.Count == 0 && implied && UnityHost.CanAdd(typeof(T))) r.Add(AddComponent(typeof(T)));
            return r.Count > 0 ? (T)(object)r[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<Component>();
            Collect(typeof(T), includeInactive, r, false);
            var a = new T[r.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)(object)r[i];
            return a;
        }

        bool Collect(Type type, bool inactive, List<Component> r, bool first)
        {
            // Components on the starting object count even when it is inactive, while Unity
            // without includeInactive finds nothing on an object that is not active in the
            // hierarchy.
            foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) { r.Add(c); if (first) return true; }
            foreach (var ch in transform.children)
                if ((inactive || ch.gameObject.active) && ch.gameObject.Collect(type, inactive, r, first) && first) return true;
            return false;
        }

        // Calls the method on every enabled MonoBehaviour of this object (public or private).
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour m && m.enabled && !m.destroyed) any |= UnityHost.Call(m, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Active objects only; "a/b" is a path from a root. A scene with nothing of that name gets a blank root.
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (var g in UnityHost.AllObjects(true))
            {
                if (g.name != parts[0]) continue;
                if (parts.Length == 1) return g;
                if (g.transform.parent is null)
                {
                    var t = g.transform.Find(name.Trim('/').Substring(parts[0].Length + 1));
                    if (t is object && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            if (!UnityHost.InScene) return null;
            var root = UnityHost.NewObject(parts[0], null);
            return parts.Length == 1 ? root : root.transform.Find(name.Trim('/').Substring(parts[0].Length + 1)).gameObject;
        }

        /// <summary>
        /// Never throws for an undefined tag, unlike Unity, which throws; with no match this gives
        /// null outside a scene and a new blank root named after the tag inside one.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in UnityHost.AllObjects(true)) if (g.tag == tag) return g;
            if (!UnityHost.InScene) return null;
            var made = UnityHost.NewObject(tag, null);
            made.tag = tag;
            return made;
        }
    }
}
