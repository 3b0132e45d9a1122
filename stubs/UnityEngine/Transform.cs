// Stand-in for Unity (UnityEngine): Transform hierarchy (Find, children, sibling order, local/world position, scale, rotation) and RectTransform sizes.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent link and an ordered child list per object, and builds world position,
    /// rotation and scale from local values up the parent chain; reparenting and sibling moves edit
    /// the parent's child list or the scene roots.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        internal Transform() { }

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // Siblings: the parent's children, or the scene roots (null for a prefab root, which is outside the scene).
        internal List<Transform> Siblings => m_Parent is object ? m_Parent.children : gameObject.prefab ? null : UnityHost.roots;

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            Detach();
            m_Parent = p;
            gameObject.prefab = false;
            (p is object ? p.children : UnityHost.roots).Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p is object ? p.lossyScale : Vector3.one;
                ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            UnityHost.RefreshTree(gameObject);
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        // A name, or a path "a/b/c" of direct children; on a scene object missing parts are made blank.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next is null)
                {
                    // Unlike Unity, whose Find returns null for a missing child, this stub makes a
                    // new blank child for each missing part when the object belongs to the implied
                    // scene.
                    if (!t.gameObject.implied) return null;
                    next = UnityHost.NewObject(part, t).transform;
                }
                t = next;
            }
            return t;
        }

        public int GetSiblingIndex() => Siblings?.FindIndex(x => ReferenceEquals(x, this)) ?? 0;
        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            if (s == null) return;
            Detach();
            s.Insert(Mathf.Clamp(index, 0, s.Count), this);
        }

        internal void Detach() { int i = GetSiblingIndex(); if (i >= 0 && Siblings != null) Siblings.RemoveAt(i); }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }

        public Vector3 position
        {
            get => m_Parent is object ? m_Parent.TransformPoint(lp) : lp;
            set => lp = m_Parent is object ? m_Parent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => m_Parent is object ? m_Parent.rotation * lr : lr;
            set => lr = m_Parent is object ? Quaternion.Inverse(m_Parent.rotation) * value : value;
        }

        public Vector3 lossyScale => m_Parent is object ? Vector3.Scale(m_Parent.lossyScale, ls) : ls;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = lp + lr * Vector3.Scale(ls, p);
            return m_Parent is object ? m_Parent.TransformPoint(q) : q;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(lr) * ((m_Parent is object ? m_Parent.InverseTransformPoint(p) : p) - lp);
            return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
        }
    }

    // Anchors at the parent's centre: anchoredPosition is localPosition x/y, rect comes from sizeDelta and pivot.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// anchorMin and anchorMax are stored but never used here: rect and position always act as
        /// if anchored at the parent's centre, unlike Unity, where stretched anchors change both.
        /// </summary>
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
    }
}
