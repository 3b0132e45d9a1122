// Stand-in for Unity (UnityEngine): Time, Debug, Application, Screen, PlayerPrefs, Input, Camera, Canvas, CanvasGroup, ParticleSystem, audio (silent), LayerMask, SceneManager.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => UnityHost.FrameTime;
    }

    public interface ILogger { bool logEnabled { get; set; } }

    public static class Debug
    {
        class Logger : ILogger { public bool logEnabled { get; set; } = true; }
        public static ILogger unityLogger { get; } = new Logger();
        public static bool isDebugBuild => UnityHost.DebugBuild;
        static bool On => unityLogger.logEnabled && UnityHost.LogToConsole;
        public static void Log(object message) { if (On) Console.WriteLine(message); }
        public static void LogWarning(object message) { if (On) Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { if (unityLogger.logEnabled && UnityHost.ShowsErrors) Console.Error.WriteLine("Error: " + message); }
    }

    public enum RuntimePlatform { Android = 11 }

    public static class Application
    {
        /// <summary>
        /// Always Android whatever machine runs the code; Unity reports the running platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath
        {
            get { string p = Path.Combine(Path.GetTempPath(), "game-persistent"); Directory.CreateDirectory(p); return p; }
        }
        // Sets UnityHost.QuitRequested and sends OnApplicationQuit, as a quitting player does.
        public static void Quit()
        {
            if (UnityHost.QuitRequested) return;
            UnityHost.QuitRequested = true;
            UnityHost.Broadcast("OnApplicationQuit");
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080; Unity reports the current screen width in pixels.
        /// </summary>
        public static int width => 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held only in memory, so values are lost when the process ends; Unity stores them on the
        /// device.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    // Mouse state set by the host (UnityHost.MouseDown/MouseMove/MouseUp/KeyDown); at most one press or release per frame.
    public static class Input
    {
        internal static readonly Queue<(int kind, float x, float y, KeyCode key)> queue = new Queue<(int, float, float, KeyCode)>();
        static Vector3 pos;
        static bool held, down, up;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition => pos;
        /// <summary>
        /// A held mouse counts as one touch here; in Unity a mouse press alone leaves touchCount at
        /// 0.
        /// </summary>
        public static int touchCount => held ? 1 : 0;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void BeginFrame()
        {
            down = up = false;
            keys.Clear();
            while (queue.Count > 0)
            {
                var e = queue.Dequeue();
                if (e.kind == 3) { keys.Add(e.key); continue; }
                if (e.kind != 2) pos = new Vector3(e.x, e.y, 0);
                if (e.kind == 1) { held = down = true; return; }
                if (e.kind == 2) { held = false; up = true; return; }
            }
        }

        internal static void Clear() { queue.Clear(); pos = Vector3.zero; held = down = up = false; keys.Clear(); }
    }

    // Screen and world coincide.
    public class Camera : Behaviour
    {
        internal static Camera cached;
        public static Camera main
        {
            get
            {
                if (cached != null && cached.gameObject.activeInHierarchy) return cached;
                foreach (var c in Object.FindObjectsOfType<Camera>()) if (c.CompareTag("MainCamera")) return cached = c;
                // With no active camera tagged MainCamera, one is made here; Unity's Camera.main
                // returns null.
                var g = new GameObject("Main Camera") { tag = "MainCamera" };
                return cached = g.AddComponent<Camera>();
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class ParticleSystem : Component
    {
        public struct MainModule { public float duration, startLifetimeMultiplier; }
        /// <summary>
        /// Always 1 and 1 whatever the settings; Unity reports the system's real values.
        /// </summary>
        public MainModule main => new MainModule { duration = 1, startLifetimeMultiplier = 1 };
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "BallAndWall", "effect" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName == "IgnoreRaycast" ? "Ignore Raycast" : layerName);
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // The load happens at the end of the current frame, as in Unity.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => UnityHost.RequestScene(sceneName);
    }
}

// Empty: src/SuccessUI.cs and SuccessUIOld.cs only import it.
namespace UnityEngine.Serialization { }
