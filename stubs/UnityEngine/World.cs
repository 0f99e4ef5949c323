// Stand-in for the Unity engine's player loop: the one world of objects, their callbacks, the
// frame, coroutines, Instantiate, Destroy and scene loading. The host (example/) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class World
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool building;
        static (int index, AsyncOperation op)? pendingLoad;

        /// <summary>The scenes in build order: a name and the code that builds its objects.</summary>
        public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();
        public static int ActiveScene { get; private set; } = -1;
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> Exceptions = new List<string>();
        public static bool Echo = true;

        /// <summary>Empties the world: no objects, no time, no scenes. The game's statics stay.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            objects.Clear(); coroutines.Clear(); pendingDestroys.Clear(); Scenes.Clear();
            Logs.Clear(); Exceptions.Clear(); Resources.registered.Clear();
            CnControls.CnInputManager.axes.Clear();
            LeanTween.tweens.Clear(); Physics.touching.Clear();
            pendingLoad = null; ActiveScene = -1;
            Time.timeScale = 1f; Time.time = 0; Time.frameCount = 0;
        }

        public static void Log(string message)
        {
            Logs.Add(message);
            if (Echo) Console.WriteLine(message);
        }

        static void LogException(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e.ToString());
            Log("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>Runs the build with no callbacks: for prefabs and for a scene's objects.</summary>
        public static void Build(Action build)
        {
            bool was = building; building = true;
            try { build(); } finally { building = was; }
        }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy);

        // ---- callbacks ----
        static MethodInfo Method(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
            return methods[(type, name, argc)] = m;
        }

        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            var m = Method(mb.GetType(), name, args.Length);
            if (m == null) return;
            try { m.Invoke(mb, args); } catch (Exception e) { LogException(e); }
        }

        /// <summary>Calls the named method on every awake script of the object, as SendMessage does.</summary>
        public static void Send(GameObject go, string name, params object[] args)
        {
            // A message with no matching method is skipped silently here, unlike Unity's
            // SendMessage, which by default logs an error when no script on the object receives
            // it.
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed && mb.awoken) Call(mb, name, args);
        }

        internal static void Wake(Component c)
        {
            if (building || !(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabledValue && !mb.onEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable"); }
        }

        internal static void Activate(GameObject go)
        {
            if (building) return;
            foreach (var c in go.components.ToList()) if (go.activeInHierarchy) Wake(c);
            foreach (var child in go.transform.children.ToList())
                if (child.parentValue == go.transform && child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            if (building) return;
            foreach (var child in go.transform.children.ToList()) if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
            coroutines.RemoveAll(co => co.owner.gameObject == go);
        }

        internal static void EnableChanged(MonoBehaviour mb)
        {
            if (building || !mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabledValue && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
            else if (!mb.enabledValue && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
        }

        internal static void Reparented(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (!now && wasActive) Deactivate(go);
        }

        static bool IsLive(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabledValue && mb.gameObject.activeInHierarchy;

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (Advance(co)) coroutines.Add(co);
            return co;
        }

        static bool Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            try
            {
                if (!co.routine.MoveNext()) return false;
                // Only WaitForSeconds delays here. Any other yielded value, a nested IEnumerator
                // or Coroutine included, resumes next frame, whereas Unity waits for a nested
                // routine to finish.
                co.resumeAt = Time.time + (co.routine.Current is WaitForSeconds w ? w.seconds : 0f);
                return true;
            }
            catch (Exception e) { LogException(e); return false; }
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine) =>
            coroutines.RemoveAll(co => co.owner == owner && (routine == null || co.routine == routine));

        // ---- the frame ----
        /// <summary>One frame: Start, Update, coroutines, LateUpdate, tweens, animation, navigation and
        /// physics, then the deferred destroys and a requested scene load.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;

            var scripts = Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in scripts) if (IsLive(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in scripts) if (IsLive(mb) && mb.started) Call(mb, "Update");
            foreach (var co in coroutines.ToList())
            {
                if (!coroutines.Contains(co) || co.lastFrame == Time.frameCount || Time.time + 1e-5f < co.resumeAt) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy || !Advance(co)) coroutines.Remove(co);
            }
            foreach (var mb in scripts) if (IsLive(mb) && mb.started) Call(mb, "LateUpdate");

            // These run once per frame after LateUpdate here, while Unity steps physics in the
            // fixed update before Update and evaluates animation before LateUpdate.
            Guard(LeanTween.Step);
            Guard(Animator.Step);
            Guard(AI.NavMeshAgent.Step);
            Guard(Physics.Step);

            foreach (var d in pendingDestroys.ToList())
                if (d.due <= Time.time + 1e-5f) { pendingDestroys.Remove(d); DestroyNow(d.obj); }
            objects.RemoveAll(g => g.destroyed);

            if (pendingLoad is var (index, op)) { pendingLoad = null; LoadNow(index); op.progress = 1f; }
        }

        static void Guard(Action a) { try { a(); } catch (Exception e) { LogException(e); } }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            pendingDestroys.Add((obj, t > 0 ? Time.time + t : float.MinValue));
        }

        public static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var g in go.Hierarchy(true).ToList())
                {
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) if (mb.awoken) Call(mb, "OnDestroy");
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                }
                go.transform.parentValue?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                    StopCoroutines(mb, null);
                }
                // Any component is removed here, Transform included, while Unity refuses to
                // destroy a Transform and logs an error.
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        // ---- scenes ----
        internal static AsyncOperation RequestLoad(int index)
        {
            var op = new AsyncOperation();
            if (index < 0 || index >= Scenes.Count) { Debug.LogError("Scene " + index + " is not in the build."); return op; }
            pendingLoad = (index, op);
            return op;
        }

        /// <summary>Destroys every object not kept across loads, builds the scene, then wakes its objects.</summary>
        public static void LoadNow(int index)
        {
            foreach (var go in objects.Where(g => g.transform.parentValue == null && !g.dontDestroy && !g.destroyed).ToList()) DestroyNow(go);
            objects.RemoveAll(g => g.destroyed);
            ActiveScene = index;
            int before = objects.Count;
            Build(Scenes[index].build);
            foreach (var root in objects.Skip(before).Where(g => g.transform.parentValue == null).ToList())
                if (root.activeSelf && !root.destroyed) Activate(root);
        }

        // ---- instantiate ----
        static readonly object Skip = new object();

        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and Components can be cloned here, while Unity's Instantiate also
            // copies other Objects such as a ScriptableObject or a Material.
            if (src == null) throw new ArgumentException("Instantiate needs a GameObject or a Component");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(src, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc) CopyFields(sc, pair.Value, map);
            copy.name = src.name + "(Clone)";
            copy.transform.localPosition = position ?? src.transform.position;
            copy.transform.localRotation = rotation ?? src.transform.rotation;
            if (copy.activeSelf && !building) Activate(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, activeSelfValue = src.activeSelfValue };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.owner = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentValue = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static bool IsStub(Type t) => t.Assembly == typeof(World).Assembly;

        /// <summary>Copies what Unity serializes: public and [SerializeField] fields of the game's
        /// scripts (every field of a stand-in), pointing references inside the clone at the clones.</summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool stub = IsStub(t);
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!stub && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    var v = CopyValue(f.GetValue(src), map, stub);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, bool stub)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, stub), i);
                    return arr;
            }
            var type = v.GetType();
            if (type.IsValueType) return v;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(CopyValue(item, map, stub));
                return list;
            }
            if (stub) return v;
            if (type.IsSerializable && !IsStub(type) && type.Assembly != typeof(object).Assembly)
            {
                var n = Activator.CreateInstance(type);
                CopyFields(v, n, map);
                return n;
            }
            return Skip;
        }
    }

    /// <summary>
    /// Only progress is kept, and it is set to 1 once the load runs; Unity's AsyncOperation also
    /// has isDone, allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation
    {
        public float progress;
    }
}
