// Stand-in for Unity's host services: Input (fed by the player), Screen, Application, SystemInfo, Handheld,
// PlayerPrefs (one plain file; its path is a setting), Debug (to stderr).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Always 0 here, so touch handling never runs; Unity reports the number of current
        /// touches.
        /// </summary>
        public static int touchCount => 0;

        /// <summary>The host presses a key (held until Release).</summary>
        public static void Press(KeyCode k) { if (_held.Add(k)) _down.Add(k); }
        public static void Release(KeyCode k) { if (_held.Remove(k)) _up.Add(k); }
        internal static void EndFrame() { _down.Clear(); _up.Clear(); }
        internal static void Reset() { _held.Clear(); EndFrame(); }

        public static bool GetKey(KeyCode k) => _held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => _down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => _up.Contains(k);
        public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1366x768 whatever the window, where Unity reports the current screen or window
        /// size.
        /// </summary>
        public static int width => 1366;
        public static int height => 768;
    }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum RuntimePlatform { LinuxPlayer = 13, Android = 11 }

    public static class Application
    {
        public static bool isQuitting { get; internal set; }
        public static void Quit() => Engine.RequestQuit();
        /// <summary>
        /// Always true here; in Unity it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage
        {
            get
            {
                var lang = (Environment.GetEnvironmentVariable("LANG") ?? "").ToLowerInvariant();
                if (lang.StartsWith("zh")) return lang.Contains("tw") || lang.Contains("hk") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                if (lang.StartsWith("en")) return SystemLanguage.English;
                if (lang.StartsWith("fr")) return SystemLanguage.French;
                if (lang.StartsWith("de")) return SystemLanguage.German;
                if (lang.StartsWith("ja")) return SystemLanguage.Japanese;
                return SystemLanguage.Unknown;
            }
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in player (" + Environment.OSVersion.Platform + ")";
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public static class Handheld
    {
        /// <summary>
        /// Plays nothing: it only logs the path and returns true at once, where Unity plays the
        /// movie full screen on a handheld device.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bg, FullScreenMovieControlMode mode)
        {
            Debug.Log("PlayFullScreenMovie " + path);
            return true;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string _path;

        /// <summary>The file the prefs live in: GAME_PREFS, else ~/.runner-game/prefs.txt; a host may set it.</summary>
        public static string FilePath
        {
            get => _path ??= Environment.GetEnvironmentVariable("GAME_PREFS")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".runner-game", "prefs.txt");
            set { _path = value; _values = null; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) _values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                    }
                return _values;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("=", "\\e");
        static string Unescape(string s) => s.Replace("\\e", "=").Replace("\\n", "\n").Replace("\\\\", "\\");

        public static void Save()
        {
            var dir = Path.GetDirectoryName(FilePath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "=" + Escape(p.Value)));
        }
        /// <summary>
        /// Each set writes the whole file at once, while Unity keeps changes in memory until Save
        /// or quitting.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int def = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var r) ? r : def;
        public static float GetFloat(string key, float def = 0) => Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var r) ? r : def;
        public static string GetString(string key, string def = "") => Values.TryGetValue(key, out var v) ? v : def;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        /// <summary>
        /// The context is ignored; Unity uses it to point at the object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine(e);
    }
}
