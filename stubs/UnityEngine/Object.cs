// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and the attributes the scripts use. Plain C#, driven by World's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    /// <summary>
    /// The tooltip text is dropped in this stub, while Unity's TooltipAttribute keeps it in its
    /// tooltip field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    public class Object
    {
        public string name;
        [NonSerialized] internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other == null ? destroyed : ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => World.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => World.Clone(original, position, rotation);
        public static void Destroy(Object obj, float t = 0f) => World.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target) => World.DontDestroyOnLoad(target);
        public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() => World.Live().SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool dontDestroy;
        public string tag = "Untagged";

        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            World.Register(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (destroyed || value == activeSelfValue) return;
            bool parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
            activeSelfValue = value;
            if (!parentActive) return;
            if (value) World.Activate(this); else World.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) World.Wake(c);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Hierarchy(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        /// <summary>This object and its descendants, depth first; inactive ones only when asked.</summary>
        internal IEnumerable<GameObject> Hierarchy(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToList())
                foreach (var g in child.gameObject.Hierarchy(includeInactive)) yield return g;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner.transform;
        public new string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public override string ToString() => owner?.name;
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb) World.EnableChanged(mb);
            }
        }
        public bool isActiveAndEnabled => enabledValue && !destroyed && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine) => World.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => World.StopCoroutines(this, routine);
        public void StopCoroutine(Coroutine routine) => World.StopCoroutines(this, routine?.routine);
        public void StopAllCoroutines() => World.StopCoroutines(this, null);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int lastFrame;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Resources
    {
        /// <summary>
        /// Load finds only what was handed to Register, a method Unity's Resources class lacks;
        /// Unity reads assets from the project's Resources folders.
        /// </summary>
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        /// <summary>Registers what the host keeps under a Resources path.</summary>
        public static void Register(string path, Object asset) => registered[path] = asset;
        public static Object Load(string path) => registered.TryGetValue(path, out var o) ? o : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public static class Debug
    {
        public static void Log(object message) => World.Log(message?.ToString());
        public static void LogError(object message) => World.Log("Error: " + message);
    }

    public static class Time
    {
        public const float FrameTime = 1f / 30f;
        public static float timeScale = 1f;
        /// <summary>
        /// Every frame lasts FrameTime, 1/30 of a second, scaled by timeScale; in Unity deltaTime
        /// is measured each frame and varies with the real frame rate.
        /// </summary>
        public static float deltaTime => FrameTime * timeScale;
        public static float unscaledDeltaTime => FrameTime;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// Only stored here, so the frame length stays Time.FrameTime whatever value is set; Unity
        /// uses it to pace its frames.
        /// </summary>
        public static int targetFrameRate;
        public static bool runInBackground;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static bool fullScreen;
        /// <summary>
        /// Only the static fields change in this stub; Unity resizes the window or display.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    /// <summary>Kept in a file, named by the PLAYERPREFS_FILE setting, so it outlives the run.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string p && p.Length > 0
            ? p : System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".twin-stick-shooter.prefs");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, string>();
                    if (System.IO.File.Exists(loadedFrom))
                        foreach (var line in System.IO.File.ReadAllLines(loadedFrom))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return values;
            }
        }

        /// <summary>
        /// Each Set rewrites the whole file at once; Unity keeps changes in memory until
        /// PlayerPrefs.Save or a normal quit, and this stub has no Save, DeleteKey or string
        /// getters and setters.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            System.IO.File.WriteAllLines(loadedFrom, values.Select(kv => kv.Key + "\t" + kv.Value));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
    }
}
