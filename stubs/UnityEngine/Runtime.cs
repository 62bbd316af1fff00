// Stand-in for the Unity engine's runtime (UnityEngine): the player loop that runs the scripts, time,
// logging, the application and PlayerPrefs, kept in memory. Not the engine; written from the
// scripts' calls, plus what the host and the tests need to play the engine's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's handle on the player loop.</summary>
    public static class Engine
    {
        /// <summary>One frame lasts this much unscaled time (1/32 s, exact in binary).</summary>
        public const float frameTime = 1f / 32;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;

        public static IEnumerable<GameObject> Objects => objects;

        /// <summary>
        /// Awake once, then Start once, then Update, on each enabled script of an active object,
        /// then the coroutines whose wait is over.
        /// </summary>
        public static void RunFrame()
        {
            frameCount++;
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            var scripts = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var s in scripts.Where(s => !s.awoken))
            {
                s.awoken = true;
                Send(s, "Awake");
            }
            foreach (var s in scripts.Where(s => !s.started && s.enabled && Live(s)))
            {
                s.started = true;
                Send(s, "Start");
            }
            foreach (var s in scripts.Where(s => s.started && s.enabled && Live(s)))
            {
                Send(s, "Update");
            }
            foreach (var co in coroutines.ToList())
            {
                co.Step();
            }
            coroutines.RemoveAll(co => co.done);
        }

        /// <summary>The physics engine's part: one object enters or leaves another's trigger.</summary>
        public static void Trigger(GameObject a, GameObject b, bool enter)
        {
            string message = enter ? "OnTriggerEnter" : "OnTriggerExit";
            Collider ca = a.GetComponent<Collider>() ?? a.AddComponent<Collider>();
            Collider cb = b.GetComponent<Collider>() ?? b.AddComponent<Collider>();
            foreach (var s in a.components.OfType<MonoBehaviour>().ToList())
            {
                Send(s, message, cb);
            }
            foreach (var s in b.components.OfType<MonoBehaviour>().ToList())
            {
                Send(s, message, ca);
            }
        }

        /// <summary>Empties the engine: no objects, time 0, empty PlayerPrefs and log.</summary>
        public static void Reset()
        {
            foreach (var o in objects)
            {
                o.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            frameCount = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Debug.log.Clear();
            Application.quit = false;
            PlayerPrefs.DeleteAll();
            SceneManager.Reset();
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.axes.Clear();
            Purchasing.UnityPurchasing.approveNext = false;
        }

        internal static void Destroy(GameObject o)
        {
            foreach (var t in o.transform.SelfAndDescendants().ToList())
            {
                t.gameObject.destroyed = true;
                t.gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(t.gameObject);
            }
        }

        static bool Live(MonoBehaviour s) => !s.destroyed && s.gameObject.activeInHierarchy;

        static void Send(MonoBehaviour s, string message, params object[] args)
        {
            MethodInfo m = s.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, args.Select(a => a.GetType()).ToArray(), null);
            m?.Invoke(s, args);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
    }

    public static class Debug
    {
        /// <summary>Every line logged since the last reset.</summary>
        public static readonly List<string> log = new List<string>();

        public static void Log(object message)
        {
            log.Add(message?.ToString());
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static bool quit { get; internal set; }

        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        public static void Quit() => quit = true;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }
}
