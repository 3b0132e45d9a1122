// Stand-in for Unity (UnityEngine): Object with Unity's null test for destroyed objects, Instantiate, Destroy, FindObjectsOfType; serialization attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Searches only the components of active objects in FindObjectsOfType, so
    /// FindObjectsOfType&lt;GameObject&gt;() gives an empty array here, unlike Unity, which returns
    /// the active GameObjects.
    /// </summary>
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get => _name ?? ""; set => _name = value; }

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool x = Dead(a), y = Dead(b); return x || y ? x && y : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, true, null, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, default);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, position, rotation);

        // Applied at the end of the frame (or after t seconds), as in Unity.
        public static void Destroy(Object obj, float t = 0)
        {
            if (!Dead(obj)) UnityHost.destroys.Add((obj, UnityHost.now + Math.Max(0, t)));
        }

        public static void DestroyImmediate(Object obj) { if (!Dead(obj)) UnityHost.Kill(obj, false); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var g in UnityHost.AllObjects(false))
                if (g.activeInHierarchy)
                    foreach (var c in g.comps) if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
