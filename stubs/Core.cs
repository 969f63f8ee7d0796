// Stand-in for Unity's value types and services (Vector2, Vector3, Color, Mathf, Random, Debug,
// Time, Input, Screen, Application, PlayerPrefs, Resources, WWW, the yield instructions, Sprite,
// Material, AudioSource): only the members the game scripts and the host call. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        // the maximum is left out
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static readonly bool[] held = new bool[3];
        private static readonly bool[] heldBefore = new bool[3];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return held[button] && !heldBefore[button]; }
        public static bool GetMouseButtonUp(int button) { return !held[button] && heldBefore[button]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void EndFrame()
        {
            Array.Copy(held, heldBefore, held.Length);
            keysDown.Clear();
        }

        internal static void Reset()
        {
            Array.Clear(held);
            Array.Clear(heldBefore);
            keysDown.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Always 960 here, unlike Unity, which reports the real screen height.
        /// </summary>
        public static int height { get { return 960; } }
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>
        /// Always Android here, unlike Unity, which reports the platform the player runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// Only sets Engine.quitRequested here, while Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() { Engine.quitRequested = true; }
    }

    // Kept in a plain file: one "key<TAB>i|s<TAB>value" line each.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string file;

        internal static void Load(string path)
        {
            values.Clear();
            file = path;
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] f = line.Split('\t');
                if (f.Length == 3) values[f[0]] = f[1] == "i" ? (object)int.Parse(f[2]) : f[2];
            }
        }

        public static void Save()
        {
            // Values reach the file only through this call, and not at all before Load has set a
            // path, whereas Unity also saves PlayerPrefs by itself on quit.
            if (file == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> v in values)
                lines.Add(v.Key + "\t" + (v.Value is int ? "i" : "s") + "\t" + v.Value);
            File.WriteAllLines(file, lines);
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        // The prefab registered by the host under that path; Instantiate builds it.
        public static Object Load(string path)
        {
            if (!loaded.TryGetValue(path, out GameObject prefab))
            {
                // A path not registered in Engine.prefabs throws KeyNotFoundException here, unlike
                // Unity, which returns null.
                prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1)) { build = Engine.prefabs[path] };
                loaded[path] = prefab;
            }
            return prefab;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    // Reads a local file; a coroutine that yields it goes on the next frame.
    public class WWW
    {
        public byte[] bytes { get; private set; }
        public bool isDone { get { return true; } }
        /// <summary>
        /// The url is read at once and in full as a local file path, so isDone is always true,
        /// while Unity fetches asynchronously.
        /// </summary>
        public WWW(string url) { bytes = File.ReadAllBytes(url); }
    }

    public class AsyncOperation
    {
        internal string sceneName;
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop here, whereas in Unity it turns false when the clip
        /// ends; nothing is heard.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads on the next frame; held at 0.9 until allowSceneActivation is true.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            Engine.loading = op;
            return op;
        }
    }
}
