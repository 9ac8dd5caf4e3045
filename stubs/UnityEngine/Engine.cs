// Stand-in for Unity's player loop (UnityEngine is not available here): the host's scenes and frame step, and the life cycle by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Host API: the program that plays the game registers scene builders, loads a scene and steps frames.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();          // alive, creation order
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();  // alive, creation order
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool building;   // a scene builder runs: no Awake / OnEnable yet
        internal static long frame;
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo> lifeCache = new Dictionary<(Type, string), MethodInfo>();
        static int pendingScene = -1;

        public static event Action<int> SceneLoaded;
        public static event Action QuitRequested;

        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        public static IReadOnlyList<GameObject> Roots
        {
            get
            {
                var roots = new List<GameObject>();
                foreach (GameObject go in objects)
                    if (!go.destroyed && go.transform.parentField == null) roots.Add(go);
                return roots;
            }
        }

        // Replaces the scene at once: the builder runs without Awake, then Awake and OnEnable run on the new objects.
        public static void LoadScene(int index)
        {
            if (!scenes.TryGetValue(index, out Action build))
                throw new ArgumentException("No scene builder registered for index " + index);
            foreach (GameObject go in Roots)
                if (!go.dontDestroyOnLoad) DestroyNow(go, true);
            Compact();
            Time.levelTime = 0;
            building = true;
            try { build(); }
            finally { building = false; }

            var fresh = new List<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && !b.awoken && b.gameObject.activeInHierarchy) fresh.Add(b);
            foreach (MonoBehaviour b in fresh)
                if (!b.destroyed && !b.awoken && b.gameObject.activeInHierarchy) { b.awoken = true; CallLife(b, "Awake"); }
            // Every Awake of the new scene runs before any OnEnable, whereas Unity runs each
            // script's OnEnable right after its own Awake.
            foreach (MonoBehaviour b in fresh)
                if (!b.destroyed && b.awoken && b.enabledField && !b.live && b.gameObject.activeInHierarchy) Enable(b);
            SceneLoaded?.Invoke(index);
        }

        // One frame of the player loop.
        public static void Step()
        {
            // A frame always lasts 1/targetFrameRate seconds, or 1/60 when no rate is set, instead
            // of the measured time Unity reports; at a target of 30 each frame adds 0.0333 to
            // every clock.
            float dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.deltaTime = dt;
            Time.gameTime += dt;
            Time.levelTime += dt;
            frame++;
            AudioSource.AdvanceAll(dt);
            RunStarts();
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && Runs(b)) CallLife(b, "FixedUpdate");
            Physics.StepTriggers();
            RunStarts(); // objects made by FixedUpdate or triggers start before their first Update
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && Runs(b)) CallLife(b, "Update");
            // No LateUpdate is ever called, unlike Unity, which calls it after Update each frame.
            RunCoroutines();
            for (int i = 0; i < pendingDestroy.Count; i++) DestroyNow(pendingDestroy[i], true);
            pendingDestroy.Clear();
            Compact();
            if (pendingScene >= 0)
            {
                int s = pendingScene;
                pendingScene = -1;
                if (scenes.ContainsKey(s)) LoadScene(s);
                else Debug.LogError("Scene with build index " + s + " couldn't be loaded: no builder registered.");
            }
        }

        // Calls the method (private too) on every MonoBehaviour of every object active in the hierarchy.
        public static void Broadcast(string method, object arg)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour b && !b.destroyed) Send(b, method, arg);
        }

        // For tests: everything goes at once; registered builders stay.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            pendingScene = -1;
            building = false;
            frame = 0;
            Time.deltaTime = 0;
            Time.gameTime = 0;
            Time.levelTime = 0;
            Input.ResetHost();
        }

        // Engine-internal, for the stand-in's physics: alive objects.
        internal static IEnumerable<GameObject> AllObjects()
        {
            var list = new List<GameObject>(objects.Count);
            foreach (GameObject go in objects)
                if (!go.destroyed) list.Add(go);
            return list;
        }

        // Engine-internal: calls the method (private too, one argument) on each MonoBehaviour of go, enabled or not.
        internal static void Invoke(GameObject go, string method, object arg)
        {
            if (go is null || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) Send(b, method, arg);
        }

        internal static void RequestSceneLoad(int index) => pendingScene = index;
        internal static void RaiseQuit() => QuitRequested?.Invoke();

        // ---- life cycle ----

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabledField && b.gameObject.activeInHierarchy;

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (b.awoken && !b.started && Runs(b))
                    {
                        b.started = true;
                        any = true;
                        if (CallLife(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                    }
                if (!any) break;
            }
        }

        // A component added to an active object, or its object became active.
        internal static void Activate(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; CallLife(b, "Awake"); }
            if (!b.destroyed && b.enabledField && !b.live && b.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(MonoBehaviour b)
        {
            b.live = true;
            CallLife(b, "OnEnable");
        }

        internal static void Disable(MonoBehaviour b)
        {
            if (!b.live) return;
            b.live = false;
            CallLife(b, "OnDisable");
        }

        internal static void ActivateTree(GameObject go)
        {
            if (building || go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed && go.activeInHierarchy) Activate(b);
            foreach (Transform t in go.transform.children.ToArray()) ActivateTree(t.gameObject);
        }

        // The object left the hierarchy's active part: OnDisable, and its coroutines stop (as in Unity).
        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b)
                {
                    Disable(b);
                    foreach (Coroutine co in coroutines)
                        if (co.owner == b) co.done = true;
                }
            foreach (Transform t in go.transform.children.ToArray()) DeactivateTree(t.gameObject);
        }

        static void DestroyNow(Object o, bool callbacks)
        {
            if (o.destroyed) return;
            switch (o)
            {
                case GameObject go:
                    go.transform.parentField?.children.Remove(go.transform);
                    DestroyTree(go, callbacks);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (callbacks && c is MonoBehaviour b) { Disable(b); if (b.awoken) CallLife(b, "OnDestroy"); }
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject go, bool callbacks)
        {
            if (callbacks)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed) { Disable(b); if (b.awoken) CallLife(b, "OnDestroy"); }
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.gameObject, callbacks);
        }

        static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        // ---- coroutines ----

        internal static void Resume(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); co.done = true; return; }
            if (!more) { co.done = true; return; }
            if (co.done) return; // stopped while it ran
            co.frame = frame;
            co.until = 0;
            co.waitFor = null;
            object y = co.routine.Current;
            if (y is WaitForSeconds w) co.until = Time.gameTime + w.seconds;
            else if (y is Coroutine c) co.waitFor = c;
            else if (y is IEnumerator e) co.waitFor = co.owner.StartCoroutine(e);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (frame <= co.frame || Time.gameTime < co.until - 1e-5) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                Resume(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- calls by reflection ----

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
            return methodCache[(type, name)] = list.ToArray();
        }

        static object CallLife(MonoBehaviour b, string name)
        {
            if (!lifeCache.TryGetValue((b.GetType(), name), out MethodInfo life))
            {
                foreach (MethodInfo m in Methods(b.GetType(), name))
                    if (m.GetParameters().Length == 0) { life = m; break; }
                lifeCache[(b.GetType(), name)] = life;
            }
            return life == null ? null : Call(b, life, null);
        }

        // A message: a method taking the argument, else one taking nothing. False when b has no such method.
        internal static bool Send(MonoBehaviour b, string name, object arg)
        {
            MethodInfo[] ms = Methods(b.GetType(), name);
            foreach (MethodInfo m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                {
                    Call(b, m, new[] { arg });
                    return true;
                }
            }
            foreach (MethodInfo m in ms)
                if (m.GetParameters().Length == 0) { Call(b, m, null); return true; }
            return false;
        }

        // Exceptions in script code are logged and the frame goes on, as in Unity.
        static object Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException ?? e); return null; }
        }
    }
}
