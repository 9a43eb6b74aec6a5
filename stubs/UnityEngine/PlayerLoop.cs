// A plain stand-in for the Unity engine (not the engine): time, input, resources and the player loop that the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum KeyCode
    {
        A, D, H, J, K, S, U, W, Alpha1, Alpha2, Alpha3, KeypadPlus, KeypadMinus
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, unlike Unity, where Screen.width and Screen.height
        /// give the current window or display size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Time
    {
        public const float frameLength = 1f / 60;
        public static float timeScale = 1;
        internal static double time;

        /// <summary>
        /// Every frame lasts exactly 1/60 s times timeScale in this stub, whereas Unity's deltaTime
        /// is the measured time of the last frame.
        /// </summary>
        public static float deltaTime { get { return frameLength * timeScale; } }
    }

    /// <summary>The player's keys and mouse, as the host sets them.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static bool button, buttonDown;

        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        /// <summary>
        /// Only button 0 is ever reported as pressed in this stub, while Unity's GetMouseButton
        /// also reports button 1 (secondary) and button 2 (middle).
        /// </summary>
        public static bool GetMouseButton(int index) { return index == 0 && button; }
        /// <summary>Only in the frame the button went down.</summary>
        public static bool GetMouseButtonDown(int index) { return index == 0 && buttonDown; }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                held.Add(key);
            else
                held.Remove(key);
        }

        public static void SetMouseButton(bool down)
        {
            buttonDown = down && !button;
            button = down;
        }

        internal static void Reset()
        {
            held.Clear();
            button = buttonDown = false;
            mousePosition = default;
        }

        internal static void EndFrame()
        {
            buttonDown = false;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>For the host: a registered prefab leaves the scene.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject prefab)
                PlayerLoop.roots.Remove(prefab);
            assets[path] = asset;
        }

        public static Object Load(string path)
        {
            return assets.TryGetValue(path, out var asset) ? asset : null;
        }

        /// <summary>A sprite or clip that nobody registered is a blank placeholder named after its path.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Unity's Resources.Load gives null for a path with no asset. This stub creates and
            // stores a blank Sprite or AudioClip instead, so later loads of that path return the
            // same object.
            if (!assets.ContainsKey(path) && (typeof(T) == typeof(Sprite) || typeof(T) == typeof(AudioClip)))
            {
                var blank = (T)Activator.CreateInstance(typeof(T));
                blank.name = path;
                assets[path] = blank;
            }
            return Load(path) as T;
        }

        internal static void Clear()
        {
            assets.Clear();
        }
    }

    /// <summary>For the host: the scene's roots and one frame of the engine's loop.</summary>
    public static class PlayerLoop
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double due;
        }

        internal class Repeat
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
        }

        const double Epsilon = 1e-6;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Repeat> invokes = new List<Repeat>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Empties the scene, the assets, the input and the clock.</summary>
        public static void Reset()
        {
            roots.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            routines.Clear();
            Resources.Clear();
            Input.Reset();
            Time.timeScale = 1;
            Time.time = 0;
        }

        /// <summary>The active objects of the scene, parents before children.</summary>
        internal static List<GameObject> Active()
        {
            var found = new List<GameObject>();
            foreach (var root in roots.ToArray())
                Collect(root.transform, found);
            return found;
        }

        static void Collect(Transform transform, List<GameObject> found, bool inactiveToo = false)
        {
            if (!inactiveToo && !transform.gameObject.activeSelf)
                return;
            found.Add(transform.gameObject);
            foreach (var child in transform.children)
                Collect(child, found, inactiveToo);
        }

        /// <summary>Physics, Start, Update, due invokes and coroutines, then the destroy queue.</summary>
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            var active = Active();
            // Each Rigidbody is stepped once per rendered frame here, whereas Unity runs physics
            // on its own fixed timestep, independent of the frame rate.
            foreach (var body in active.Select(go => go.GetComponent<Rigidbody>()).Where(body => body))
                body.Step();
            var behaviours = active.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours)
                if (!behaviour.started && Live(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            foreach (var behaviour in behaviours)
                if (behaviour.started && Live(behaviour))
                    Call(behaviour, "Update");
            foreach (var repeat in invokes.ToArray())
                if (!repeat.owner)
                    invokes.Remove(repeat);
                else if (Time.time + Epsilon >= repeat.due)
                {
                    repeat.due += repeat.rate;
                    Call(repeat.owner, repeat.method);
                }
            foreach (var routine in routines.ToArray())
                if (!routine.owner)
                    routines.Remove(routine);
                else if (Time.time + Epsilon >= routine.due)
                    Resume(routine);
            Input.EndFrame();
            for (int i = 0; i < destroyQueue.Count; i++)
                DestroyNow(destroyQueue[i]);
            destroyQueue.Clear();
        }

        static bool Live(Behaviour behaviour)
        {
            return behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>Runs a coroutine to its next yield; a WaitForSeconds waits scaled time.</summary>
        internal static void Resume(Routine routine)
        {
            routines.Remove(routine);
            try
            {
                if (!routine.body.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Report(routine.owner, e);
                return;
            }
            routine.due = Time.time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : Time.deltaTime);
            routines.Add(routine);
        }

        static void Call(MonoBehaviour behaviour, string name)
        {
            var key = (behaviour.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Report(behaviour, e.InnerException);
            }
        }

        /// <summary>As the engine's console: the script's name and the error; the loop goes on.</summary>
        static void Report(MonoBehaviour behaviour, Exception e)
        {
            Console.Error.WriteLine(behaviour.GetType().Name + ": " + e.GetType().Name + ": " + e.Message);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is Component component)
            {
                component.destroyed = true;
                component.owner.components.Remove(component);
                return;
            }
            var gameObject = (GameObject)obj;
            var tree = new List<GameObject>();
            Collect(gameObject.transform, tree, true);
            foreach (var behaviour in tree.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList())
                Call(behaviour, "OnDestroy");
            foreach (var go in tree)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            if (gameObject.transform.parent != null)
                gameObject.transform.parent.children.Remove(gameObject.transform);
            roots.Remove(gameObject);
        }
    }
}
