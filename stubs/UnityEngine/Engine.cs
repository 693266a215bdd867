// The engine stand-in's own extras: what Unity's player does and no script calls. It holds the loaded
// scene (GameObjects built in code), runs the lifecycle messages by name (Awake, OnEnable, Start,
// Update, OnDisable, OnDestroy, OnApplicationQuit) in scene order, runs frames on simulated time with
// coroutines, delivers taps, quits and unloads, and collects what is reported to the player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Drives everything from Step. Each frame advances Time, runs pending Starts, sends Update to
    /// the running components, resumes coroutines, runs queued callbacks and FrameUpdated, and then
    /// destroys what was queued. An object counts as in the scene when its topmost transform
    /// belongs to a root in _roots. Lifecycle messages are found by reflection and cached per type
    /// and name. Exceptions from scripts go to Errors and Reports, and the frame carries on.
    /// </summary>
    public static class Engine
    {
        /// <summary>The fixed simulated time step of a frame, in seconds.</summary>
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> _roots = new List<GameObject>();
        static readonly List<Component> _pendingStart = new List<Component>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _pendingDestroy = new List<Object>();
        static List<Action> _nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        public static string SceneName { get; private set; }
        public static bool IsLoaded { get; private set; }
        public static int FrameCount { get; private set; }

        /// <summary>Raised once a frame after the Updates and coroutines, with the frame's delta time.</summary>
        public static event Action<float> FrameUpdated;

        /// <summary>Raised for every line reported to the player (sounds, URLs, ads, analytics...).</summary>
        public static event Action<string> Reported;
        public static readonly List<string> Reports = new List<string>();

        /// <summary>Exceptions thrown by scripts, which Unity would log and go on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static void Report(string line)
        {
            Reports.Add(line);
            if (Reported != null) Reported(line);
        }

        public static IEnumerable<GameObject> Roots { get { return _roots.Where(r => !r.destroyed); } }

        /// <summary>Loads a scene made of these root objects: every active object wakes (Awake, OnEnable)
        /// in scene order, then every Start runs, before the first frame.</summary>
        public static void Load(string sceneName, params GameObject[] roots)
        {
            SceneName = sceneName;
            IsLoaded = true;
            _roots.AddRange(roots);
            foreach (var root in roots)
            {
                if (root.active) Activate(root);
            }
            RunStarts();
        }

        /// <summary>Runs frames for this much simulated time.</summary>
        public static void RunFor(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>One frame: pending Starts, Updates, coroutines, tweens, then the destroyed objects go.</summary>
        public static void Step()
        {
            FrameCount++;
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            RunStarts();
            foreach (var component in SceneComponents().ToList())
            {
                // Update is the only per-frame message sent here; LateUpdate and FixedUpdate,
                // which Unity also calls, are never sent.
                if (IsRunning(component) && component.started) Send(component, "Update");
            }
            RunCoroutines();
            var due = _nextFrame;
            _nextFrame = new List<Action>();
            foreach (var action in due)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    LogError(e);
                }
            }
            try
            {
                if (FrameUpdated != null) FrameUpdated(FrameTime);
            }
            catch (Exception e)
            {
                LogError(e);
            }
            FlushDestroyed();
        }

        /// <summary>Runs the action on the next frame, on the game's thread, as the services' callbacks
        /// arrive in Unity; an exception it throws is logged and the frame goes on.</summary>
        public static void RunNextFrame(Action action)
        {
            _nextFrame.Add(action);
        }

        /// <summary>A tap on a button: nothing happens when it is inactive, disabled or not interactable
        /// (its own flag or a parent CanvasGroup's).</summary>
        public static bool Tap(Button button)
        {
            if (button == null || !button.gameObject.activeInHierarchy || !button.enabled || !button.IsInteractable()) return false;
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                LogError(e);
            }
            return true;
        }

        /// <summary>Quitting: OnApplicationQuit on every component, then PlayerPrefs are saved.</summary>
        public static void Quit()
        {
            foreach (var component in SceneComponents().ToList()) Send(component, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Destroys the loaded scene at once.</summary>
        public static void Unload()
        {
            foreach (var root in _roots.ToList()) DestroyNow(root);
            _roots.Clear();
            _pendingStart.Clear();
            _coroutines.Clear();
            _pendingDestroy.Clear();
            _nextFrame.Clear();
            IsLoaded = false;
        }

        internal static void LogError(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e);
            Report("error: " + e.GetType().Name + ": " + e.Message);
        }

        // ---- scene queries ----

        static bool InScene(GameObject go)
        {
            var t = go.transform;
            while (t.parent != null) t = t.parent;
            return IsLoaded && _roots.Contains(t.gameObject);
        }

        static IEnumerable<Component> SceneComponents()
        {
            foreach (var root in _roots.ToList())
            {
                foreach (var c in Walk(root)) yield return c;
            }
        }

        static IEnumerable<Component> Walk(GameObject go)
        {
            if (go.destroyed || !go.active) yield break;
            foreach (var c in go.components.ToList()) yield return c;
            foreach (var child in go.transform.children.ToList())
            {
                foreach (var c in Walk(child.gameObject)) yield return c;
            }
        }

        static bool IsRunning(Component c)
        {
            return !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled);
        }

        internal static GameObject Find(string name)
        {
            // A path lookup goes through FindChild, so it can return an inactive object, and a
            // root matches by name even when it is inactive. Unity's GameObject.Find returns only
            // active objects.
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in Roots.Where(r => r.name == parts[0]))
                {
                    if (parts.Length == 1) return root;
                    var found = root.transform.FindChild(parts[1]);
                    if (found != null) return found.gameObject;
                }
                return null;
            }
            foreach (var root in Roots)
            {
                var found = FindActive(root, name);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindActive(GameObject go, string name)
        {
            if (!go.active || go.destroyed) return null;
            if (go.name == name) return go;
            foreach (var child in go.transform.children)
            {
                var found = FindActive(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        // ---- lifecycle ----

        static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo method;
            if (_methods.TryGetValue((type, name), out method)) return method;
            for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                method = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method != null) break;
            }
            _methods[(type, name)] = method;
            return method;
        }

        static object Send(Component component, string message)
        {
            var method = FindMethod(component.GetType(), message);
            if (method == null) return null;
            try
            {
                return method.Invoke(component, null);
            }
            catch (Exception e)
            {
                LogError(e);
                return null;
            }
        }

        /// <summary>The object has become active in the hierarchy: Awake (once) and OnEnable for each
        /// component, then the same for its active children.</summary>
        static void Activate(GameObject go)
        {
            foreach (var component in go.components.ToList())
            {
                if (!go.activeInHierarchy) return;
                Wake(component);
            }
            foreach (var child in go.transform.children.ToList())
            {
                if (child.gameObject.active && go.activeInHierarchy) Activate(child.gameObject);
            }
        }

        static void Wake(Component component)
        {
            if (component.destroyed) return;
            if (!component.awoken)
            {
                component.awoken = true;
                Send(component, "Awake");
            }
            if (IsRunning(component) && !component.enabledCalled)
            {
                component.enabledCalled = true;
                Send(component, "OnEnable");
            }
            if (!component.started && !_pendingStart.Contains(component)) _pendingStart.Add(component);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var child in go.transform.children.ToList())
            {
                if (child.gameObject.active) Deactivate(child.gameObject);
            }
            foreach (var component in go.components.ToList()) Disable(component);
            _coroutines.RemoveAll(c => c.owner.gameObject == go);
        }

        static void Disable(Component component)
        {
            if (component.enabledCalled)
            {
                component.enabledCalled = false;
                Send(component, "OnDisable");
            }
        }

        static void RunStarts()
        {
            bool ran = true;
            while (ran)
            {
                ran = false;
                foreach (var component in _pendingStart.ToList())
                {
                    if (component.destroyed || component.started)
                    {
                        _pendingStart.Remove(component);
                    }
                    else if (IsRunning(component) && InScene(component.gameObject))
                    {
                        _pendingStart.Remove(component);
                        component.started = true;
                        ran = true;
                        // When Start is declared as an IEnumerator, the invoke only creates the
                        // enumerator, so its body never runs in this stub. Unity runs such a Start
                        // as a coroutine.
                        Send(component, "Start");
                    }
                }
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value) return;
            bool wasActive = go.activeInHierarchy;
            go.active = value;
            if (!InScene(go)) return;
            if (!wasActive && go.activeInHierarchy) Activate(go);
            else if (wasActive && !go.activeInHierarchy) Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour.gameObject == null || !InScene(behaviour.gameObject) || !behaviour.gameObject.activeInHierarchy) return;
            if (behaviour.enabled) Wake(behaviour);
            else Disable(behaviour);
        }

        internal static void ComponentAdded(Component component)
        {
            if (InScene(component.gameObject) && component.gameObject.activeInHierarchy) Wake(component);
        }

        internal static void Reparent(Transform transform, Transform newParent)
        {
            // Passing a null parent removes the object from its old parent's children but does not
            // add it to the roots, so it drops out of the scene. Moving an object this way sends
            // no OnEnable or OnDisable. Unity makes the object a root and sends those messages
            // when its active state in the hierarchy changes.
            if (transform._parent != null) transform._parent.children.Remove(transform);
            else _roots.Remove(transform.gameObject);
            transform._parent = newParent;
            if (newParent != null) newParent.children.Add(transform);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                LogError(new InvalidOperationException("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"));
                return coroutine;
            }
            _coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        static void Advance(Coroutine coroutine)
        {
            coroutine.lastFrame = FrameCount;
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogError(e);
                more = false;
            }
            if (!more)
            {
                coroutine.stopped = true;
                return;
            }
            coroutine.waitingFor = coroutine.routine.Current;
            var wait = coroutine.waitingFor as WaitForSeconds;
            if (wait != null) coroutine.resumeAt = Time.time + wait.seconds - 1e-4;
        }

        static void RunCoroutines()
        {
            foreach (var coroutine in _coroutines.ToList())
            {
                if (coroutine.stopped || coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    _coroutines.Remove(coroutine);
                    continue;
                }
                if (coroutine.lastFrame == FrameCount) continue;
                var waiting = coroutine.waitingFor;
                bool ready;
                // Any other yielded value, including a nested IEnumerator or WaitForEndOfFrame,
                // just resumes the coroutine on the next frame. Unity runs a yielded IEnumerator
                // as a nested coroutine and resumes WaitForEndOfFrame later in the same frame.
                if (waiting is WaitForSeconds) ready = Time.time >= coroutine.resumeAt;
                else if (waiting is CustomYieldInstruction) ready = !((CustomYieldInstruction)waiting).keepWaiting;
                else if (waiting is Coroutine) ready = ((Coroutine)waiting).stopped;
                else ready = true;
                if (ready) Advance(coroutine);
                if (coroutine.stopped) _coroutines.Remove(coroutine);
            }
        }

        // ---- instantiate and destroy ----

        internal static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            if (IsLoaded) _roots.Add(clone);
            if (IsLoaded && clone.active) Activate(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, true);
            clone.active = source.active;
            map[source] = clone;
            foreach (var component in source.components)
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childClone = CloneTree(child.gameObject, map);
                childClone.transform._parent = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        /// <summary>Copies the fields Unity serializes (all fields of the engine's and libraries'
        /// components, the public and [SerializeField] ones of the game's scripts), pointing references
        /// into the copied hierarchy at the copies.</summary>
        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            bool library = source.GetType().Assembly == typeof(Engine).Assembly;
            for (var t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool libraryType = t.Assembly == typeof(Engine).Assembly;
                foreach (var field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsNotSerialized || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    if (!(library || libraryType) && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    // Any value that is not an Object or an array of Objects is copied as a
                    // reference. This means a List field, for example, is shared between the
                    // original and the clone, and Objects inside it are not remapped. Unity
                    // serializes the values, so the clone gets its own copies.
                    field.SetValue(copy, Remap(field.GetValue(source), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            var obj = value as Object;
            if (obj != null) return map.TryGetValue(obj, out mapped) ? mapped : obj;
            var array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            var unityEvent = value as Events.UnityEvent;
            if (unityEvent != null) return unityEvent.CopyRemapped(o => (Object)Remap(o, map));
            return value;
        }

        internal static void DestroyLater(Object obj)
        {
            if ((object)obj != null && !_pendingDestroy.Contains(obj)) _pendingDestroy.Add(obj);
        }

        static void FlushDestroyed()
        {
            while (_pendingDestroy.Count > 0)
            {
                var obj = _pendingDestroy[0];
                _pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                if (InScene(go) && go.activeInHierarchy) Deactivate(go);
                MarkDestroyed(go);
                if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
                _roots.Remove(go);
                return;
            }
            var component = obj as Component;
            if (component != null)
            {
                Disable(component);
                if (component.awoken) Send(component, "OnDestroy");
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var child in go.transform.children.ToList()) MarkDestroyed(child.gameObject);
            foreach (var component in go.components.ToList())
            {
                if (component.awoken) Send(component, "OnDestroy");
                component.destroyed = true;
            }
            go.destroyed = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
