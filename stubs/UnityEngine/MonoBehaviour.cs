// Stand-in for Unity (UnityEngine): Component, Behaviour, MonoBehaviour (coroutines, Invoke by name) and the yield instructions.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Forwards each Component helper to its GameObject; CompareTag here only compares strings, so
    /// a tag that is not defined simply gives false, unlike Unity, which also reports an undefined
    /// tag as an error.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool on = true, awoken, live;
        public bool enabled { get => on; set { if (on == value) return; on = value; UnityHost.Refresh(this); } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal MethodInfo update;

        public Coroutine StartCoroutine(IEnumerator routine) => UnityHost.StartCo(this, routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = UnityHost.Method(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var it = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return UnityHost.StartCo(this, it, methodName);
        }
        public void StopCoroutine(string methodName) { foreach (var c in UnityHost.coroutines) if (c.owner == (object)this && c.name == methodName) c.done = true; }
        public void StopAllCoroutines() { foreach (var c in UnityHost.coroutines) if (c.owner == (object)this) c.done = true; }

        public void Invoke(string methodName, float time) => UnityHost.invokes.Add(new UnityHost.Inv { owner = this, method = methodName, at = UnityHost.now + Math.Max(0, time) });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => UnityHost.invokes.Add(new UnityHost.Inv { owner = this, method = methodName, at = UnityHost.now + Math.Max(0, time), rate = repeatRate });
        public void CancelInvoke() => UnityHost.invokes.RemoveAll(i => i.owner == (object)this);
        public void CancelInvoke(string methodName) => UnityHost.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator it;
        internal string name;
        internal bool done, endOfFrame;
        internal int frame;
        internal double at;
        internal Coroutine wait, waiter;
    }
}
