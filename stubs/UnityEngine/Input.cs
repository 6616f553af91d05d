// Stand-in for the Unity engine: input, time, screen, logging, the application, PlayerPrefs and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>The keys the scripts read, with Unity's values.</summary>
    public enum KeyCode
    {
        Escape = 27, Space = 32,
        C = 99, D = 100, F = 102, G = 103, I = 105, J = 106, K = 107, L = 108, O = 111, P = 112,
        Q = 113, R = 114, S = 115, T = 116, U = 117, Z = 122,
        DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        LeftShift = 304, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static bool click, clickNow;
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>Called at the start of each frame: a key is down on the frame it went down.</summary>
        internal static void NextFrame()
        {
            down = new HashSet<KeyCode>(held);
            down.ExceptWith(previous);
            previous = new HashSet<KeyCode>(held);
            clickNow = click;
            click = false;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>By Unity's key name, such as "escape" or "r".</summary>
        public static bool GetKey(string name) => GetKey(Enum.Parse<KeyCode>(name.Replace(" ", ""), true));
        public static bool GetKeyDown(string name) => GetKeyDown(Enum.Parse<KeyCode>(name.Replace(" ", ""), true));

        /// <summary>
        /// Only button 0 ever reads as down in this stub, and only on the frame after the host's
        /// click, unlike Unity, which also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && clickNow;
    }

    public static class Time
    {
        /// <summary>A fixed 1/60 s, inside FixedUpdate too.</summary>
        public static float deltaTime => 1f / 60f;
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, unlike Unity, which reports the current window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        internal static bool quit;
        internal static string dataPath;
        internal static readonly List<string> levels = new List<string>();

        public static string persistentDataPath
        {
            get
            {
                dataPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity3d");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
        }

        public static bool isEditor => false;
        public static bool isWebPlayer => false;

        /// <summary>Sends OnApplicationQuit to every script; then the host loop ends.</summary>
        public static void Quit()
        {
            World.SendToAll("OnApplicationQuit");
            quit = true;
        }

        /// <summary>Scenes are numbered in the order first loaded.</summary>
        public static int loadedLevel => levels.IndexOf(SceneManagement.SceneManager.GetActiveScene().name);
        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(levels[index]);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept only in memory in this stub, so values are lost when the process ends, unlike
        /// Unity, which saves PlayerPrefs to disk.
        /// </summary>
        internal static Dictionary<string, string> values = new Dictionary<string, string>();
        public static string GetString(string key) => values.TryGetValue(key, out string v) ? v : "";
        public static void SetString(string key, string value) => values[key] = value;
    }

    /// <summary>JSON over public fields; malformed text throws ArgumentException.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);

        public static T FromJson<T>(string json)
        {
            try
            {
                return (T)JsonSerializer.Deserialize(json, typeof(T), Options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }
}
