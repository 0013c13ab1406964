// Stand-in for Unity's engine API: the frame loop, time, input, screen and application.
// Engine is the stand-in's own API for the host program (step frames, feed input, set the screen size);
// the project's scripts don't call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameStep = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Behaviour> behaviours = new List<Behaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        /// <summary>While true, new game objects are prefabs: assets outside the scene, which get no messages.</summary>
        public static bool assetMode;

        public static IEnumerable<GameObject> liveObjects { get { return objects.ToArray(); } }

        #region Host calls
        public static void Reset(int seed)
        {
            foreach (GameObject go in objects) { go.m_destroyed = true; foreach (Component c in go.m_components) { c.m_destroyed = true; } }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear();
            Time.Reset();
            Input.Reset();
            Random.InitState(seed);
        }

        public static void SetScreen(int width, int height) { Screen.m_width = width; Screen.m_height = height; }

        public static void Step()
        {
            Time.Advance();
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.m_started || !b.enabled || b.m_destroyed) { continue; }
                b.m_started = true;
                IEnumerator routine = SendMessage(b, "Start") as IEnumerator;
                if (routine != null) { StartCoroutine((MonoBehaviour)b, routine); }
            }
            // FixedUpdate runs exactly once per step here; Unity runs it zero or more times per
            // frame to keep its own fixed rate.
            foreach (Behaviour b in behaviours.ToArray()) { if (b.m_started && b.enabled && !b.m_destroyed) { SendMessage(b, "FixedUpdate"); } }
            foreach (Behaviour b in behaviours.ToArray()) { if (b.m_started && b.enabled && !b.m_destroyed) { SendMessage(b, "Update"); } }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.m_frame == Time.frameCount || c.m_done) { continue; }
                if (c.m_owner.m_destroyed) { c.m_done = true; continue; }
                if (c.m_current is WaitForSeconds && Time.time < c.m_resumeAt) { continue; }
                if (c.m_current is Coroutine && !((Coroutine)c.m_current).m_done) { continue; }
                Advance(c);
            }
            coroutines.RemoveAll(c => c.m_done);
            for (int i = 0; i < destroyQueue.Count; i++) { DestroyNow(destroyQueue[i]); }
            destroyQueue.Clear();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int frames = (int)Math.Round(seconds / frameStep); frames > 0; frames--) { Step(); }
        }

        public static void Touch(Vector2 position, TouchPhase phase) { Input.m_touch = new Touch { position = position, phase = phase }; Input.m_touching = true; }

        public static void Mouse(Vector2 position) { Input.m_mousePosition = position; }

        public static void MouseButton(int button, bool down) { (down ? Input.m_buttonsDown : Input.m_buttonsUp).Add(button); }

        public static void Key(KeyCode key, bool down) { (down ? Input.m_keysDown : Input.m_keysUp).Add(key); }
        #endregion

        #region Objects
        internal static void Register(Component component)
        {
            Behaviour b = component as Behaviour;
            if (b != null) { behaviours.Add(b); }
        }

        internal static void Awake(Component component)
        {
            if (!component.gameObject.m_asset && component is Behaviour) { SendMessage(component, "Awake"); }
        }

        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed || destroyQueue.Contains(obj)) { return; }
            destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) { return; }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (component is Transform) { go = component.gameObject; }
            if (go == null)
            {
                if (component != null) { component.gameObject.m_components.Remove(component); Finish(component); }
                obj.m_destroyed = true;
                return;
            }
            go.m_destroyed = true;
            foreach (Transform child in go.transform) { DestroyNow(child.gameObject); }
            foreach (Component c in go.m_components.ToArray()) { Finish(c); c.m_destroyed = true; }
            go.transform.parent = null;
            objects.Remove(go);
        }

        private static void Finish(Component component)
        {
            Behaviour b = component as Behaviour;
            if (b == null) { return; }
            if (b.enabled) { SendMessage(b, "OnDisable"); }
            SendMessage(b, "OnDestroy");
            behaviours.Remove(b);
        }

        /// <summary>Copies a hierarchy: components and their fields, with references inside it pointed at the copies.</summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> clones = new List<GameObject>();
            GameObject root = CloneObjects(original, null, map, clones);
            root.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform)) { CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map); }
            }
            foreach (GameObject go in clones) { foreach (Component c in go.m_components.ToArray()) { Awake(c); } }
            return root;
        }

        private static GameObject CloneObjects(GameObject original, Transform parent, Dictionary<object, object> map, List<GameObject> clones)
        {
            bool asset = assetMode;
            assetMode = false;
            GameObject go = new GameObject(original.name);
            assetMode = asset;
            go.tag = original.tag; go.layer = original.layer;
            Transform t = go.transform, o = original.transform;
            t.parent = parent;
            t.localPosition = o.localPosition; t.localRotation = o.localRotation; t.localScale = o.localScale;
            map[original] = go; map[o] = t;
            clones.Add(go);
            foreach (Component c in original.m_components)
            {
                if (c is Transform) { continue; }
                Component copy = go.Add(c.GetType());
                Behaviour b = c as Behaviour;
                if (b != null) { ((Behaviour)copy).enabledSilently = b.enabled; }
                map[c] = copy;
            }
            foreach (Transform child in o) { CloneObjects(child.gameObject, t, map, clones); }
            return go;
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                // Every instance field is copied here, private unserialized ones too, where
                // Unity's Instantiate copies only serialized fields.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.Name == "m_started") { continue; }
                    if (t == typeof(Behaviour) && f.Name == "m_enabled") { continue; }
                    f.SetValue(to, Copy(f.GetValue(from), map));
                }
            }
        }

        private static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType || value is Delegate) { return value; }
            object mapped;
            if (map.TryGetValue(value, out mapped)) { return mapped; }
            if (value is Object) { return value; }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) { copy.SetValue(Copy(array.GetValue(i), map), i); }
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                map[value] = copy;
                foreach (object item in list) { copy.Add(Copy(item, map)); }
                return copy;
            }
            if (!value.GetType().IsDefined(typeof(SerializableAttribute), false)) { return value; }
            object clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
            map[value] = clone;
            CopyFields(value, clone, value.GetType(), map);
            return clone;
        }
        #endregion

        #region Messages and coroutines
        internal static object SendMessage(Component target, string message)
        {
            Type type = target.GetType();
            string key = type.FullName + "." + message;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            if (method == null) { return null; }
            try { return method.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { m_owner = owner, m_routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            c.m_frame = Time.frameCount;
            try
            {
                if (!c.m_routine.MoveNext()) { c.m_done = true; return; }
            }
            catch (Exception e) { Debug.LogError(e); c.m_done = true; return; }
            c.m_current = c.m_routine.Current;
            WaitForSeconds wait = c.m_current as WaitForSeconds;
            if (wait != null) { c.m_resumeAt = Time.time + wait.m_seconds; }
        }
        #endregion
    }

    public static class Time
    {
        private static float m_time, m_realtime, m_deltaTime, m_timeScale = 1f;
        private static int m_frameCount;

        public static float time { get { return m_time; } }
        public static float deltaTime { get { return m_deltaTime; } }
        public static float realtimeSinceStartup { get { return m_realtime; } }
        public static int frameCount { get { return m_frameCount; } }
        public static float timeScale { get { return m_timeScale; } set { m_timeScale = value; } }

        internal static void Reset() { m_time = m_realtime = m_deltaTime = 0; m_timeScale = 1f; m_frameCount = 0; }

        internal static void Advance()
        {
            m_frameCount++;
            // deltaTime is always 1/60 s times timeScale here, where Unity measures each frame.
            m_deltaTime = Engine.frameStep * m_timeScale;
            m_time += m_deltaTime;
            m_realtime += Engine.frameStep;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>
    /// Only None and Escape exist here, unlike Unity's full KeyCode list.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Touch m_touch;
        internal static bool m_touching;
        internal static Vector3 m_mousePosition;
        internal static readonly HashSet<int> m_buttonsDown = new HashSet<int>(), m_buttonsUp = new HashSet<int>();
        internal static readonly HashSet<KeyCode> m_keysDown = new HashSet<KeyCode>(), m_keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return m_mousePosition; } }
        /// <summary>
        /// At most one touch here, unlike Unity, which reports each finger.
        /// </summary>
        public static int touchCount { get { return m_touching ? 1 : 0; } }
        public static Touch[] touches { get { return m_touching ? new Touch[] { m_touch } : new Touch[0]; } }

        public static bool GetMouseButtonDown(int button) { return m_buttonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return m_buttonsUp.Contains(button); }
        public static bool GetKeyDown(KeyCode key) { return m_keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return m_keysUp.Contains(key); }

        internal static void Reset() { m_touching = false; m_mousePosition = Vector3.zero; EndFrame(); }

        internal static void EndFrame()
        {
            m_buttonsDown.Clear(); m_buttonsUp.Clear(); m_keysDown.Clear(); m_keysUp.Clear();
            if (m_touch.phase == TouchPhase.Ended || m_touch.phase == TouchPhase.Canceled) { m_touching = false; }
            else { m_touch.phase = TouchPhase.Stationary; }
        }
    }

    public static class Screen
    {
        internal static int m_width = 979, m_height = 1280;

        public static int width { get { return m_width; } }
        public static int height { get { return m_height; } }
    }

    public static class Application
    {
        /// <summary>
        /// A fixed "." here, where Unity gives a per-platform folder.
        /// </summary>
        public static string persistentDataPath = ".";
        /// <summary>
        /// Always false here, unlike Unity, where it is true while a level loads.
        /// </summary>
        public static bool isLoadingLevel { get { return false; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }
}
