// The host side of the plain stand-in of Unity's engine (Unity's engine is absent; this is not Unity API).
// It keeps the live objects, calls the scripts' messages by name, runs the frame loop at a fixed step with
// coroutines and physics, destroys objects at the end of a frame and loads the scenes that the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> Components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Component> sleeping = new List<Component>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        static readonly Dictionary<string, Func<Object>> resources = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static int building;
        static string sceneToLoad;

        /// <summary>Raised after a scene has been built and woken, with its name.</summary>
        public static event Action<string> SceneLoaded;

        public static bool QuitRequested { get; internal set; }

        internal static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        /// <summary>Registers a scene by name; its index is its place in the build order.</summary>
        public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        /// <summary>Registers an asset of the game's Resources folders by path; it is built on its first load.</summary>
        public static void AddResource(string path, Func<Object> build) { resources[path] = build; }

        // A built prefab is an asset, not a live object of the scene: it gets no messages and is not found.
        internal static Object LoadResource(string path)
        {
            if (assets.TryGetValue(path, out var asset)) return asset;
            if (!resources.TryGetValue(path, out var build)) return null;
            building++;
            try { asset = build(); }
            finally { building--; }
            if (asset is GameObject go)
                foreach (var c in go.transform.CollectInChildren<Component>(true))
                {
                    objects.Remove(c.gameObject);
                    Components.Remove(c);
                    sleeping.Remove(c);
                    if (c is MonoBehaviour m) behaviours.Remove(m);
                }
            return assets[path] = asset;
        }

        internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

        /// <summary>Destroys every object, the kept ones too, and forgets the loaded scene: a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            coroutines.Clear();
            toDestroy.Clear();
            loading.Clear();
            sleeping.Clear();
            assets.Clear();
            sceneToLoad = null;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            AudioListener.volume = 1f;
            Social.Active = null;
            Random.Reset();
            Application.loadedLevelName = null;
        }

        /// <summary>Loads the scene at once, as a game's first scene is loaded.</summary>
        public static void Start(string scene)
        {
            LoadNow(scene);
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.BeginFrame();
            RunStarts();
            Time.inFixedStep = true;
            while (Time.TakeFixedStep())
            {
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            Time.inFixedStep = false;
            RunStarts();
            Broadcast("Update");
            Animation.FireEvents();
            ResumeCoroutines(false);
            Broadcast("LateUpdate");
            foreach (var camera in Object.FindObjectsOfType<Camera>())
                if (camera.enabled) PostRender(camera);
            GUI.BeginFrame();
            Broadcast("OnGUI");
            ResumeCoroutines(true);
            foreach (var d in toDestroy.Where(d => d.Value <= Time.time).ToList())
            {
                toDestroy.Remove(d);
                DestroyNow(d.Key);
            }
            foreach (var op in loading.ToList())
            {
                // Loading is instant in this stub: progress reaches 0.9 in the first frame, while
                // Unity's progress grows as the scene loads.
                op.progress = Math.Max(op.progress, 0.9f);
                if (op.allowSceneActivation && sceneToLoad == null)
                {
                    loading.Remove(op);
                    sceneToLoad = op.scene;
                    op.isDone = true;
                    op.progress = 1f;
                }
            }
            if (sceneToLoad != null)
            {
                var scene = sceneToLoad;
                sceneToLoad = null;
                LoadNow(scene);
            }
            Input.EndFrame();
        }

        /// <summary>Ends the game as Unity's player does on quit.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit", true);
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        /// <summary>The game's window gains or loses the focus, as Unity's player tells the scripts.</summary>
        public static void Focus(bool focused)
        {
            Broadcast("OnApplicationFocus", true, focused);
            Broadcast("OnApplicationPause", true, !focused);
        }

        internal static void RequestLoad(string scene)
        {
            if (SceneIndex(scene) < 0)
            {
                Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            sceneToLoad = scene;
        }

        internal static AsyncOperation RequestLoadAsync(string scene)
        {
            var op = new AsyncOperation(scene);
            if (SceneIndex(scene) < 0) Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings.");
            else loading.Add(op);
            return op;
        }

        static void LoadNow(string scene)
        {
            int index = SceneIndex(scene);
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
            loading.Clear();
            Application.loadedLevelName = scene;
            Application.loadedLevel = index;
            Time.LevelLoaded();
            building++;
            try { scenes[index].Value(); }
            finally { building--; }
            WakeSleeping();
            Broadcast("OnLevelWasLoaded", true, index);
            SceneLoaded?.Invoke(scene);
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(r.m_Type0) == null) AddComponent(go, r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            if (c is Transform t)
            {
                go.transform.Replace(t);
                Components[Components.IndexOf(go.transform)] = t;
                go.components[0] = go.transform = t;
                return t;
            }
            go.components.Add(c);
            Components.Add(c);
            if (c is MonoBehaviour m) behaviours.Add(m);
            if (building > 0) sleeping.Add(c);
            else if (go.activeInHierarchy) Wake(c);
            return c;
        }

        static void WakeSleeping()
        {
            var woken = sleeping.ToList();
            sleeping.Clear();
            foreach (var c in woken)
                if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!(c is MonoBehaviour m))
            {
                c.OnEngineEnable();
                return;
            }
            if (m.awoken) return;
            m.awoken = true;
            Send(m, "Awake");
            if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Send(m, "OnEnable");
        }

        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (var c in go.transform.CollectInChildren<Component>(true))
            {
                if (!c.gameObject.activeSelf || c.destroyed) continue;
                if (now)
                {
                    if (c is MonoBehaviour m && m.awoken) { if (m.enabled) Send(m, "OnEnable"); }
                    else if (building == 0) Wake(c);
                }
                else if (c is MonoBehaviour m && m.awoken)
                {
                    if (m.enabled) Send(m, "OnDisable");
                    coroutines.RemoveAll(r => r.owner == m);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour m && m.awoken && m.gameObject.activeInHierarchy) Send(m, m.enabled ? "OnEnable" : "OnDisable");
            else if (!(b is MonoBehaviour) && b.enabled && b.gameObject.activeInHierarchy) b.OnEngineEnable();
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            toDestroy.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : float.MinValue));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.components.ToList()) DestroyComponent(c, active);
                go.transform.SetParent(null, false);
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour m)
            {
                if (m.awoken)
                {
                    if (active && m.enabled) Send(m, "OnDisable");
                    Send(m, "OnDestroy");
                }
                behaviours.Remove(m);
                coroutines.RemoveAll(r => r.owner == m);
            }
            Components.Remove(c);
            c.destroyed = true;
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject go) return CloneTree(go, parent);
            if (original is Component c)
            {
                var copy = CloneTree(c.gameObject, parent);
                return copy.components[c.gameObject.components.IndexOf(c)];
            }
            var asset = original.Copy();
            asset.name = original.name + "(Clone)";
            return asset;
        }

        static GameObject CloneTree(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            building++;
            GameObject copy;
            try { copy = CopyObject(original, parent, map); }
            finally { building--; }
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Value is Component).ToList())
                foreach (var field in Fields(pair.Value.GetType()))
                {
                    var value = field.GetValue(pair.Value);
                    // Only fields whose type is an Object or a UnityEvent are remapped to the
                    // copies, so a list or array of references keeps pointing at the originals;
                    // Unity's Instantiate also remaps serialized references inside lists and
                    // arrays.
                    if (value is Object o && map.TryGetValue(o, out var mapped)) field.SetValue(pair.Value, mapped);
                    if (value is Events.UnityEventBase e) field.SetValue(pair.Value, e.Copy(t => t is Object x && map.TryGetValue(x, out var m) ? m : t));
                }
            WakeSleeping();
            return copy;
        }

        static GameObject CopyObject(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            if (!original.activeSelf) go.SetActive(false);
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)c.Copy();
                copy.Renew();
                copy.gameObject = go;
                go.components.Add(copy);
                Components.Add(copy);
                if (copy is MonoBehaviour m) { m.awoken = m.started = false; behaviours.Add(m); }
                sleeping.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in original.transform) CopyObject(child.gameObject, go.transform, map);
            return go;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Object).IsAssignableFrom(f.FieldType) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) yield return f;
        }

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (!messages.TryGetValue(type, out var table)) messages[type] = table = new Dictionary<string, MethodInfo>();
            if (table.TryGetValue(name, out var method)) return method;
            for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name);
            return table[name] = method;
        }

        /// <summary>Calls a message on a script, as Unity does: missing messages are skipped, exceptions are logged.</summary>
        internal static void Send(MonoBehaviour m, string name, params object[] args)
        {
            var method = FindMessage(m.GetType(), name);
            if (method == null) return;
            var parameters = method.GetParameters();
            try
            {
                var result = method.Invoke(m, parameters.Length == 0 ? null : args.Take(parameters.Length).ToArray());
                if (result is IEnumerator routine) StartCoroutine(m, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Sends a message to every live script; all of them, or only the enabled ones on active objects.</summary>
        internal static void Broadcast(string name, bool toAll = false, params object[] args)
        {
            foreach (var m in behaviours.ToArray())
            {
                if (m.destroyed || !m.awoken || !m.gameObject.activeInHierarchy) continue;
                if (!toAll && (!m.enabled || !m.started)) continue;
                Send(m, name, args);
            }
        }

        internal static void PostRender(Camera camera)
        {
            foreach (var m in camera.GetComponents<MonoBehaviour>())
                if (m.awoken && m.enabled) Send(m, "OnPostRender");
        }

        static void RunStarts()
        {
            foreach (var m in behaviours.ToArray())
            {
                if (m.started || m.destroyed || !m.awoken || !m.enabled || !m.gameObject.activeInHierarchy) continue;
                m.started = true;
                Send(m, "Start");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                // A routine is skipped in the frame it was stepped in, so one that yields
                // WaitForEndOfFrame resumes only at the end of the next frame; Unity resumes it at
                // the end of the same frame.
                if (c.done || c.stepFrame == Time.frameCount || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (c.wait is WaitForSeconds && Time.time < c.waitUntil) continue;
                if (c.wait is Coroutine inner && !inner.done) continue;
                if (c.wait is AsyncOperation op && !op.isDone) continue;
                Advance(c);
            }
        }

        static void Advance(Coroutine c)
        {
            while (true)
            {
                if (c.stack.Count == 0)
                {
                    c.done = true;
                    coroutines.Remove(c);
                    return;
                }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.stack.Clear();
                    continue;
                }
                if (!moved) { c.stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = top.Current;
                c.stepFrame = Time.frameCount;
                if (c.wait is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
                return;
            }
        }
    }
}
