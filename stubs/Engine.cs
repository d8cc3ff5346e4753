// Stand-in for Unity, not Unity: the frame loop, scenes, time, input, randomness, the log and saved preferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: it steps frames and reads what the engine prints.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<MonoBehaviour> awaiting = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Where the engine's lines go: sounds, Debug.Log and scene loads, each after the game time.</summary>
        public static Action<string> Output = Console.WriteLine;

        internal static void Print(string line) => Output(FormattableString.Invariant($"{Time.time:0.00} {line}"));

        internal static void Call(Component target, string method, params object[] args)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(target, args);
        }

        internal static void RunAwakes()
        {
            MonoBehaviour[] batch = awaiting.ToArray();
            awaiting.Clear();
            foreach (var b in batch)
                if (!b.destroyed)
                    Call(b, "Awake");
        }

        /// <summary>
        /// One frame: Start of behaviours not yet started, the physics step, Update of every enabled
        /// behaviour in scene order, the frame's Destroys, then a scene load asked for in the frame.
        /// Objects made during the frame start in the next one.
        /// </summary>
        public static void Step(float dt = 0.02f)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            MonoBehaviour[] behaviours = live.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
            foreach (var b in behaviours)
                if (!b.started && b.enabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            Physics.Simulate(dt);
            foreach (var b in behaviours)
                if (b.started && b.enabled)
                    Call(b, "Update");
            foreach (var o in doomed.ToArray())
                DestroyNow(o);
            doomed.Clear();
            Input.EndFrame();
            if (SceneManager.next is int index)
            {
                SceneManager.next = null;
                SceneManager.Load(index);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            o.destroyed = true;
            if (o is GameObject g)
            {
                live.Remove(g);
                foreach (var c in g.components)
                {
                    if (c is MonoBehaviour b)
                        Call(b, "OnDestroy");
                    c.destroyed = true;
                }
                foreach (var child in g.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                g.transform.SetParent(null, false);
            }
            else if (o is Component c)
                c.gameObject.components.Remove(c);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { None = 0, Space = 32, I = 105, LeftShift = 304, Mouse0 = 323, Mouse1 }

    /// <summary>Fed by the host: a key or button is down only in the first frame it is held, up only in the frame it is let go.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

        internal static void EndFrame() => heldBefore = new HashSet<KeyCode>(held);

        /// <summary>Lets go of every key, button and axis.</summary>
        public static void Reset()
        {
            held.Clear();
            heldBefore.Clear();
            axes.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => !held.Contains(KeyCode.Mouse0 + button) && heldBefore.Contains(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());

        /// <summary>Drawing is the renderer's; the stand-in has none.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    /// <summary>Kept in a key=value file, so that a second start remembers.</summary>
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";

        static Dictionary<string, string> Read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key) => Read().TryGetValue(key, out string value) ? int.Parse(value) : 0;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value.ToString();
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host registers one builder, with the scene's name, for each build index.</summary>
        public static readonly Dictionary<int, (string name, Action build)> builders = new Dictionary<int, (string, Action)>();
        internal static int? next;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => next = sceneBuildIndex;

        /// <summary>Destroys every scene object, builds the scene of that index and runs its Awakes.</summary>
        public static void Load(int sceneBuildIndex)
        {
            foreach (var g in Engine.live.ToArray())
                Engine.DestroyNow(g);
            Engine.doomed.Clear();
            Physics.ignored.Clear();
            Engine.Print($"scene {sceneBuildIndex} {builders[sceneBuildIndex].name}");
            builders[sceneBuildIndex].build();
            Engine.RunAwakes();
        }
    }
}
