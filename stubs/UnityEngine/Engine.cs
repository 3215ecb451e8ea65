// Stand-in for the Unity player loop: the live objects, the lifecycle by reflection (Awake, Start,
// Update, LateUpdate, OnGUI), messages, Invoke, coroutines, deferred Destroy, Instantiate as a deep
// copy, scene loading through the host's scene table, and one fixed frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        internal static readonly List<GameObject> live = new List<GameObject>();
        public static IEnumerable<GameObject> Live => live.Where(g => !g.destroyed);
        public static readonly List<string> Errors = new List<string>();
        /// <summary>The host's scene table: the named scene's builder, or null when there is no such scene.</summary>
        public static Func<string, Action> SceneTable;
        public static int FrameCount { get; private set; }

        static readonly HashSet<Object> pendingDestroy = new HashSet<Object>();
        static readonly List<(MonoBehaviour mb, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(MonoBehaviour mb, IEnumerator it, float due)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
        static readonly List<Action> nextFrame = new List<Action>();
        static string pendingLevel;
        static bool building;
        static readonly List<Component> unawakened = new List<Component>();

        internal static void Register(GameObject g) => live.Add(g);

        /// <summary>Turns an object tree into an asset (a prefab): kept out of the scene, not updated, not found.</summary>
        public static T Asset<T>(T o) where T : Object
        {
            GameObject g = o as GameObject ?? (o as Component)?.gameObject;
            g.transform.root.gameObject.asset = true;
            foreach (var c in g.GetComponentsInChildren(typeof(Transform))) { live.Remove(c.gameObject); unawakened.RemoveAll(x => x.gameObject == c.gameObject); }
            return o;
        }

        internal static void Awaken(Component c)
        {
            if (building) { unawakened.Add(c); return; }
            if (c.gameObject.activeInHierarchy && live.Contains(c.gameObject)) Call(c, "Awake");
        }

        /// <summary>Resets the engine: no objects, time 0, no errors. The host and tests call it once at start.</summary>
        public static void Reset()
        {
            foreach (var g in live.ToList()) g.destroyed = true;
            live.Clear(); pendingDestroy.Clear(); invokes.Clear(); coroutines.Clear(); nextFrame.Clear(); Errors.Clear();
            pendingLevel = null; Time.time = 0; Time.levelLoadTime = 0; FrameCount = 0;
            Application.loadedLevelName = ""; Input.Clear(); GUI.draws.Clear(); Physics.Clear();
        }

        /// <summary>Loads a scene now: every object not kept across loads goes, then the scene table builds it.</summary>
        public static bool LoadNow(string name)
        {
            Action build = SceneTable?.Invoke(name);
            if (build == null) { Debug.LogError($"Level '{name}' couldn't be loaded because it is not in the host's scene table."); return false; }
            foreach (var g in live.Where(g => !g.transform.root.gameObject.keepOnLoad).ToList()) DestroyNow(g);
            building = true;
            try { build(); }
            finally { building = false; }
            Application.loadedLevelName = name;
            Time.levelLoadTime = Time.time;
            foreach (var c in unawakened.ToList()) if (!c.destroyed && live.Contains(c.gameObject) && c.gameObject.activeInHierarchy) Call(c, "Awake");
            unawakened.Clear();
            return true;
        }
        internal static void RequestLoad(string name) => pendingLevel = name;
        internal static void NextFrame(Action a) => nextFrame.Add(a);

        static IEnumerable<MonoBehaviour> Behaviours() =>
            live.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>().Where(m => !m.destroyed);

        /// <summary>Runs one frame of the game.</summary>
        public static void Frame()
        {
            FrameCount++;
            // Time moves by the fixed FrameTime on each frame, while Unity's frame time varies
            // with the real time each frame takes.
            Time.time += FrameTime;
            var actions = nextFrame.ToList(); nextFrame.Clear();
            foreach (var a in actions) Guard(a);
            for (int pass = 0; pass < 4; pass++)
            {
                var starting = Behaviours().Where(m => m.enabled && !m.started).ToList();
                if (starting.Count == 0) break;
                foreach (var m in starting) { m.started = true; Call(m, "Start"); }
            }
            foreach (var m in Behaviours().Where(m => m.enabled && m.started).ToList()) if (!m.destroyed) Call(m, "Update");
            RunInvokes();
            RunCoroutines();
            Animation.AdvanceAll();
            AudioSource.AdvanceAll();
            // Physics steps after Update here, and no FixedUpdate is ever called; Unity calls
            // FixedUpdate and steps physics before Update.
            Physics.Step();
            foreach (var m in Behaviours().Where(m => m.enabled && m.started).ToList()) if (!m.destroyed) Call(m, "LateUpdate");
            GUI.draws.Clear();
            // OnGUI runs once per frame here, while Unity calls it once per GUI event, so several
            // times in a frame.
            foreach (var m in Behaviours().Where(m => m.enabled && m.started).ToList()) if (!m.destroyed) Call(m, "OnGUI");
            FlushDestroy();
            Input.EndFrame();
            if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; LoadNow(l); }
        }

        public static void Run(float seconds) { for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Frame(); }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { var inner = e is TargetInvocationException t ? t.InnerException : e; Debug.LogError(inner.ToString()); }
        }

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static MethodInfo[] Methods(Type t, string name)
        {
            if (!methodCache.TryGetValue((t, name), out var ms))
            {
                var list = new List<MethodInfo>();
                for (var k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                    list.AddRange(k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
                methodCache[(t, name)] = ms = list.ToArray();
            }
            return ms;
        }

        static void Call(Component c, string name)
        {
            var m = Methods(c.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return;
            Guard(() => { if (m.Invoke(c, null) is IEnumerator it) StartCoroutine((MonoBehaviour)c, it); });
        }

        /// <summary>Unity's message rules: private receivers, the overload that fits, an argument the receiver does not take dropped.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            var ms = Methods(mb.GetType(), name);
            if (ms.Length == 0) return false;
            MethodInfo pick = value == null
                ? ms.FirstOrDefault(m => m.GetParameters().Length == 0) ?? ms.First()
                : ms.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                  ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (pick == null) return false;
            object[] args = pick.GetParameters().Length == 0 ? null : new[] { value };
            Guard(() => { if (pick.Invoke(mb, args) is IEnumerator it) StartCoroutine(mb, it); });
            return true;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay) => invokes.Add((mb, method, Time.time + delay));
        internal static void CancelInvokes(MonoBehaviour mb) => invokes.RemoveAll(i => i.mb == (object)mb);
        static void RunInvokes()
        {
            var due = invokes.Where(i => i.due <= Time.time + 1e-4f).OrderBy(i => i.due).ToList();
            foreach (var i in due)
            {
                if (!invokes.Remove(i)) continue;
                // A name with no matching method is dropped silently here, while Unity logs an
                // error when Invoke finds nothing to call.
                if (i.mb) CallMessage(i.mb, i.method, null);
            }
        }

        internal static void StartCoroutine(MonoBehaviour mb, IEnumerator it) => Step(mb, it);
        static void Step(MonoBehaviour mb, IEnumerator it)
        {
            bool more = false;
            Guard(() => more = it.MoveNext());
            if (!more) return;
            // Only WaitForSeconds delays the resume. Any other yielded value, a Coroutine
            // included, resumes on the next frame, while Unity waits for a yielded Coroutine to
            // finish.
            float wait = it.Current is WaitForSeconds w ? w.seconds : 0f;
            coroutines.Add((mb, it, Time.time + wait));
        }
        static void RunCoroutines()
        {
            foreach (var c in coroutines.Where(c => c.due <= Time.time + 1e-4f).ToList())
            {
                coroutines.Remove(c);
                if (c.mb && c.mb.gameObject.activeInHierarchy) Step(c.mb, c.it);
            }
        }

        internal static void DestroyLater(Object o) => pendingDestroy.Add(o);
        static void FlushDestroy()
        {
            var list = pendingDestroy.ToList(); pendingDestroy.Clear();
            foreach (var o in list) DestroyNow(o);
        }
        /// <summary>
        /// No OnDisable or OnDestroy message is sent, unlike Unity, which sends OnDestroy to each
        /// script it destroys. A Transform passed here takes its whole object with it, while Unity
        /// refuses to destroy a Transform and logs an error.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform c in g.transform.children.ToList()) DestroyNow(c.gameObject);
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
                g.transform.SetParentLocal(null);
                live.Remove(g);
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component comp) { comp.destroyed = true; comp.gameObject.components.Remove(comp); }
            else o.destroyed = true;
        }

        /// <summary>Unity's serializer leaves no serialized array, list or string of a script null.</summary>
        internal static void InitSerialized(Component c)
        {
            for (var k = c.GetType(); k != null && k.Assembly != typeof(Engine).Assembly; k = k.BaseType)
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(c) != null) continue;
                    Type t = f.FieldType;
                    if (t == typeof(string)) f.SetValue(c, "");
                    else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                }
        }

        // Instantiate: a deep copy of the tree; references inside the tree point at the copies.
        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // An object that is neither a GameObject nor a Component comes back as is, while
            // Unity's Instantiate returns a new copy of it, as it does for a material.
            if (src == null) return original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject CopyTree(GameObject s, Transform parent)
            {
                var d = new GameObject(s.name) { tag = s.tag, layer = s.layer, selfActive = s.selfActive };
                map[s] = d;
                d.transform.SetParentLocal(parent);
                map[s.transform] = d.transform;
                pairs.Add((s.transform, d.transform));
                foreach (var c in s.components.Skip(1).Where(c => !c.destroyed))
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.gameObject = d; d.components.Add(n);
                    map[c] = n; pairs.Add((c, n));
                }
                foreach (Transform ch in s.transform.children) CopyTree(ch.gameObject, d.transform);
                return d;
            }
            var root = CopyTree(src, null);
            root.name = src.name + "(Clone)";
            object Map(object v)
            {
                if (v == null) return null;
                if (map.TryGetValue(v, out var m)) return m;
                if (v is Array a)
                {
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Map(a.GetValue(i)), i);
                    return na;
                }
                if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(Map(e));
                    return nl;
                }
                return v;
            }
            foreach (var (from, to) in pairs)
            {
                if (from is Transform ft)
                {
                    var tt = (Transform)to;
                    tt.localPosition = ft.localPosition; tt.localRotation = ft.localRotation; tt.localScale = ft.localScale;
                    continue;
                }
                bool gameType = from.GetType().Assembly != typeof(Engine).Assembly;
                for (var k = from.GetType(); k != typeof(Component); k = k.BaseType)
                    foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetCustomAttribute<NonSerializedAttribute>() != null || k == typeof(MonoBehaviour)) continue;
                        if (gameType && k.Assembly != typeof(Engine).Assembly && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        f.SetValue(to, Map(f.GetValue(from)));
                    }
                to.CopyFrom(from, Map);
            }
            Transform rt = root.transform;
            rt.position = pos ?? src.transform.position;
            rt.rotation = rot ?? src.transform.rotation;
            rt.localScale = src.transform.localScale;
            foreach (var (_, to) in pairs) Awaken(to);
            return map[original] as Object;
        }
    }
}
