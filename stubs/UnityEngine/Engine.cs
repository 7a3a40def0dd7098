// The engine's own part (no Unity type stands behind this file): the frame loop that sends the
// MonoBehaviour messages in Unity's order, object life (build, awake, destroy, Instantiate copies),
// coroutines and Invoke, scene loading, and the small surface the host (the Player, tests) drives.
// Game code never calls Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags Members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Simulated seconds a frame lasts (Time.deltaTime at timeScale 1).</summary>
        public static float FrameStep = 1f / 30;

        /// <summary>Called each frame after the Update messages (tweens and the like tick here).</summary>
        public static readonly List<Action> UpdateHooks = new List<Action>();

        /// <summary>Tried in order by Tap: one that handles the object (a UI button...) returns true.</summary>
        public static readonly List<Func<GameObject, bool>> TapHandlers = new List<Func<GameObject, bool>>();

        /// <summary>Describe a component for the text screen (null when there is nothing to say).</summary>
        public static readonly List<Func<Component, string>> Describers = new List<Func<Component, string>>();

        /// <summary>Set by Application.Quit; the host ends the run.</summary>
        public static bool QuitRequested;

        public static string SceneName { get; private set; }

        internal static int s_BuildingPrefab;
        static int s_BuildDepth;
        static List<MonoBehaviour> s_PendingAwake;
        static bool s_InFrame;
        static float s_FixedTime;
        static GameObject s_MouseObject;
        static string s_PendingScene;
        static AsyncOperation s_PendingOp;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> s_ToDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<Component, string>> s_Empty = new List<KeyValuePair<Component, string>>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Rate;
            public bool Done;
        }

        // ---- host surface ----

        /// <summary>Registers the code that builds a scene (SceneManager.LoadScene asks for it by name).</summary>
        public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

        /// <summary>Unloads all but DontDestroyOnLoad objects and builds the named scene.</summary>
        public static void LoadScene(string name)
        {
            if (!s_Scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject root in Roots().Where(r => !r.m_DontDestroy).ToList())
            {
                DestroyNow(root);
            }
            Sweep();
            SceneName = name;
            Time.s_LevelLoad = Time.time;
            Build(build);
        }

        /// <summary>Builds objects as a scene load does: every object made in build is created and its
        /// fields set, then blank placeholders fill its unset serialized references, then Awake runs.</summary>
        public static void Build(Action build)
        {
            int first = s_Objects.Count;
            BeginBuild();
            try
            {
                build();
                foreach (GameObject go in s_Objects.Skip(first).ToList())
                {
                    foreach (Component c in go.m_Components.ToList())
                    {
                        Fill(c, new HashSet<Type> { c.GetType() });
                    }
                }
            }
            finally
            {
                s_Empty.Clear();
                EndBuild();
            }
        }

        /// <summary>Scene building: fields the scene leaves empty (game code sets them at run time), so
        /// they get no placeholder.</summary>
        public static void LeaveEmpty(Component c, params string[] fields)
        {
            foreach (string f in fields)
            {
                s_Empty.Add(new KeyValuePair<Component, string>(c, f));
            }
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            s_InFrame = true;
            Time.Advance(FrameStep);
            RunStarts();
            s_FixedTime += Time.deltaTime;
            while (Time.fixedDeltaTime > 0 && s_FixedTime >= Time.fixedDeltaTime)
            {
                s_FixedTime -= Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
            }
            MouseMessages();
            Broadcast("Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (Action hook in UpdateHooks.ToArray())
            {
                Guard(hook);
            }
            Broadcast("LateUpdate");
            RunCoroutines(true);
            foreach (var d in s_ToDestroy.Where(d => d.Value <= Time.time).ToList())
            {
                s_ToDestroy.Remove(d);
                DestroyNow(d.Key);
            }
            Sweep();
            Input.EndFrame();
            s_InFrame = false;
            if (s_PendingOp != null && ++s_PendingOp.m_Frames >= 3)
            {
                s_PendingOp.progress = 0.9f;
                if (s_PendingOp.allowSceneActivation)
                {
                    AsyncOperation op = s_PendingOp;
                    s_PendingOp = null;
                    LoadScene(op.m_Scene);
                    op.progress = 1;
                    op.isDone = true;
                }
            }
            else if (s_PendingOp != null)
            {
                s_PendingOp.progress = s_PendingOp.m_Frames * 0.3f;
            }
            if (s_PendingScene != null)
            {
                string name = s_PendingScene;
                s_PendingScene = null;
                LoadScene(name);
            }
        }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>Runs frames until the given simulated (unscaled) seconds have passed.</summary>
        public static void RunSeconds(float seconds)
        {
            RunFrames(Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 1e-4)));
        }

        /// <summary>Mouse button 0 goes down at a world point (one frame runs).</summary>
        public static void Press(Vector3 world) { Input.Set(ToScreen(world), true, true, false); Step(); }

        /// <summary>The held mouse moves to a world point (one frame runs).</summary>
        public static void Drag(Vector3 world) { Input.Set(ToScreen(world), true, false, false); Step(); }

        /// <summary>Mouse button 0 comes up at a world point (one frame runs).</summary>
        public static void Release(Vector3 world) { Input.Set(ToScreen(world), false, false, true); Step(); }

        /// <summary>Taps an object: a TapHandler (UI) takes it, else press and release on its collider.</summary>
        public static void Tap(GameObject go)
        {
            foreach (Func<GameObject, bool> handler in TapHandlers.ToArray())
            {
                if (handler(go))
                {
                    Step();
                    return;
                }
            }
            Press(PointOf(go));
            Release(PointOf(go));
        }

        /// <summary>Presses on one object, drags to another and releases there.</summary>
        public static void DragObjects(GameObject from, GameObject to)
        {
            Vector3 a = PointOf(from), b = PointOf(to);
            Press(a);
            Drag((a + b) / 2);
            Drag(b);
            Release(b);
        }

        /// <summary>A key is pressed for one frame.</summary>
        public static void Key(KeyCode key)
        {
            Input.s_KeysDown.Add(key);
            Step();
        }

        /// <summary>The point the mouse aims at for an object: its collider's centre, else its position.</summary>
        public static Vector3 PointOf(GameObject go)
        {
            Collider2D c = go.GetComponent<Collider2D>();
            return c != null ? c.bounds.center : go.transform.position;
        }

        public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused); }
        public static void Focus(bool focused) { SendToAll("OnApplicationFocus", focused); }

        /// <summary>The app quits: OnApplicationQuit, then every object is destroyed.</summary>
        public static void Quit()
        {
            SendToAll("OnApplicationQuit");
            Reset();
        }

        /// <summary>Destroys every object and sets time and input back to the start (tests).</summary>
        public static void Reset()
        {
            foreach (GameObject root in Roots().ToList())
            {
                DestroyNow(root);
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_ToDestroy.Clear();
            s_PendingScene = null;
            s_PendingOp = null;
            s_MouseObject = null;
            s_FixedTime = 0;
            QuitRequested = false;
            SceneName = null;
            Time.Reset();
            Input.Reset();
            Resources.s_Prefabs.Clear();
        }

        /// <summary>The live root objects, in creation order.</summary>
        public static IEnumerable<GameObject> Roots() { return AllObjects().Where(g => g.transform.m_Parent == null); }

        /// <summary>Every live object of the scene (prefab assets excluded), in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects() { return s_Objects.Where(g => !g.m_Destroyed).ToList(); }

        /// <summary>The object's path from its root, "/"-separated.</summary>
        public static string PathOf(GameObject go)
        {
            Transform p = go.transform.parent;
            return p == null ? go.name : PathOf(p.gameObject) + "/" + go.name;
        }

        /// <summary>The text screen: each active object that a describer has something for, with its path.</summary>
        public static string PrintScreen()
        {
            var sb = new StringBuilder();
            foreach (GameObject root in Roots())
            {
                Describe(root, sb);
            }
            return sb.ToString();
        }

        static void Describe(GameObject go, StringBuilder sb)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            var parts = new List<string>();
            foreach (Component c in go.m_Components)
            {
                foreach (Func<Component, string> d in Describers)
                {
                    string s = d(c);
                    if (!string.IsNullOrEmpty(s))
                    {
                        parts.Add(s);
                    }
                }
            }
            if (parts.Count > 0)
            {
                sb.Append(PathOf(go)).Append(": ").AppendLine(string.Join("  ", parts));
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Describe(child.gameObject, sb);
            }
        }

        // ---- object life ----

        internal static void Register(GameObject go)
        {
            if (!go.m_Prefab)
            {
                s_Objects.Add(go);
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb && !c.gameObject.m_Prefab)
            {
                s_Behaviours.Add(mb);
                if (s_BuildDepth > 0)
                {
                    mb.m_Pending = true;
                    s_PendingAwake.Add(mb);
                }
                else if (c.gameObject.activeInHierarchy)
                {
                    Awaken(mb);
                }
            }
        }

        static void BeginBuild()
        {
            if (s_BuildDepth++ == 0)
            {
                s_PendingAwake = new List<MonoBehaviour>();
            }
        }

        static void EndBuild()
        {
            if (--s_BuildDepth > 0)
            {
                return;
            }
            List<MonoBehaviour> list = s_PendingAwake;
            s_PendingAwake = null;
            list.ForEach(mb => mb.m_Pending = false);
            foreach (MonoBehaviour mb in list)
            {
                if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                {
                    Awaken(mb);
                }
            }
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (mb.m_Awoken || mb.m_Pending || mb.m_Destroyed)
            {
                return;
            }
            mb.m_Awoken = true;
            Call(mb, "Awake");
            Enable(mb);
        }

        static void Enable(MonoBehaviour mb)
        {
            if (mb.enabled && !mb.m_Live && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_Live = true;
                Call(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (mb.m_Live)
            {
                mb.m_Live = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.m_Prefab)
            {
                return;
            }
            foreach (MonoBehaviour mb in go.InChildren(typeof(MonoBehaviour), true).Cast<MonoBehaviour>().ToList())
            {
                if (!active)
                {
                    Disable(mb);
                    StopCoroutines(mb, c => true);
                }
                else if (mb.gameObject.activeInHierarchy)
                {
                    if (mb.m_Awoken)
                    {
                        Enable(mb);
                    }
                    else
                    {
                        Awaken(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.m_Awoken)
            {
                if (mb.enabled)
                {
                    Enable(mb);
                }
                else
                {
                    Disable(mb);
                }
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj)
            {
                s_ToDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<MonoBehaviour> mbs = go.InChildren(typeof(MonoBehaviour), true).Cast<MonoBehaviour>().ToList();
                mbs.ForEach(Disable);
                foreach (MonoBehaviour mb in mbs.Where(m => m.m_Awoken))
                {
                    Call(mb, "OnDestroy");
                }
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.m_Awoken)
                    {
                        Call(mb, "OnDestroy");
                    }
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            go.m_Components.ForEach(c => c.m_Destroyed = true);
            foreach (Transform child in go.transform.m_Children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        static void Sweep()
        {
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done || c.m_Owner.m_Destroyed);
            s_Invokes.RemoveAll(i => i.Done || i.Owner.m_Destroyed);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in AllObjects().Where(g => g.activeInHierarchy))
            {
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.GetComponents(type))
                {
                    yield return c;
                }
            }
        }

        // ---- messages ----

        static MethodInfo Method(Type type, string name, int args)
        {
            if (!s_Methods.TryGetValue((type, name, args), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(Members).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                }
                s_Methods[(type, name, args)] = m;
            }
            return m;
        }

        /// <summary>Calls a method by name (private or public); an exception in it is logged.</summary>
        internal static object Call(MonoBehaviour target, string name, params object[] args)
        {
            MethodInfo m = Method(target.GetType(), name, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                object[] call = args.Select((a, i) => a == null || m.GetParameters()[i].ParameterType.IsInstanceOfType(a) ? a : Convert.ChangeType(a, m.GetParameters()[i].ParameterType)).ToArray();
                return m.Invoke(target, call);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Live && !mb.m_Destroyed)
                {
                    Call(mb, message, args);
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && mb.m_Live && !mb.m_Destroyed && Method(mb.GetType(), message, 0) != null)
                {
                    Call(mb, message);
                }
            }
        }

        static void RunStarts()
        {
            List<MonoBehaviour> due;
            while ((due = s_Behaviours.Where(mb => mb.m_Live && !mb.m_Started && !mb.m_Destroyed).ToList()).Count > 0)
            {
                foreach (MonoBehaviour mb in due)
                {
                    if (mb.m_Live && !mb.m_Started && !mb.m_Destroyed)
                    {
                        mb.m_Started = true;
                        if (Call(mb, "Start") is IEnumerator routine)
                        {
                            StartCoroutine(mb, routine, "Start");
                        }
                    }
                }
            }
        }

        static void MouseMessages()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Collider2D hit = ColliderAt(Input.mousePosition);
                s_MouseObject = hit != null ? hit.gameObject : null;
                SendTo(s_MouseObject, "OnMouseDown");
            }
            else if (Input.GetMouseButton(0))
            {
                SendTo(s_MouseObject, "OnMouseDrag");
            }
            if (Input.GetMouseButtonUp(0))
            {
                SendTo(s_MouseObject, "OnMouseUp");
                s_MouseObject = null;
            }
        }

        static void SendTo(GameObject go, string message)
        {
            if (go)
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (mb.m_Live)
                    {
                        Call(mb, message);
                    }
                }
            }
        }

        /// <summary>The enabled 2D collider under a screen point: the nearest to the camera (smallest z),
        /// among equals the last created.</summary>
        public static Collider2D ColliderAt(Vector3 screen)
        {
            Vector3 world = Camera.main != null ? Camera.main.ScreenToWorldPoint(screen) : screen;
            return FindObjects(typeof(Collider2D)).Cast<Collider2D>()
                .Where(c => c.enabled && c.bounds.Contains(world))
                .Select((c, i) => (c, i)).OrderBy(p => p.c.transform.position.z).ThenByDescending(p => p.i)
                .Select(p => p.c).FirstOrDefault();
        }

        static Vector3 ToScreen(Vector3 world) { return Camera.main != null ? Camera.main.WorldToScreenPoint(world) : world; }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null)
            {
                return null;
            }
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = mb, m_Routine = routine, m_Method = method };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            c.m_Frame = Time.frameCount;
            while (c.m_Stack.Count > 0)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (c.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    c.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Wait = y;
                if (y is WaitForSeconds w)
                {
                    c.m_Until = Time.time + w.m_Seconds;
                }
                return;
            }
            c.m_Done = true;
            foreach (Coroutine waiting in s_Coroutines.Where(x => x.m_Wait == c && !x.m_Done).ToList())
            {
                Resume(waiting);
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.m_Wait is WaitForEndOfFrame || endOfFrame)
            {
                return c.m_Wait is WaitForEndOfFrame && endOfFrame;
            }
            if (c.m_Frame == Time.frameCount)
            {
                return false;
            }
            switch (c.m_Wait)
            {
                case WaitForSeconds _: return Time.time >= c.m_Until - 1e-5f;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!c.m_Done && c.m_Owner.m_Destroyed)
                {
                    c.m_Done = true;
                }
                if (!c.m_Done && Ready(c, endOfFrame))
                {
                    Resume(c);
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in s_Coroutines.Where(c => c.m_Owner == (object)mb && which(c)).ToList())
            {
                c.m_Done = true;
            }
        }

        internal static void Invoke(MonoBehaviour mb, string method, float time, float rate)
        {
            s_Invokes.Add(new Invocation { Owner = mb, Method = method, Due = Time.time + time, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_Invokes.Where(i => i.Owner == (object)mb && (method == null || i.Method == method)).ToList().ForEach(i => i.Done = true);
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return s_Invokes.Any(i => !i.Done && i.Owner == (object)mb && (method == null || i.Method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (inv.Done || inv.Owner.m_Destroyed || Time.time < inv.Due - 1e-5f)
                {
                    continue;
                }
                if (inv.Rate < 0)
                {
                    inv.Done = true;
                }
                else
                {
                    inv.Due += Math.Max(inv.Rate, 1e-4f);
                }
                Call(inv.Owner, inv.Method);
            }
            s_Invokes.RemoveAll(i => i.Done);
        }

        // ---- scenes ----

        internal static void RequestScene(string name)
        {
            if (s_InFrame)
            {
                s_PendingScene = name;
            }
            else
            {
                LoadScene(name);
            }
        }

        internal static AsyncOperation RequestSceneAsync(string name)
        {
            s_PendingOp = new AsyncOperation { m_Scene = name };
            return s_PendingOp;
        }

        // ---- Instantiate and placeholders ----

        internal static Object Clone(Object original, Transform parent)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (!(original is GameObject) && !(original is Component))
            {
                var asset = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            BeginBuild();
            try
            {
                GameObject copy = CopyTree(src, parent, map);
                copy.name = src.name + "(Clone)";
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component c)
                    {
                        CopyFields(c, pair.Value, map, false);
                    }
                }
            }
            finally
            {
                EndBuild();
            }
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            List<Transform> children = src.transform.m_Children.Where(t => !t.m_Destroyed).ToList(); // before the copy may join them
            var dst = new GameObject(src.name);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.tag = src.tag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null)
            {
                dst.transform.m_Parent = parent;
                parent.m_Children.Add(dst.transform);
            }
            foreach (Component c in src.m_Components.Skip(1).Where(c => !c.m_Destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = dst;
                dst.m_Components.Add(n);
                map[c] = n;
                Added(n);
            }
            foreach (Transform child in children)
            {
                CopyTree(child.gameObject, dst.transform, map);
            }
            return dst;
        }

        static readonly Dictionary<Assembly, bool> s_GameAssemblies = new Dictionary<Assembly, bool>();

        /// <summary>The game's own assembly: there Unity copies only public or [SerializeField] fields.
        /// Stand-ins copy every field not marked [NonSerialized].</summary>
        static bool IsGame(Type t)
        {
            if (!s_GameAssemblies.TryGetValue(t.Assembly, out bool game))
            {
                s_GameAssemblies[t.Assembly] = game = t.Assembly.GetName().Name == "Game";
            }
            return game;
        }

        static bool Serialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool standIn = all || !IsGame(t);
                foreach (FieldInfo f in t.GetFields(Members))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || !standIn && !Serialized(f))
                    {
                        continue;
                    }
                    if (TryCopy(f.GetValue(src), map, standIn, out object v))
                    {
                        f.SetValue(dst, v);
                    }
                }
            }
        }

        /// <summary>The copy of a field value: references into the copied hierarchy point at the copies,
        /// arrays, lists and serializable objects are copied, other objects are not serialized.</summary>
        static bool TryCopy(object v, Dictionary<object, object> map, bool standIn, out object r)
        {
            r = v;
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return true;
            }
            if (map.TryGetValue(v, out object done))
            {
                r = done;
                return true;
            }
            if (v is Object)
            {
                return true;
            }
            Type t = v.GetType();
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = r = n;
                for (int i = 0; i < a.Length; i++)
                {
                    n.SetValue(TryCopy(a.GetValue(i), map, standIn, out object e) ? e : a.GetValue(i), i);
                }
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                map[v] = r = n;
                foreach (object e in (IList)v)
                {
                    n.Add(TryCopy(e, map, standIn, out object x) ? x : e);
                }
                return true;
            }
            if (v is Delegate d)
            {
                if (!standIn)
                {
                    return false;
                }
                r = Delegate.Combine(d.GetInvocationList().Select(x => x.Target != null && map.TryGetValue(x.Target, out object to) ? Delegate.CreateDelegate(d.GetType(), to, x.Method) : x).ToArray());
                return true;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System") || !standIn && !t.IsDefined(typeof(SerializableAttribute), false))
            {
                return false;
            }
            // constructed as the serializer does, so that fields it does not copy keep their initial values
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            map[v] = r = copy;
            CopyFields(v, copy, map, true);
            return true;
        }

        /// <summary>Gives each unset serialized reference field of a component a blank placeholder: a child
        /// object named after the field carrying that component (filled the same way, once per type along
        /// a path), or a blank asset; a Camera field gets the main camera when there is one.</summary>
        static void Fill(Component c, HashSet<Type> path)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Members))
                {
                    Type ft = f.FieldType;
                    if (!Serialized(f) || !typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract || ft == typeof(Object) || f.GetValue(c) is Object set && set
                        || s_Empty.Exists(e => (object)e.Key == c && e.Value == f.Name))
                    {
                        continue;
                    }
                    if (ft == typeof(Camera) && Camera.main != null)
                    {
                        f.SetValue(c, Camera.main);
                    }
                    else if (ft == typeof(GameObject) || ft == typeof(Transform) || ft == typeof(RectTransform))
                    {
                        GameObject go = Child(c, f.Name);
                        f.SetValue(c, ft == typeof(GameObject) ? go : (object)go.transform);
                    }
                    else if (typeof(Component).IsAssignableFrom(ft))
                    {
                        if (path.Contains(ft))
                        {
                            continue;
                        }
                        GameObject go = Child(c, f.Name);
                        f.SetValue(c, go.AddComponent(ft));
                        var deeper = new HashSet<Type>(path) { ft };
                        foreach (Component part in go.m_Components.ToList())
                        {
                            Fill(part, deeper);
                        }
                    }
                    else if (ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        var asset = (Object)Activator.CreateInstance(ft, true);
                        asset.name = f.Name;
                        f.SetValue(c, asset);
                    }
                }
            }
        }

        static GameObject Child(Component owner, string name)
        {
            var go = new GameObject(name);
            go.transform.m_Parent = owner.transform;
            owner.transform.m_Children.Add(go.transform);
            return go;
        }

        /// <summary>Prefab building (Resources): objects made meanwhile are assets that never run.</summary>
        internal static GameObject BuildPrefab(Func<GameObject> build)
        {
            s_BuildingPrefab++;
            try
            {
                GameObject root = build();
                foreach (Component c in root.InChildren(typeof(Component), true).ToList())
                {
                    Fill(c, new HashSet<Type> { c.GetType() });
                }
                return root;
            }
            finally
            {
                s_BuildingPrefab--;
            }
        }
    }
}
