// Stand-in for Unity's engine (not the engine): the frame loop the host drives, lifecycle, coroutines, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f;
        public static int ErrorCount { get; internal set; }
        static int frame;
        internal static HashSet<GameObject> objects = new HashSet<GameObject>();
        internal static List<MonoBehaviour> all = new List<MonoBehaviour>();
        internal static List<Animator> animators = new List<Animator>();
        internal static List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static List<Coroutine> routines = new List<Coroutine>();
        static List<(Object obj, float due)> doomed = new List<(Object, float)>();
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // One frame: Awake/Start of new active components, FixedUpdate, Update, coroutines, Invokes, Animators,
        // LateUpdate, end-of-frame coroutines, deferred Destroy; then time moves on by Step and touches clear.
        public static void Frame()
        {
            frame++;
            foreach (var b in all.ToArray())
                if (!b.awoken && !b.destroyed) { if (b.gameObject.activeInHierarchy) Awake(b); else b.deferred = false; }
            foreach (var b in all.ToArray())
                if (b.live && !b.started) { b.started = true; if (Call(b, "Start", false) is IEnumerator e) StartRoutine(b, e, null); }
            // FixedUpdate runs exactly once per frame here, as both time steps equal Step; Unity
            // may run it zero or several times in one frame.
            Each("FixedUpdate");
            Resume(c => c.wait is WaitForFixedUpdate);
            Each("Update");
            Resume(c => c.wait is WaitForSeconds ? c.stamp < frame && Time.time >= c.due - 1e-4f
                : c.wait is Coroutine w ? w.done : !(c.wait is WaitForFixedUpdate || c.wait is WaitForEndOfFrame) && c.stamp < frame);
            foreach (var i in invokes.ToArray())
                if (i.due <= Time.time + 1e-4f && invokes.Remove(i)) Call(i.owner, i.method, true);
            foreach (var a in animators.ToArray()) a.Advance();
            Each("LateUpdate");
            Resume(c => c.wait is WaitForEndOfFrame);
            foreach (var d in doomed.ToArray())
                if (d.due <= Time.time + 1e-4f && doomed.Remove(d)) DestroyNow(d.obj);
            Time.time = (float)(frame * (double)Step);
            Input.touches = new Touch[0];
        }

        // Host API: true while no live Animator plays a clip.
        public static bool AnimatorsIdle => animators.TrueForAll(a => !a.gameObject.activeInHierarchy || a.GetCurrentAnimatorStateInfo(0).IsName("idle"));

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / Step - 1e-3); n > 0; n--) Frame();
        }

        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); all.Clear(); animators.Clear(); invokes.Clear(); routines.Clear(); doomed.Clear();
            frame = 0; Time.time = 0; ErrorCount = 0; Input.touches = new Touch[0];
        }

        static void Each(string method)
        {
            foreach (var b in all.ToArray()) if (b.live && b.started) Call(b, method, false);
        }

        static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            Call(b, "Awake", false);
            SetLive(b);
        }

        internal static void SetLive(MonoBehaviour b)
        {
            bool on = b.awoken && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
            if (on == b.live) return;
            b.live = on;
            Call(b, on ? "OnEnable" : "OnDisable", false);
        }

        // After activation or re-parenting: wakes what became active, sends OnEnable/OnDisable, stops coroutines of inactive ones.
        internal static void Refresh(GameObject g)
        {
            bool act = g.activeInHierarchy;
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    if (act && !b.awoken && !b.deferred) Awake(b); else SetLive(b);
                    if (!act) Stop(r => ReferenceEquals(r.owner, b));
                }
            foreach (var t in g.transform.children.ToArray()) Refresh(t.gameObject);
        }

        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Method(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var s = t; m == null && s != typeof(MonoBehaviour); s = s.BaseType)
                m = s.GetMethod(name, Members, null, Type.EmptyTypes, null);
            return methods[(t, name)] = m;
        }

        internal static object Call(MonoBehaviour b, string name, bool required)
        {
            var m = Method(b.GetType(), name);
            if (m == null)
            {
                if (required) Debug.LogError("Method '" + name + "' not found on " + b.GetType().Name);
                return null;
            }
            try { return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        internal static void Send(GameObject g, string name)
        {
            bool any = false;
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour b && Method(b.GetType(), name) != null) { any = true; Call(b, name, true); }
            if (!any) Debug.LogError("SendMessage " + name + " has no receiver! (" + g.name + ")");
        }

        internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator e, string method)
        {
            if (e == null) return null;
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = b, routine = e, method = method };
            routines.Add(c);
            StepRoutine(c);
            return c;
        }

        static void StepRoutine(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); more = false; }
            if (c.done) return;
            if (!more) { c.done = true; routines.Remove(c); return; }
            c.wait = c.routine.Current;
            c.stamp = frame;
            if (c.wait is WaitForSeconds w) c.due = Time.time + w.s;
        }

        static void Resume(Predicate<Coroutine> ready)
        {
            foreach (var c in routines.ToArray()) if (!c.done && ready(c)) StepRoutine(c);
        }

        internal static void Stop(Predicate<Coroutine> match) => routines.RemoveAll(c => match(c) && (c.done = true));

        internal static void Destroy(Object obj, float t)
        {
            if (obj is not null) doomed.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is Transform) o = ((Transform)o).gameObject;
            if (o is Component c) { Kill(c); c.go.comps.Remove(c); return; }
            if (!(o is GameObject g)) { o.destroyed = true; return; }
            var list = new List<GameObject>();
            Collect(g, list);
            foreach (var x in list)
                foreach (var k in x.comps.ToArray())
                    if (k is MonoBehaviour b && b.live) { b.live = false; Call(b, "OnDisable", false); }
            foreach (var x in list) { foreach (var k in x.comps.ToArray()) Kill(k); x.destroyed = true; objects.Remove(x); }
            g.transform.parent?.children.Remove(g.transform);
        }

        static void Collect(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (var t in g.transform.children) Collect(t.gameObject, list);
        }

        static void Kill(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.live) { b.live = false; Call(b, "OnDisable", false); }
                if (b.awoken) Call(b, "OnDestroy", false);
                Stop(r => ReferenceEquals(r.owner, b));
                invokes.RemoveAll(i => ReferenceEquals(i.owner, b));
                all.Remove(b);
            }
            if (c is Animator a) animators.Remove(a);
            c.destroyed = true;
        }

        internal static List<Component> Find(GameObject g, Type t, bool inactive, bool first, List<Component> res)
        {
            if (!inactive && !g.activeInHierarchy) return res;
            foreach (var c in g.comps)
                if (t.IsInstanceOfType(c)) { res.Add(c); if (first) return res; }
            foreach (var ch in g.transform.children)
            {
                Find(ch.gameObject, t, inactive, first, res);
                if (first && res.Count > 0) break;
            }
            return res;
        }

        // Instantiate: clones the whole GameObject hierarchy; serialized fields are copied with references
        // inside the hierarchy pointing at the clones. Other objects are shallow copies.
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        internal static Object Clone(Object o, Transform parent)
        {
            if (!(o is GameObject) && !(o is Component))
            {
                var copy = (Object)memberwise.Invoke(o, null);
                copy.name = o.name + "(Clone)";
                return copy;
            }
            var src = o as GameObject ?? ((Component)o).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var root = CloneGo(src, map, pairs);
            root.name = src.name + "(Clone)";
            if (parent is null) { root.transform.localPosition = src.transform.position; root.transform.localRotation = src.transform.rotation; }
            root.transform.Link(parent);
            foreach (var (s, d) in pairs)
            {
                foreach (var f in Fields(s.GetType())) f.SetValue(d, CloneValue(f.GetValue(s), map));
                FillNulls(d);
                if (d is MonoBehaviour b) b.deferred = false;
            }
            Refresh(root);
            return map[o];
        }

        static GameObject CloneGo(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.name, s.transform is RectTransform);
            g.SetActiveRaw(s.activeSelf);
            Transform st = s.transform, gt = g.transform;
            gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
            map[s] = g;
            map[st] = gt;
            foreach (var c in s.comps)
                if (!(c is Transform))
                {
                    var n = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                    map[c] = n;
                    pairs.Add((c, n));
                }
            foreach (var ch in st.children) CloneGo(ch.gameObject, map, pairs).transform.Link(gt);
            return g;
        }

        static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var r) ? r : o;
                case string: return v;
                case Array a:
                    var n = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < n.Length; i++) n.SetValue(CloneValue(n.GetValue(i), map), i);
                    return n;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(CloneValue(e, map));
                    return nl;
            }
            return PlainSerializable(v.GetType()) ? memberwise.Invoke(v, null) : v;
        }

        static bool PlainSerializable(Type t) => !t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false)
            && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t);

        // Serialized fields as Unity sees them: public or [SerializeField], not static/readonly/[NonSerialized].
        static Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();
        static List<FieldInfo> Fields(Type t)
        {
            if (fields.TryGetValue(t, out var l)) return l;
            l = new List<FieldInfo>();
            for (var s = t; s != typeof(Object); s = s.BaseType)
                foreach (var f in s.GetFields(Members))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !(f.FieldType.IsArray && f.FieldType.GetArrayRank() > 1))
                        l.Add(f);
            return fields[t] = l;
        }

        // Unity fills null serialized fields: string "", empty array / List, new [Serializable] plain class.
        internal static void FillNulls(Component c)
        {
            foreach (var f in Fields(c.GetType()))
            {
                var t = f.FieldType;
                if (t.IsValueType || f.GetValue(c) != null) continue;
                object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                    : (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                      || (PlainSerializable(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null) ? Activator.CreateInstance(t) : null;
                if (v != null) f.SetValue(c, v);
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Always Engine.Step, since each frame moves time on by exactly that; Unity's deltaTime is
        /// the measured length of the last frame.
        /// </summary>
        public static float deltaTime => Engine.Step;
        public static float fixedDeltaTime => Engine.Step;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public Vector2 position; public TouchPhase phase; }

    public static class Input
    {
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// Touches given here last one frame, because Frame clears them at its end; in Unity a held
        /// finger is reported every frame with its phase moving on.
        /// </summary>
        public static void SetTouches(params Touch[] t) => touches = t;
    }

    /// <summary>
    /// Fixed sizes; Unity reports the size of the real display.
    /// </summary>
    public static class Screen { public static int width = 1080, height = 1920; }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) { Engine.ErrorCount++; Console.Error.WriteLine(message); }
        public static void LogException(Exception exception) { Engine.ErrorCount++; Console.Error.WriteLine(exception); }
    }

    public static class Application
    {
        public static bool isPlaying => true;
        public static bool isEditor => false;
        /// <summary>
        /// Only prints the URL; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("[url] " + url);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type type) { m_Type0 = type; }
    }
}
