// Stand-in for the Unity engine: scenes, the frame, time, input settings and the log.
// Written from what the scripts in src/ call; not Unity's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    // Keeps the scenes, each a name and the code that builds its objects, and the objects of the running one.
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pending;
        internal static bool building;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void Register(string name, Action build) => scenes[name] = build;

        // Loads at the end of the frame.
        public static void LoadScene(string name) => pending = scenes.ContainsKey(name) ? name : throw new ArgumentException("Scene '" + name + "' is not registered");

        internal static void Frame(float seconds)
        {
            Time.deltaTime = seconds;
            Time.time += seconds;
            Time.timeSinceLevelLoad += seconds;
            Input.NextFrame();
            foreach (var source in Object.FindObjectsOfType<AudioSource>())
                source.Advance(seconds);

            var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            var routines = coroutines.ToList();
            foreach (var behaviour in behaviours.Where(b => b.enabled && !b.started).ToList())
            {
                behaviour.started = true;
                Object.Send(behaviour, "Start");
            }
            foreach (var behaviour in behaviours)
                if (behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    Object.Send(behaviour, "Update");
            foreach (var entry in routines)
                if (!entry.owner || !entry.routine.MoveNext())
                    coroutines.Remove(entry);

            Triggers();
            foreach (var entry in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(entry);
                Object.DestroyImmediate(entry.target);
            }
            if (pending != null)
                Load();
        }

        // Circle colliders: enter and exit go to both objects' scripts when two start or stop overlapping.
        static void Triggers()
        {
            var colliders = Object.FindObjectsOfType<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && Vector2.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                        now.Add((a, b));
                }
            foreach (var (a, b) in now.Except(touching))
                Tell(a, b, "OnTriggerEnter2D");
            foreach (var (a, b) in touching.Except(now))
                Tell(a, b, "OnTriggerExit2D");
            touching = now;
        }

        static void Tell(Collider2D a, Collider2D b, string message)
        {
            foreach (var (to, other) in new[] { (a, b), (b, a) })
                foreach (var behaviour in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (behaviour)
                        Object.Send(behaviour, message, other);
        }

        // Every object not kept goes; the builder makes the new ones and sets their fields, then each new
        // component gets its Awake in creation order.
        static void Load()
        {
            var build = scenes[pending];
            pending = null;
            foreach (var gameObject in objects.Where(o => !o.kept && o.transform.parent is null).ToList())
                Object.DestroyImmediate(gameObject);
            Time.timeSinceLevelLoad = 0f;
            int first = objects.Count;
            building = true;
            build();
            building = false;
            foreach (var gameObject in objects.Skip(first).ToList())
                foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (!gameObject.destroyed)
                        Object.Send(behaviour, "Awake");
        }

        internal static void Reset()
        {
            foreach (var gameObject in objects.ToList())
                Object.DestroyImmediate(gameObject);
            scenes.Clear();
            coroutines.Clear();
            destroys.Clear();
            touching.Clear();
            pending = null;
        }
    }
}

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying { get; private set; } = true;

        public static void LoadLevel(string name) => SceneManager.LoadScene(name);

        public static void Quit()
        {
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                Object.Send(behaviour, "OnApplicationQuit");
            isPlaying = false;
        }

        // Not Unity's: runs one frame of the given length, for the example's loop and the tests.
        public static void Frame(float seconds) => SceneManager.Frame(seconds);

        // Not Unity's: back to a new engine, for a test.
        public static void Reset()
        {
            SceneManager.Reset();
            Time.time = Time.deltaTime = Time.timeSinceLevelLoad = 0f;
            Input.Reset();
            isPlaying = true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    // The input settings are the tables buttons (button name to key) and axes (axis name to device axis).
    public static class Input
    {
        public static readonly Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode>();
        public static readonly Dictionary<string, string> axes = new Dictionary<string, string>();
        static readonly Dictionary<string, float> deviceAxes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> next = new HashSet<KeyCode>();
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        // Not Unity's: a key goes down or up, or a device axis moves, for the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                next.Add(key);
            else
                next.Remove(key);
        }

        public static void SetAxis(string deviceAxis, float value) => deviceAxes[deviceAxis] = value;

        internal static void NextFrame()
        {
            before = held;
            held = new HashSet<KeyCode>(next);
        }

        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetButton(string buttonName) => held.Contains(Button(buttonName));
        public static bool GetButtonDown(string buttonName) => GetKeyDown(Button(buttonName));

        public static float GetAxis(string axisName) =>
            axes.TryGetValue(axisName, out var device) ? deviceAxes.GetValueOrDefault(device) : throw new ArgumentException("Input Axis " + axisName + " is not setup.");

        static KeyCode Button(string buttonName) =>
            buttons.TryGetValue(buttonName, out var key) ? key : throw new ArgumentException("Input Button " + buttonName + " is not setup.");

        internal static void Reset()
        {
            buttons.Clear();
            axes.Clear();
            deviceAxes.Clear();
            next.Clear();
            held.Clear();
            before.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
