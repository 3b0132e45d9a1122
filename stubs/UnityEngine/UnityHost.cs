// Stand-in for Unity's player (UnityEngine): the host API, the frame loop, lifecycle messages, coroutines, Invoke, Destroy and the implied scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives a simulated Unity player frame by frame. LoadScene runs a registered builder. Step
    /// advances a fixed clock and sends Start and Update by reflection, then runs due Invoke calls,
    /// coroutines in a normal pass and an end-of-frame pass, AfterUpdate handlers, timed destroys
    /// and any requested scene switch. Lifecycle messages are held while a scene is built or
    /// placeholders are filled, then sent through RefreshTree. Unset serialized fields of
    /// implied-scene objects get blank placeholders, and Reset clears all static state between
    /// runs.
    /// </summary>
    public static class UnityHost
    {
        public const float FrameTime = 1f / 60f;
        public static string DataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "data");
        public static bool LogToConsole = true;
        // Errors and exceptions go to standard error also when LogToConsole is off.
        public static bool ErrorsToConsole;
        internal static bool ShowsErrors => LogToConsole || ErrorsToConsole;
        public static bool DebugBuild = false;
        public static bool QuitRequested;
        public static readonly List<Exception> Errors = new List<Exception>();
        public static event Action AfterUpdate;
        public static event Action Resetting;

        // Sizes of the blank arrays given to a scene object's serialized array fields, by field name (12 otherwise).
        public static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>
        {
            ["infoTexts"] = 6, ["medalTaskItemArray"] = 4, ["pageDotA"] = 5, ["videoPlayerA"] = 5, ["helpVideoA"] = 5, ["helpInfoPanelArray"] = 7,
        };

        internal static double now;
        internal static int frame, fillDepth;
        internal static bool building, endOfFrame;
        internal static string scene, pendingScene;
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Inv> invokes = new List<Inv>();
        internal static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly List<GameObject> deferred = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<string> reported = new HashSet<string>();

        internal class Inv { public MonoBehaviour owner; public string method; public double at; public float rate; }

        public static IEnumerable<GameObject> Roots { get { var r = new List<GameObject>(); foreach (var t in roots) r.Add(t.gameObject); return r; } }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void LoadScene(string name)
        {
            foreach (var t in roots.ToArray()) Kill(t.gameObject, false);
            roots.Clear();
            scene = name;
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (var t in roots.ToArray()) RefreshTree(t.gameObject);
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        public static void Step()
        {
            // The clock advances by the fixed FrameTime on every Step, whatever the real time,
            // unlike Unity, where the frame delta follows the actual frame duration.
            now += FrameTime;
            frame++;
            Input.BeginFrame();
            // Physics advances exactly once per frame by the frame time, not in Unity's
            // fixed-timestep loop, which may run zero or several times in one frame.
            try { Physics2D.Simulate(FrameTime); } catch (Exception e) { Report(e); }
            behaviours.RemoveAll(b => b.destroyed);
            var all = behaviours.ToArray();
            foreach (var b in all) if (b.live && !b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
            // Only Start and Update are sent each frame, and FixedUpdate and LateUpdate are never
            // called, unlike Unity.
            foreach (var b in all) if (b.live && b.started && b.update != null && !b.destroyed) Invoke(b, b.update, null);
            RunInvokes();
            RunCoroutines(false);
            endOfFrame = true;
            RunCoroutines(true);
            endOfFrame = false;
            if (AfterUpdate != null) foreach (Action a in AfterUpdate.GetInvocationList()) try { a(); } catch (Exception e) { Report(e); }
            foreach (var d in destroys.ToArray()) if (now >= d.at - 1e-6) { destroys.Remove(d); Kill(d.obj, false); }
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        public static void Run(float seconds) { double end = now + seconds - 1e-6; while (now < end) Step(); }

        public static void Reset()
        {
            foreach (var t in roots.ToArray()) Kill(t.gameObject, true);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); deferred.Clear();
            scene = pendingScene = null;
            now = 0; frame = 0; fillDepth = 0; building = false;
            Input.Clear(); PlayerPrefs.DeleteAll(); Resources.cache.Clear(); Camera.cached = null;
            Debug.unityLogger.logEnabled = true;
            QuitRequested = false;
            Errors.Clear(); reported.Clear();
            Resetting?.Invoke();
        }

        public static void MouseDown(float x, float y) => Input.queue.Enqueue((1, x, y, KeyCode.None));
        public static void MouseMove(float x, float y) => Input.queue.Enqueue((0, x, y, KeyCode.None));
        public static void MouseUp() => Input.queue.Enqueue((2, 0, 0, KeyCode.None));
        public static void KeyDown(KeyCode k) => Input.queue.Enqueue((3, 0, 0, k));

        // Sends a message (e.g. OnApplicationFocus) to every live MonoBehaviour in the scene.
        public static void Broadcast(string method, object arg = null)
        {
            foreach (var b in behaviours.ToArray()) if (b.live && !b.destroyed) Call(b, method, arg);
        }

        internal static bool InScene => scene != null || building;

        internal static IEnumerable<GameObject> AllObjects(bool activeOnly)
        {
            var stack = new Stack<Transform>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i]);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (t.gameObject.destroyed || activeOnly && !t.gameObject.active) continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        // ---- objects and lifecycle ----

        static bool Hold => building || fillDepth > 0;

        // A blank object of the implied scene: under parent, or a root (parent null).
        internal static GameObject NewObject(string name, Transform parent)
        {
            var g = new GameObject(name, true);
            if (parent is null) roots.Add(g.transform);
            else { g.transform.m_Parent = parent; parent.children.Add(g.transform); }
            return g;
        }

        internal static bool CanAdd(Type t) => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !typeof(Transform).IsAssignableFrom(t) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component);

        internal static Component Add(GameObject g, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return g.transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(g, c);
            if (g.implied) { fillDepth++; try { Fill(c); } finally { fillDepth--; } }
            if (c is Behaviour b) Refresh(b);
            if (fillDepth == 0 && !building) Flush();
            return c;
        }

        internal static void Attach(GameObject g, Component c)
        {
            c.gameObject = g;
            g.comps.Add(c);
            if (c is MonoBehaviour m) { m.update = Method(m.GetType(), "Update"); behaviours.Add(m); }
        }

        static void Flush()
        {
            while (deferred.Count > 0)
            {
                var a = deferred.ToArray();
                deferred.Clear();
                foreach (var g in a) RefreshTree(g);
            }
        }

        internal static void RefreshTree(GameObject g)
        {
            if (Hold || g.destroyed) return;
            foreach (var c in g.comps.ToArray()) if (c is Behaviour b) Refresh(b);
            foreach (var t in g.transform.children.ToArray()) RefreshTree(t.gameObject);
        }

        // Awake the first time the object is active; OnEnable/OnDisable as enabled and active-in-hierarchy change; an inactive object's coroutines stop.
        internal static void Refresh(Behaviour b)
        {
            if (Hold || b.destroyed) return;
            if (!b.awoken && b.gameObject.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
            bool act = b.gameObject.activeInHierarchy, live = act && b.on && b.awoken && !b.destroyed;
            if (live != b.live) { b.live = live; Call(b, live ? "OnEnable" : "OnDisable"); }
            if (!act && b is MonoBehaviour m) m.StopAllCoroutines();
        }

        internal static void Kill(Object o, bool quiet)
        {
            if (o.destroyed) return;
            if (o is GameObject g) { g.transform.Detach(); KillTree(g, quiet); }
            else if (o is Transform) Debug.LogError("Destroying the Transform component is not allowed.");
            else if (o is Component c) { KillComponent(c, quiet); c.gameObject.comps.Remove(c); }
            else o.destroyed = true;
        }

        static void KillTree(GameObject g, bool quiet)
        {
            foreach (var c in g.comps.ToArray()) KillComponent(c, quiet);
            foreach (var t in g.transform.children.ToArray()) KillTree(t.gameObject, quiet);
            g.destroyed = true;
        }

        static void KillComponent(Component c, bool quiet)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                // Quiet kills, which Reset uses, skip OnDisable and OnDestroy, while Unity always
                // sends them when it destroys a live or awoken behaviour.
                if (b.live) { b.live = false; if (!quiet) Call(b, "OnDisable"); }
                if (b.awoken && !quiet) Call(b, "OnDestroy");
            }
            if (c is MonoBehaviour m) m.StopAllCoroutines();
            c.destroyed = true;
        }

        // ---- messages by name ----

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1 && (m == null || x.GetParameters().Length == 0)) m = x;
            return methods[(type, name)] = m;
        }

        internal static bool Call(object target, string name, object arg = null)
        {
            var m = Method(target.GetType(), name);
            if (m == null) return false;
            Invoke(target, m, arg);
            return true;
        }

        static object Invoke(object target, MethodInfo m, object arg)
        {
            var ps = m.GetParameters();
            if (ps.Length == 1 && ps[0].ParameterType == typeof(object[]) && !(arg is object[])) arg = new[] { arg };
            try { return m.Invoke(target, ps.Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        // An exception in game code is logged and the frame goes on, as in Unity; each distinct one is printed once.
        internal static void Report(Exception e)
        {
            if (Errors.Count < 1000) Errors.Add(e);
            if (ShowsErrors && reported.Add(e.GetType() + e.Message + e.StackTrace)) Console.Error.WriteLine("Exception: " + e);
        }

        // ---- Invoke and coroutines ----

        static void RunInvokes()
        {
            var due = invokes.FindAll(i => now >= i.at - 1e-6);
            due.Sort((a, b) => a.at.CompareTo(b.at));
            foreach (var i in due)
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.rate > 0) i.at += i.rate; else invokes.Remove(i);
                Call(i.owner, i.method);
            }
        }

        internal static Coroutine StartCo(MonoBehaviour owner, IEnumerator it, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, it = it, name = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (true)
            {
                bool more;
                try { more = !c.done && c.it.MoveNext(); }
                catch (Exception e) { Report(e); more = false; }
                if (!more)
                {
                    c.done = true;
                    if (c.waiter != null && c.waiter.wait == c && !c.waiter.done) Advance(c.waiter);
                    return;
                }
                object y = c.it.Current;
                c.wait = null; c.at = 0; c.endOfFrame = false; c.frame = frame + 1;
                if (y is WaitForSeconds w) c.at = now + w.seconds;
                else if (y is WaitForEndOfFrame) { c.endOfFrame = true; c.frame = endOfFrame ? frame + 1 : frame; }
                else if (y is Coroutine k) c.wait = k;
                else if (y is IEnumerator e) c.wait = StartCo(c.owner, e, null);
                if (c.wait == null) return;
                if (!c.wait.done) { c.wait.waiter = c; return; }
            }
        }

        static void RunCoroutines(bool eof)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.endOfFrame != eof) continue;
                if (c.wait != null ? !c.wait.done : frame < c.frame || now < c.at - 1e-6) continue;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- the implied scene: blank placeholders for a scene object's serialized fields ----

        static readonly List<Type> filling = new List<Type>();

        static bool Serialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        internal static bool IsPrefabName(string n)
        {
            string l = n.ToLowerInvariant();
            return l.EndsWith("prf") || l.EndsWith("prefab") || l.StartsWith("prefab");
        }

        // Fields declared in the game's classes (global namespace) that are null get placeholders; [HideInInspector] ones are left to the code.
        static void Fill(Component c)
        {
            if (filling.Count > 12 || filling.Contains(c.GetType())) return;
            filling.Add(c.GetType());
            try
            {
                for (var t = c.GetType(); t != null && t.Namespace == null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!Serialized(f) || f.IsDefined(typeof(HideInInspector))) continue;
                        Type ft = f.FieldType;
                        if (ft.IsArray)
                        {
                            var cur = (Array)f.GetValue(c);
                            Type et = ft.GetElementType();
                            // Unity deserializes stored values, but here only arrays of Color or
                            // of Unity objects that are null or empty get blank contents, and all
                            // other arrays are left as the code set them.
                            if (cur != null && cur.Length > 0 || et != typeof(Color) && !typeof(Object).IsAssignableFrom(et)) continue;
                            int n = ArraySizes.TryGetValue(f.Name, out var k) ? k : 12;
                            var arr = Array.CreateInstance(et, n);
                            for (int i = 0; i < n; i++) arr.SetValue(et == typeof(Color) ? Color.white : Blank(et, f.Name + i, c.gameObject, IsPrefabName(f.Name)), i);
                            f.SetValue(c, arr);
                        }
                        else if (typeof(Object).IsAssignableFrom(ft) && f.GetValue(c) == null)
                            f.SetValue(c, Blank(ft, f.Name, c.gameObject, IsPrefabName(f.Name)));
                    }
            }
            finally { filling.RemoveAt(filling.Count - 1); }
        }

        // A child object named like the field (a prefab kept outside the scene for prefab names) or a blank asset;
        // a Rigidbody2D is the one on the object itself, since it moves that object.
        internal static Object Blank(Type t, string name, GameObject owner, bool prefab)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (t.IsAbstract) return null;
                if (t == typeof(Rigidbody2D) && !prefab) return owner.GetComponent(t);
                GameObject g;
                if (prefab) { g = new GameObject(name, true) { prefab = true }; }
                else { g = NewObject(name, owner.transform); if (!building) deferred.Add(g); }
                return t == typeof(GameObject) ? g : (Object)g.GetComponent(t);
            }
            if (t.IsAbstract) return null;
            Object o;
            try { o = (Object)Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            o.name = name;
            return o;
        }
    }
}
