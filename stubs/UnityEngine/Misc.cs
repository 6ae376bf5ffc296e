// Stand-in for the Unity engine (UnityEngine): logging, application, prefs, resources, assets, renderers, audio source and animator.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }
    public enum SystemLanguage { English, Korean }

    public static class Application
    {
        /// <summary>What systemLanguage answers; the host may set it.</summary>
        public static SystemLanguage Internal_SystemLanguage = SystemLanguage.English;
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return Internal_SystemLanguage; } }
        public static void Quit() { Engine.Quit(); }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static float dpi = 320f;
    }

    /// <summary>Kept in memory; Save writes them as one JSON file into the folder the host sets.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
        static Store store = new Store();
        static string folder;

        /// <summary>Sets the folder that Save writes to and loads the prefs saved there (none if there is no file).</summary>
        public static void SetFolder(string path)
        {
            folder = path;
            string file = Path.Combine(path, FileName);
            store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), options) : new Store();
        }
        public static void Save()
        {
            if (folder == null) return;
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, FileName), JsonSerializer.Serialize(store, options));
        }

        public static void DeleteKey(string key) { store.Ints.Remove(key); store.Floats.Remove(key); store.Strings.Remove(key); }

        public static void SetInt(string key, int value) { DeleteKey(key); store.Ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); store.Floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); store.Strings[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return store.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return store.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return store.Strings.TryGetValue(key, out string v) ? v : defaultValue; }
    }

    /// <summary>Objects the host registers (as the asset database holds them), else text files under Resources/ beside the program.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>Registers an asset at a path without extension (e.g. "PetAni/Pet0"); an unnamed one takes the path's last part.</summary>
        public static void Register(string path, Object obj)
        {
            if (string.IsNullOrEmpty(obj.name)) obj.name = Path.GetFileName(path);
            registered[path] = obj;
        }

        public static Object Load(string path)
        {
            if (registered.TryGetValue(path, out Object obj)) return obj;
            foreach (string ext in new[] { ".json", ".txt", ".bytes" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        /// <summary>The registered objects of type T at that path or under it as a folder.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return registered.Where(p => p.Key == path || p.Key.StartsWith(path + "/")).Select(p => p.Value).OfType<T>().ToArray();
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class Sprite : Object
    {
        Sprite() { }
        public static Sprite Create(string name) { return new Sprite { name = name }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; mainTextureOffset = source.mainTextureOffset; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder;
        public Material sharedMaterial;
        [NonSerialized] Material instance;
        /// <summary>Like Unity, the first read makes this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (instance == null) instance = sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                return instance;
            }
            set { instance = sharedMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public Vector2 size = Vector2.one;
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public float pitch = 1f;
        [NonSerialized] bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public enum RenderMode { ScreenSpaceOverlay, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public float scaleFactor = 1f;
    }

    /// <summary>Named states with their behaviours; the host builds one per controller asset. The first state added is the default.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal readonly Dictionary<string, StateMachineBehaviour[]> states = new Dictionary<string, StateMachineBehaviour[]>();
        internal string defaultState;
        public RuntimeAnimatorController(string name) { this.name = name; }
        public RuntimeAnimatorController AddState(string stateName, params StateMachineBehaviour[] behaviours)
        {
            if (defaultState == null) defaultState = stateName;
            states[stateName] = behaviours;
            return this;
        }
    }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        internal StateMachineBehaviour CloneForAnimator() { return (StateMachineBehaviour)MemberwiseClone(); }
    }

    public struct AnimatorStateInfo
    {
        readonly string stateName;
        internal AnimatorStateInfo(string stateName, float time) { this.stateName = stateName; normalizedTime = time; }
        /// <summary>Seconds in the state (every state lasts one second).</summary>
        public float normalizedTime { get; }
        public bool IsName(string name) { return name == stateName; }
    }

    /// <summary>
    /// Remembers triggers (parameters are not kept). On its next Update a trigger named like a state of the controller (or Play) leaves
    /// the current state and enters that one; each Update then calls OnStateUpdate of the current state's behaviours.
    /// </summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        [NonSerialized] List<string> triggers = new List<string>();
        [NonSerialized] Dictionary<string, StateMachineBehaviour[]> behaviours = new Dictionary<string, StateMachineBehaviour[]>();
        [NonSerialized] RuntimeAnimatorController bound;
        [NonSerialized] string state, playRequest;
        [NonSerialized] float stateTime;

        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
        public void SetInteger(string name, int value) { }
        public void Play(string stateName) { playRequest = stateName; }
        /// <summary>Back to the controller's default state on the next Update.</summary>
        public void Rebind() { state = playRequest = null; triggers.Clear(); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state, stateTime); }

        void Update()
        {
            RuntimeAnimatorController c = runtimeAnimatorController;
            if (!ReferenceEquals(c, bound)) { bound = c; behaviours.Clear(); state = null; }
            if (c == null) return;
            string next = playRequest != null && c.states.ContainsKey(playRequest) ? playRequest : null;
            bool restart = next != null;
            playRequest = null;
            if (next == null) next = state == null ? c.defaultState : triggers.Find(t => c.states.ContainsKey(t));
            if (next != null)
            {
                triggers.Remove(next);
                if (next != state || restart) Enter(next);
            }
            if (state == null) return;
            stateTime += Time.deltaTime * speed;
            foreach (StateMachineBehaviour b in Behaviours(state)) b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
        }

        void Enter(string next)
        {
            if (state != null) foreach (StateMachineBehaviour b in Behaviours(state)) b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
            state = next;
            stateTime = 0f;
            foreach (StateMachineBehaviour b in Behaviours(state)) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }

        // The controller is a shared asset, so each animator works on its own copies of the behaviours.
        StateMachineBehaviour[] Behaviours(string stateName)
        {
            if (!behaviours.TryGetValue(stateName, out StateMachineBehaviour[] list))
                behaviours[stateName] = list = Array.ConvertAll(bound.states[stateName], b => b.CloneForAnimator());
            return list;
        }
    }
}
