// Stand-in for the Unity engine's player loop: scene objects, messages, coroutines, Invoke, Time,
// scene loading and Instantiate/Destroy, plus EngineHost, the part the host program drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the host program (Unity's part) uses to run the engine.</summary>
    public static partial class EngineHost
    {
        /// <summary>Length of one frame run by Step().</summary>
        public const float FrameTime = 1f / 60f;
        /// <summary>Builds the objects of the named scene; called by a scene load after the old scene is cleared.</summary>
        public static Action<string> SceneBuilder { get; set; }
        /// <summary>Set once the game called Application.Quit.</summary>
        public static bool QuitRequested => Engine.quitRequested;
        /// <summary>The scene loaded last.</summary>
        public static string SceneName => Engine.sceneName;
        /// <summary>The live root objects (this scene's and the DontDestroyOnLoad ones), in creation order.</summary>
        public static GameObject[] Roots => Engine.Roots();

        /// <summary>Resets every engine state (objects, time, input, prefs cache, quit flag) and sets the persistent data
        /// folder; the device id becomes one derived from the machine, the user and that folder.</summary>
        public static void Configure(string persistentDataPath)
        {
            foreach (var go in Engine.objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            Engine.Reset();
            Application.persistentDataPath = persistentDataPath;
            System.IO.Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.prefs = null;
            Resources.cache.Clear();
            RenderTexture.active = null;
            Input.Reset();
            SystemInfo.deviceUniqueIdentifier = SystemInfo.DefaultDeviceId(persistentDataPath);
            Networking.NetworkServer.active = Networking.NetworkClient.active = false;
        }

        /// <summary>Loads a scene now: clears the current one and calls SceneBuilder.</summary>
        public static void LoadScene(string name) => Engine.LoadScene(name);
        /// <summary>Runs one frame of FrameTime seconds.</summary>
        public static void Step() => Engine.Step(FrameTime);
        /// <summary>Holds a key down (true) or releases it (false); seen from the next frame.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) Input.held.Add(key); else Input.held.Remove(key); }
        /// <summary>The device id SystemInfo reports (two players on one machine need two ids).</summary>
        public static void SetDeviceId(string id) => SystemInfo.deviceUniqueIdentifier = id;
        /// <summary>Takes an object out of the scene and keeps it as a prefab asset (as a scene's prefab reference is).</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (var t in go.transform.Tree()) { t.gameObject.isAsset = true; Engine.objects.Remove(t.gameObject); }
            return go;
        }
    }

    internal static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
        static List<(Object obj, double at)> toDestroy = new List<(Object, double)>();
        static List<AsyncOperation> loadOps = new List<AsyncOperation>();
        internal static List<string> sceneNames = new List<string>();
        internal static List<Action> afterLoad = new List<Action>();
        internal static string sceneName, pendingScene;
        internal static bool quitRequested, inFixed;
        internal static int suspend, frame;
        internal static double time, fixedTime, unscaledTime;
        internal static float deltaTime, timeScale = 1f;

        internal static void Reset()
        {
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); loadOps.Clear();
            sceneNames.Clear(); afterLoad.Clear(); sceneName = pendingScene = null;
            quitRequested = inFixed = false; suspend = frame = 0;
            time = fixedTime = unscaledTime = 0; deltaTime = 0; timeScale = 1f;
            Physics2DWorld.Reset();
        }

        internal static GameObject[] Roots() => objects.Where(o => !o.destroyed && o.transform.parent == null).ToArray();

        // ---- creation and serialized defaults
        internal static object Create(Type type)
        {
            var o = Activator.CreateInstance(type, true);
            foreach (var f in Fields(type).kept)
            {
                if (f.GetValue(o) != null) continue;
                var ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(o, "");
                else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
            }
            return o;
        }

        // Per type, its fields and its bases' up to Object: those Unity keeps, and those a copy takes (the kept ones
        // and the engine's own state); found once per type.
        static Dictionary<Type, (FieldInfo[] kept, FieldInfo[] copied)> fieldSets = new Dictionary<Type, (FieldInfo[], FieldInfo[])>();
        static (FieldInfo[] kept, FieldInfo[] copied) Fields(Type type)
        {
            if (fieldSets.TryGetValue(type, out var sets)) return sets;
            var all = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                all.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fieldSets[type] = (all.Where(Serialized).ToArray(), all.Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly
                && (f.DeclaringType.Assembly == typeof(Object).Assembly || Serialized(f))).ToArray());
        }

        // A field Unity keeps: public or [SerializeField], of a type it can store.
        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Storable(f.FieldType);

        static bool Storable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)
            || (t.IsValueType && t.Namespace == typeof(Object).Namespace) || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
            || (t.IsArray && t.GetArrayRank() == 1 && Storable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Storable(t.GetGenericArguments()[0]));

        internal static void OnAdded(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            Physics2DWorld.OnAdded(c);
            if (c is Behaviour b && suspend == 0 && !c.owner.isAsset) Sync(b);
        }

        // ---- activation: Awake, OnEnable, OnDisable as objects and components turn on and off
        internal static void Refresh(GameObject go)
        {
            if (suspend > 0 || go.isAsset || go.destroyed) return;
            foreach (var t in go.transform.Tree())
                foreach (var c in t.gameObject.components.ToArray())
                    if (c is Behaviour b && !b.destroyed) Sync(b);
        }

        static void Sync(Behaviour b)
        {
            var go = b.owner;
            if (go.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                Message(b, "Awake");
            }
            bool on = !b.destroyed && b.isEnabled && go.activeInHierarchy;
            if (on && !b.enabledCalled) { b.enabledCalled = true; Message(b, "OnEnable"); }
            else if (!on) Disable(b);
            if (!go.activeInHierarchy && b is MonoBehaviour mb) StopCoroutines(mb, c => true);
        }

        // ---- messages by reflection
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == argc);
            return methods[(type, name, argc)] = m;
        }

        internal static bool Message(Component c, string name) => Call(c, name, null, false);

        // Calls a method by name (argument optional, as SendMessage does); an exception is logged and the loop goes on.
        internal static bool Call(Component c, string name, object arg, bool hasArg)
        {
            var m = hasArg ? FindMethod(c.GetType(), name, 1) : null;
            var args = m != null ? new[] { arg } : null;
            m ??= FindMethod(c.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        // ---- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) { Debug.LogError("Coroutine '" + name + "' couldn't be started: routine is null"); return null; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = name };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) Finish(co);
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.frame = frame;
                if (y is WaitForSeconds w) co.until = time + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && which(c)).ToArray()) Finish(co);
        }

        static bool Ready(Coroutine co)
        {
            if (co.frame >= frame) return false;
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return time >= co.until;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
                if (!co.done && (endOfFrame ? co.wait is WaitForEndOfFrame : Ready(co))) Advance(co);
        }

        // ---- Invoke / InvokeRepeating (scaled time)
        internal class InvokeEntry { public MonoBehaviour owner; public string method; public double at; public float rate; }
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate) =>
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = time + delay, rate = rate });

        static void RunInvokes()
        {
            foreach (var e in invokes.ToArray())
            {
                if (!invokes.Contains(e) || time < e.at) continue;
                if (e.rate > 0) e.at += e.rate; else invokes.Remove(e);
                if (!e.owner.destroyed && !Message(e.owner, e.method))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        // ---- the frame
        static void ForEachLive(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Message(b, message);
        }

        static void RunStarts()
        {
            foreach (var b in behaviours.ToArray())
                if (!b.started && !b.destroyed && b.enabledCalled && b.isActiveAndEnabled) { b.started = true; Message(b, "Start"); }
        }

        internal static void Step(float dt)
        {
            frame++;
            Input.BeginFrame();
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            RunStarts();
            // The loop runs as many fixed steps as scaled time allows, with no cap. Unity limits
            // how far fixed time may catch up in one frame through Time.maximumDeltaTime. With a
            // large timeScale, one frame here can run many more FixedUpdate calls than Unity
            // would.
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-9)
            {
                fixedTime += Time.fixedDeltaTime;
                inFixed = true;
                ForEachLive("FixedUpdate");
                Physics2DWorld.Simulate(Time.fixedDeltaTime);
                inFixed = false;
            }
            RunStarts();
            ForEachLive("Update");
            RunInvokes();
            RunCoroutines(false);
            ForEachLive("LateUpdate");
            RunCoroutines(true);
            foreach (var d in toDestroy.Where(d => d.at <= time).ToArray()) { toDestroy.Remove(d); DestroyNow(d.obj); }
            if (pendingScene != null) LoadScene(pendingScene);
        }

        // ---- scenes
        internal static AsyncOperation RequestLoad(string name)
        {
            pendingScene = name;
            var op = new AsyncOperation();
            loadOps.Add(op);
            return op;
        }

        internal static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (var root in Roots().Where(r => !r.keepOnLoad)) DestroyNow(root);
            toDestroy.RemoveAll(d => d.obj.destroyed);
            sceneName = name;
            if (!sceneNames.Contains(name)) sceneNames.Add(name);
            suspend++;
            try { EngineHost.SceneBuilder?.Invoke(name); }
            catch (Exception e) { Debug.LogException(e); }
            finally { suspend--; }
            foreach (var root in Roots()) Refresh(root);
            foreach (var a in afterLoad.ToArray()) a();
            afterLoad.Clear();
            foreach (var op in loadOps) op.isDone = true;
            loadOps.Clear();
        }

        // ---- Destroy
        internal static void Destroy(Object obj, float delay)
        {
            if (obj) toDestroy.Add((obj, delay > 0 ? time + delay : double.MinValue));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var tree = go.transform.Tree().ToArray();
                    foreach (var b in tree.SelectMany(t => t.gameObject.components).OfType<Behaviour>().ToArray()) Disable(b);
                    foreach (var t in tree)
                    {
                        foreach (var c in t.gameObject.components.ToArray()) Forget(c);
                        t.gameObject.destroyed = true;
                        objects.Remove(t.gameObject);
                    }
                    go.transform.parentT?.children.Remove(go.transform);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is Behaviour cb) Disable(cb);
                    Forget(c);
                    c.owner.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void Disable(Behaviour b)
        {
            if (b.enabledCalled) { b.enabledCalled = false; Message(b, "OnDisable"); }
        }

        // OnDestroy (if awoken), then the component leaves the loop.
        static void Forget(Component c)
        {
            if (c is Behaviour b && b.awoken) Message(b, "OnDestroy");
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                StopCoroutines(mb, x => true);
                invokes.RemoveAll(i => i.owner == mb);
            }
        }

        // ---- Instantiate: copies the object tree and its components' serialized fields, references inside the tree remapped
        internal static Object Clone(Object original, Action<Transform> place = null)
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            // An original that is neither a GameObject nor a Component, such as a
            // ScriptableObject, is handed back as the same object. Unity's Instantiate returns a
            // new copy of it.
            if (src == null) return original;
            var map = new Dictionary<Object, Object>();
            suspend++;
            GameObject copy;
            try
            {
                copy = CloneTree(src.transform, null, map);
                copy.name = src.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
                copy.transform.localPosition = src.transform.position;
                place?.Invoke(copy.transform);
            }
            finally { suspend--; }
            Refresh(copy);
            return map.TryGetValue(original, out var result) ? result : copy;
        }

        static GameObject CloneTree(Transform t, Transform parent, Dictionary<Object, Object> map)
        {
            var src = t.gameObject;
            var go = new GameObject(src.name) { tag = src.tag };
            go.active = src.active;
            map[src] = go;
            foreach (var c in src.components.Where(c => !c.destroyed))
            {
                Component cc;
                if (c is Transform) cc = go.AddComponent(c.GetType());
                else { cc = (Component)Create(c.GetType()); go.Attach(cc); OnAdded(cc); }
                if (c is Behaviour b) ((Behaviour)cc).isEnabled = b.isEnabled;
                map[c] = cc;
            }
            if (parent != null) { go.transform.parentT = parent; parent.children.Add(go.transform); }
            foreach (var child in t.children.ToArray()) CloneTree(child, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()).copied) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Events.UnityEventBase ev:
                    var ne = (Events.UnityEventBase)Activator.CreateInstance(ev.GetType());
                    foreach (var d in ev.calls)
                        ne.calls.Add(d.Target is Object t && map.TryGetValue(t, out var nt) ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : d);
                    return ne;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Remap(x, map));
                    return nl;
                default: return v;
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Only isDone is kept; Unity's AsyncOperation also has progress, priority,
        /// allowSceneActivation and a completed event. A load requested during a frame is marked
        /// done when Step loads the scene at that frame's end.
        /// </summary>
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float time => (float)(Engine.inFixed ? Engine.fixedTime : Engine.time);
        public static float deltaTime => Engine.inFixed ? fixedDeltaTime : Engine.deltaTime;
        public static float unscaledTime => (float)Engine.unscaledTime;
        /// <summary>
        /// This is the sum of frame lengths stepped so far, not wall-clock time as in Unity. It
        /// moves in FrameTime steps and stands still between Step calls.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.unscaledTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale
        {
            get => Engine.timeScale;
            // Only negative values are refused. Unity also refuses values above its upper limit of
            // 100, while here any larger value is accepted.
            set { if (value < 0) Debug.LogError("Time.timeScale is out of range."); else Engine.timeScale = value; }
        }
    }
}
