// Stand-in for Unity's runtime statics: Time, Random, Debug, Input, Screen, Application, PlayerPrefs and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// Always equals time here, while Unity reports the start of the latest fixed-update step.
        /// </summary>
        public static float fixedTime => time;
        public static int frameCount { get; internal set; }
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();
        public static void InitState(int seed) => _random = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);
        /// <summary>
        /// NextDouble never reaches 1, so max itself is never returned, unlike Unity's float Range,
        /// which includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static Action<string> Output = Console.WriteLine;
        public static void Log(object message) => Output(message?.ToString());
        public static void LogFormat(string format, params object[] args) => Output(string.Format(format, args));
        public static void LogWarning(object message) => Output("Warning: " + message);
        public static void LogError(object message) => Output("Error: " + message);
        public static void LogException(Exception e) => Output("Exception: " + e);
        /// <summary>
        /// Draws nothing; Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public enum KeyCode { None, Escape, Space, Return, LeftArrow, RightArrow, UpArrow, DownArrow }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    // The host sets what is held this frame; EngineLoop clears the one-frame parts after each frame.
    public static class Input
    {
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static readonly HashSet<int> MouseButtons = new HashSet<int>();
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static bool touchSupported { get; set; }
        public static bool mousePresent { get; set; } = true;
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
        public static bool GetMouseButton(int button) => MouseButtons.Contains(button);

        internal static void EndFrame()
        {
            KeysDown.Clear();
            mouseScrollDelta = Vector2.zero;
            touches = new Touch[0];
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; }
    }

    public static class Application
    {
        private static string _path;

        public static string persistentDataPath
        {
            get
            {
                _path ??= Environment.GetEnvironmentVariable("HURRICANE_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hurricane-outbreak");
                Directory.CreateDirectory(_path);
                return _path;
            }
            set { _path = value; PlayerPrefs.Reload(); }
        }

        public static void Quit() => EngineLoop.QuitRequested = true;
    }

    // Kept in playerprefs.json under persistentDataPath.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;
        private static string File => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, object> Values => _values ??= System.IO.File.Exists(File)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, object>();

        internal static void Reload() => _values = null;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) ? Convert.ToSingle(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v.ToString() : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void Save() => System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Values));

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Writes the file on every set, whereas Unity keeps changes in memory until Save is
            // called or the application quits.
            Save();
        }
    }

    [AttributeUsage(AttributeTargets.All)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.All)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.All)] public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
