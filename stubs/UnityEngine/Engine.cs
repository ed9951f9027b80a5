// Stand-in for the Unity engine's player loop and services: the frame step the host drives
// (Start, Update, Invoke, coroutines, physics, end of frame, destroys, scene loads), Time, Input fed
// by the host, Screen, Application, Debug, PlayerPrefs (a file under persistentDataPath),
// JsonUtility and SceneManager. Engine's public members are the host calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Builds a scene by name; SceneManager.LoadScene asks it at the end of the frame.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Exceptions thrown by scripts; the engine logs them and carries on, as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        class Pending { public MonoBehaviour target; public string method; public float due; public long seq; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int quiet;
        static long seq;
        static string pendingScene;

        internal static Vector3 pointer, requestedPointer;
        internal static bool held, down, up, requestedHeld;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), pendingKeys = new HashSet<KeyCode>();

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            bool was = held;
            held = requestedHeld;
            down = held && !was;
            up = !held && was;
            pointer = requestedPointer;
            keysDown = pendingKeys;
            pendingKeys = new HashSet<KeyCode>();

            RunStarts();
            foreach (var mb in behaviours.ToList())
                if (!mb.destroyed && mb.live && mb.started) Send(mb, "Update");
            foreach (var p in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ThenBy(i => i.seq).ToList())
            {
                if (!invokes.Remove(p) || p.target.destroyed) continue;
                Call(p.target, p.method);
            }
            foreach (var c in coroutines.ToList())
                if (!c.done && !c.endOfFrame && Time.frameCount >= c.resumeFrame && Time.time >= c.wakeTime) Advance(c);
            RunStarts();
            Physics2D.Simulate(Time.deltaTime);
            foreach (var c in coroutines.Where(c => c.endOfFrame && !c.done).ToList())
            {
                c.endOfFrame = false;
                Advance(c);
            }
            foreach (var d in destroys.Where(d => d.Value <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        /// <summary>Start runs once, before the behaviour's first Update or physics message, also for
        /// what another Start creates.</summary>
        static void RunStarts()
        {
            pendingStart.RemoveAll(mb => mb.destroyed || mb.started);
            for (var mb = pendingStart.Find(b => b.live); mb != null; mb = pendingStart.Find(b => b.live))
            {
                pendingStart.Remove(mb);
                mb.started = true;
                Send(mb, "Start");
            }
        }

        /// <summary>Destroys the current scene and builds the named one; Awake and OnEnable run after the build.</summary>
        public static void Load(string sceneName)
        {
            foreach (var g in objects.Where(g => g.transform.parentT == null).ToList()) DestroyObject(g);
            invokes.Clear();
            coroutines.Clear();
            destroys.Clear();
            pendingStart.Clear();
            Physics2D.contacts.Clear();
            Debug.Log("Loading scene " + sceneName);
            quiet++;
            try { SceneBuilder?.Invoke(sceneName); }
            finally { quiet--; }
            foreach (var g in objects.ToList())
                if (!g.destroyed && g.activeInHierarchy && !g.IsPrefab) WakeObject(g);
        }

        /// <summary>Marks a built GameObject as a prefab asset: no Awake, Update or messages, and no Find sees it.</summary>
        public static void MarkPrefab(GameObject go) { go.prefab = true; }

        /// <summary>Pointer (mouse and the one touch that mirrors it) in screen pixels, and whether it is held.</summary>
        public static void SetPointer(Vector2 screenPos, bool isHeld)
        {
            requestedPointer = screenPos;
            requestedHeld = isHeld;
        }

        public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

        /// <summary>Drops every object and pending call, and sets time, input and Random back to their start.</summary>
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
            objects.Clear(); behaviours.Clear(); pendingStart.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear();
            Physics2D.contacts.Clear();
            Errors.Clear();
            SceneBuilder = null;
            pendingScene = null;
            quiet = 0;
            Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            pointer = requestedPointer = Vector3.zero;
            held = down = up = requestedHeld = false;
            keysDown.Clear(); pendingKeys.Clear();
            Random.InitState(1);
            Application.platform = RuntimePlatform.LinuxPlayer;
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        /// <summary>Active scene objects (not prefabs) that pass the cheap test first.</summary>
        internal static IEnumerable<GameObject> LiveObjects(Func<GameObject, bool> test = null) =>
            objects.Where(g => (test == null || test(g)) && g.activeInHierarchy && !g.IsPrefab);

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (quiet == 0 && c.go.activeInHierarchy && !c.go.IsPrefab) Wake(mb);
        }

        static void WakeObject(GameObject g)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (g.destroyed || !g.activeInHierarchy) return;
                if (!mb.awoken) Wake(mb);
                else if (mb.enabledField) Enable(mb);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Send(mb, "Awake");
            if (!mb.destroyed && mb.enabledField && mb.go.activeInHierarchy) Enable(mb);
        }

        static void Enable(MonoBehaviour mb)
        {
            if (mb.live) return;
            mb.live = true;
            Send(mb, "OnEnable");
            if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            Send(mb, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (quiet > 0 || go.IsPrefab) return;
            foreach (var t in go.transform.Hierarchy().ToList())
            {
                if (t.go.destroyed) continue;
                if (nowActive)
                {
                    if (t.go.activeInHierarchy) WakeObject(t.go);
                }
                else
                {
                    foreach (var mb in t.go.components.OfType<MonoBehaviour>().ToList())
                    {
                        Disable(mb);
                        StopCoroutines(mb, c => true);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is Collider2D col && !col.enabled) Physics2D.Forget(col);
            if (!(b is MonoBehaviour mb) || quiet > 0 || !mb.awoken || mb.destroyed || !mb.go.activeInHierarchy || mb.go.IsPrefab) return;
            if (mb.enabledField) Enable(mb); else Disable(mb);
        }

        // ---- calls by name ----

        static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (!methods.TryGetValue(key, out var m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                methods[key] = m;
            }
            return m;
        }

        internal static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            var m = Find(mb.GetType(), message, args.Length);
            if (m == null) return null;
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static object Call(MonoBehaviour mb, string method)
        {
            if (Find(mb.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
                return null;
            }
            return Send(mb, method);
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Console.WriteLine("Exception: " + e);
        }

        // ---- Invoke and coroutines ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float time) =>
            invokes.Add(new Pending { target = mb, method = method, due = Time.time + time, seq = seq++ });

        internal static void CancelInvoke(MonoBehaviour mb, string method) =>
            invokes.RemoveAll(p => p.target == (object)mb && (method == null || p.method == method));

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine, name = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)mb && which(c))) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more || c.done) { c.done = true; return; }
            object y = c.routine.Current;
            c.resumeFrame = Time.frameCount + 1;
            // Only WaitForSeconds and WaitForEndOfFrame are told apart here. Any other yielded
            // value, including a nested IEnumerator or a Coroutine, resumes on the next frame,
            // whereas Unity waits for a yielded coroutine to finish before resuming.
            c.wakeTime = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
            c.endOfFrame = y is WaitForEndOfFrame;
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g) DestroyObject(g);
            else if (obj is Transform t) DestroyObject(t.go);
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Disable(mb);
                if (c is Collider2D col) Physics2D.Forget(col);
                c.destroyed = true;
                c.go.components.Remove(c);
                Cleanup();
            }
            else obj.destroyed = true;
        }

        static void DestroyObject(GameObject g)
        {
            var all = g.transform.Hierarchy().Select(t => t.go).ToList();
            foreach (var o in all)
                foreach (var mb in o.components.OfType<MonoBehaviour>().ToList()) Disable(mb);
            foreach (var o in all)
                foreach (var mb in o.components.OfType<MonoBehaviour>().ToList())
                    if (mb.awoken) Send(mb, "OnDestroy");
            g.transform.parentT?.children.Remove(g.transform);
            foreach (var o in all)
            {
                o.destroyed = true;
                foreach (var c in o.components)
                {
                    c.destroyed = true;
                    if (c is Collider2D col) Physics2D.Forget(col);
                }
                objects.Remove(o);
            }
            Cleanup();
        }

        static void Cleanup()
        {
            behaviours.RemoveAll(b => b.destroyed);
            invokes.RemoveAll(p => p.target.destroyed);
            foreach (var c in coroutines.Where(c => c.owner.destroyed)) c.done = true;
        }

        // ---- Instantiate ----

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation, bool world) where T : Object
        {
            GameObject src = original is Component oc ? oc.go : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject root;
            quiet++;
            try
            {
                root = CloneTree(src, map, null);
                foreach (var pair in map.ToList()) CopyFields(pair.Key, pair.Value, map);
                root.name = src.name + "(Clone)";
                if (parent != null)
                {
                    root.transform.parentT = parent;
                    parent.children.Add(root.transform);
                }
                if (world)
                {
                    root.transform.position = position.Value;
                    root.transform.rotation = rotation.Value;
                }
            }
            finally { quiet--; }
            if (quiet == 0 && !root.IsPrefab)
                foreach (var t in root.transform.Hierarchy().ToList())
                    if (!t.go.destroyed && t.go.activeInHierarchy) WakeObject(t.go);
            return (T)(original is GameObject ? root : map[original]);
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, Transform parent)
        {
            var g = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            g.tag = src.tag;
            g.active = src.active;
            map[src] = g;
            map[src.transform] = g.transform;
            if (parent != null)
            {
                g.transform.parentT = parent;
                parent.children.Add(g.transform);
            }
            foreach (var c in src.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                g.components.Add(copy);
                Added(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children) CloneTree(child.go, map, g.transform);
            return g;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is GameObject) return;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type vt = v.GetType();
            if (v is string || vt.IsValueType) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && vt.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (var e in list) copy.Add(CopyValue(e, map));
                return copy;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false))
            {
                var copy = Activator.CreateInstance(vt, true);
                foreach (var f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        f.SetValue(copy, CopyValue(f.GetValue(v), map));
                return copy;
            }
            // Any other reference, such as an instance of a class without Serializable held in a
            // public field, is shared between original and clone. Unity does not serialize such a
            // field, so its clone keeps the value the field starts with.
            return v;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.pointer;
        /// <summary>
        /// Only button 0 ever reports, and it is fed from the single host pointer, whereas Unity
        /// also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.down;
        public static bool GetMouseButton(int button) => button == 0 && Engine.held;
        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.up;
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
        /// <summary>
        /// The held mouse is mirrored as one touch, which is also reported on its release frame. In
        /// Unity a mouse never produces touches, and on a device without a touchscreen touchCount
        /// stays 0.
        /// </summary>
        public static int touchCount => Engine.held || Engine.up ? 1 : 0;
        /// <summary>
        /// The index is ignored. Every held frame after the first reports Moved even when the
        /// pointer has not moved, whereas Unity reports Stationary for a touch that has not moved.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch
        {
            position = Engine.pointer,
            phase = Engine.down ? TouchPhase.Began : Engine.up ? TouchPhase.Ended : TouchPhase.Moved
        };
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed whatever the host does, whereas Unity returns the current screen or
        /// window size in pixels.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, OSXPlayer }

    public static class Application
    {
        /// <summary>
        /// This is settable here, and Reset puts it back to LinuxPlayer, whereas Unity's platform
        /// is read-only and reports the player actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// These are always false and true here, whereas Unity reports whether the editor is
        /// running and whether play mode is on.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        /// <summary>
        /// The host sets this and it is null until then, whereas Unity's value is read-only and
        /// always names a per-app folder.
        /// </summary>
        public static string persistentDataPath { get; set; }
        /// <summary>
        /// This only logs the address, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        /// <summary>
        /// This only logs, whereas Unity closes the player and ignores the call in the editor.
        /// </summary>
        public static void Quit() => Debug.Log("Application.Quit");
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;
        static string loadedFrom;

        static string FilePath => Application.persistentDataPath == null ? null : Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store Data
        {
            get
            {
                // When persistentDataPath changes, the next access reloads from the new file and
                // drops what was held in memory. With no path set, prefs live in memory only,
                // whereas Unity always keeps them in its own per-app storage.
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = loadedFrom != null && File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Store>(File.ReadAllText(loadedFrom)) : new Store();
                }
                return store;
            }
        }
        static void Set(Action<Store> write, string key)
        {
            var s = Data;
            s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key);
            write(s);
            // Every Set rewrites the whole file immediately, whereas Unity holds changes in memory
            // until PlayerPrefs.Save or a normal quit writes them.
            if (loadedFrom != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
                File.WriteAllText(loadedFrom, JsonSerializer.Serialize(s));
            }
        }
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(s => s.ints[key] = value, key);
        public static void SetFloat(string key, float value) => Set(s => s.floats[key] = value, key);
        public static void SetString(string key, string value) => Set(s => s.strings[key] = value, key);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json fills public fields and public settable properties but not private
        /// fields marked SerializeField. Unity's JsonUtility fills public and SerializeField fields
        /// and never properties.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}

namespace UnityEngine.EventSystems { }
