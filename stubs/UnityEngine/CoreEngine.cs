// Stand-in for the Unity engine (UnityEngine): the frame loop, lifecycle messages, cloning and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The engine's own part: the host builds scenes through it and runs its frames.</summary>
    public static class Engine
    {
        public const float FrameStep = 1f / 30f;
        internal static readonly List<GameObject> Live = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> Invokes = new List<PendingInvoke>();
        static readonly List<Behaviour> running = new List<Behaviour>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string activeScene = "", pendingScene;
        internal static AsyncOperation pendingOperation;
        static int building;

        public static bool QuitRequested { get; private set; }
        /// <summary>Exceptions the scripts threw (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal class PendingInvoke { public MonoBehaviour owner; public string method; public float at, repeat; }

        public static void Quit() { QuitRequested = true; }
        public static void RegisterScene(string name, Action build) { builders[name] = build; }
        /// <summary>The root objects of the loaded scenes, inactive ones too.</summary>
        public static GameObject[] SceneRoots() { return Live.Where(g => g.transform.parentT == null && !g.isPrefab).ToArray(); }

        /// <summary>Makes a prefab: a game object held outside every scene, which runs no lifecycle.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.isPrefab = true;
            return go;
        }

        /// <summary>Runs code that builds objects as a scene file holds them: their Awake/OnEnable wait until it ends.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0) foreach (var go in Live.ToArray()) if (go.transform.parentT == null) Refresh(go);
        }

        /// <summary>Loads a scene at once: every object not kept by DontDestroyOnLoad goes, then its builder runs.</summary>
        public static void LoadSceneNow(string name)
        {
            if (!builders.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' is not registered."); return; }
            foreach (var go in Live.ToArray())
                if (go.transform.parentT == null && !go.keepOnLoad && !go.isPrefab) DestroyNow(go);
            activeScene = name;
            Time.timeSinceLevelLoad = 0f;
            Build(build);
        }

        /// <summary>Ends everything: every object (kept ones and prefabs too), queue and clock.</summary>
        public static void Reset()
        {
            foreach (var go in Live.ToArray()) if (go.transform.parentT == null) DestroyNow(go);
            Live.Clear(); Coroutines.Clear(); Invokes.Clear(); running.Clear(); destroyQueue.Clear(); Exceptions.Clear();
            pendingScene = null; pendingOperation = null; activeScene = ""; QuitRequested = false;
            Input.Internal_Reset();
            Time.timeScale = 1f; Time.time = Time.unscaledTime = Time.timeSinceLevelLoad = 0f; Time.frameCount = 0;
        }

        /// <summary>One frame, in Unity's order.</summary>
        public static void Step()
        {
            Time.frameCount++;
            // deltaTime is always the fixed FrameStep times timeScale (1/30 s at scale 1), where
            // Unity measures the real frame time; unscaledTime likewise advances by exactly
            // FrameStep each Step.
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.unscaledTime += FrameStep;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Input.Internal_BeginFrame();
            // Physics is stepped once per frame by the scaled delta, whereas Unity steps it at the
            // fixed timestep, zero or more times per frame.
            Physics2D.Internal_Step(Time.deltaTime);
            for (var pending = running.Where(b => !b.started).ToList(); pending.Count > 0; pending = running.Where(b => !b.started).ToList())
                foreach (var b in pending)
                {
                    if (!b.running) continue; // deactivated by an earlier Start: its Start waits until it is active again
                    b.started = true;
                    Call(b, "Start");
                }
            Broadcast("Update");
            RunCoroutines(false);
            foreach (var inv in Invokes.ToArray())
            {
                if (!Invokes.Contains(inv) || Time.time < inv.at) continue;
                if (!inv.owner) { Invokes.Remove(inv); continue; }
                if (inv.repeat > 0) inv.at += inv.repeat; else Invokes.Remove(inv);
                // Through Call a method name that is not found is skipped silently, whereas Unity
                // logs an error when an Invoke names a missing method.
                Call(inv.owner, inv.method);
            }
            Broadcast("LateUpdate");
            RunCoroutines(true);
            if (pendingOperation != null)
            {
                var op = pendingOperation;
                // Load progress is made up here, 0.3 per Step capped at 0.9: from 0 it reads 0.3,
                // 0.6, then 0.9 on the third Step, which with allowSceneActivation also sets
                // isDone and loads the scene at the end of that Step; Unity's progress follows the
                // real loading.
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f && op.allowSceneActivation) { pendingOperation = null; pendingScene = op.scene; op.isDone = true; op.progress = 1f; }
            }
            foreach (var d in destroyQueue.ToArray())
                if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadSceneNow(s); }
            Input.Internal_EndFrame();
        }

        static void Broadcast(string message)
        {
            foreach (var b in running.ToArray())
                if (b.running && b.started && !b.destroyed) Call(b, message);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in Coroutines.ToArray())
            {
                if (!co.done && (!co.owner || !co.owner.gameObject.activeInHierarchy)) co.done = true;
                if (co.Ready(endOfFrame)) co.Advance();
            }
            Coroutines.RemoveAll(c => c.done);
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e);
            Debug.LogError(e.ToString());
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message by name, private ones too; an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(Behaviour target, string name, object arg = null)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (Exception e) { Report(e); }
        }

        /// <summary>Brings the behaviours of an object and its children in line with their active and enabled state.</summary>
        internal static void Refresh(GameObject go)
        {
            if (building > 0 || go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is Behaviour b) || b.destroyed) continue;
                if (active && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
                bool run = active && b.enabled && !b.destroyed && go.activeInHierarchy;
                if (run && !b.running) { b.running = true; running.Add(b); Call(b, "OnEnable"); }
                else if (!run && b.running) { b.running = false; running.Remove(b); Call(b, "OnDisable"); }
            }
            foreach (var child in go.transform.children.ToArray()) Refresh(child.go);
        }

        internal static void ScheduleDestroy(Object obj, float delay) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.go);
                foreach (var c in go.components.ToArray()) DestroyNow(c);
                go.destroyed = true;
                go.transform.parentT?.children.Remove(go.transform);
                Live.Remove(go);
            }
            else if (obj is Component c)
            {
                // Here a Transform is only flagged destroyed and stays on its object, whereas
                // Unity refuses to destroy a Transform and logs an error.
                if (c is Transform) { c.destroyed = true; return; }
                if (c is Behaviour b)
                {
                    if (b.running) { b.running = false; running.Remove(b); Call(b, "OnDisable"); }
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.go.components.Remove(c);
                Coroutines.ForEach(co => { if (co.owner == c) co.done = true; });
                Invokes.RemoveAll(i => i.owner == c);
            }
            else obj.destroyed = true;
        }

        // ---- serialization: Unity's defaults for a new component, and Instantiate's copy ----

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Engine).Assembly; }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (IsEngineType(t) || (f.IsPublic && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField))) yield return f;
                }
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray
                && (t.IsDefined(typeof(SerializableAttribute), false) || typeof(UnityEventBase).IsAssignableFrom(t))
                && !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        internal static void ApplyDefaults(object target, int depth = 0)
        {
            // Nested serializable classes get defaults only down to depth 7 here, while Unity's
            // serializer goes to depth 10.
            if (depth > 7 || IsEngineType(target.GetType())) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (IsSerializableClass(t)) { value = Activator.CreateInstance(t, true); ApplyDefaults(value, depth + 1); }
                if (value != null) f.SetValue(target, value);
            }
        }

        internal static Object Clone(Object original)
        {
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            building++;
            GameObject clone;
            try
            {
                clone = CopyTree(sourceGo, map);
                clone.name = sourceGo.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform))
                        foreach (var f in SerializedFields(c.GetType())) f.SetValue(pair.Value, CopyValue(f.GetValue(c), map, 0));
            }
            finally { building--; }
            Refresh(clone);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.active = source.active;
            map[source] = go;
            var st = (RectTransform)source.transform; var t = (RectTransform)go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            t.sizeDelta = st.sizeDelta; t.pivot = st.pivot;
            map[st] = t;
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var cc = CopyTree(child.go, map);
                cc.transform.parentT = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return arr;
                // The listeners added by AddListener are copied to the clone here, retargeted when
                // their target object was copied too; Unity's Instantiate keeps only persistent
                // listeners and drops runtime ones.
                case UnityEventBase e: return e.CopyWith(d => d.Target is Object target && map.TryGetValue(target, out var to) ? Delegate.CreateDelegate(d.GetType(), to, d.Method) : d);
            }
            var type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map, depth));
                return list;
            }
            // Nested serializable classes are copied only below depth 7 here, past which the
            // reference is shared with the original; Unity's serializer goes to depth 10.
            if (depth < 7 && IsSerializableClass(type) && !IsEngineType(type))
            {
                var copy = Activator.CreateInstance(type, true);
                foreach (var f in SerializedFields(type)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            // Any other value is handed over as is, so a public or marked field of a type Unity
            // does not serialize, such as a Dictionary, ends up shared by original and clone,
            // where in Unity the clone keeps what its own field initializer made.
            return value;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.pendingOperation = new AsyncOperation { scene = sceneName };
        }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> calls = new List<Delegate>();
        internal UnityEventBase CopyWith(Func<Delegate, Delegate> rebind)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(rebind).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { calls.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in calls.ToArray()) c(arg0, arg1); }
    }
}
