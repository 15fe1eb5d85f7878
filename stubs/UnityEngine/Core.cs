// Stand-in for the game engine's services: Time, Screen, Input (fed by the host), Application,
// PlayerPrefs (kept in a file in the data folder), Debug (to the console), WWW.EscapeURL and the
// Android bridge (no Android here). Written for this project; not the engine's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float frameTime, frameDelta, unscaledDelta, fixedTimeValue, scale = 1f;
        static int frames;
        static bool inFixedStep;

        /// <summary>Frames per second of game time; each frame lasts 1 / captureFramerate seconds.</summary>
        public static int captureFramerate = 60;
        public static float fixedDeltaTime = 0.02f;

        public static float time { get { return inFixedStep ? fixedTimeValue : frameTime; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float fixedTime { get { return fixedTimeValue; } }
        public static int frameCount { get { return frames; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }

        internal static void BeginFrame()
        {
            // Unlike Unity, where frame length follows the real clock unless captureFramerate is
            // set above zero, every frame here lasts exactly 1 / captureFramerate seconds, so at
            // the default 60 each frame adds about 0.0167 s times timeScale to time.
            unscaledDelta = 1f / captureFramerate;
            frameDelta = unscaledDelta * scale;
            frameTime += frameDelta;
            frames++;
        }

        internal static void BeginFixedStep()
        {
            fixedTimeValue += fixedDeltaTime;
            inFixedStep = true;
        }

        internal static void EndFixedStep() { inFixedStep = false; }

        internal static void Reset()
        {
            frameTime = frameDelta = unscaledDelta = fixedTimeValue = 0f;
            scale = 1f;
            frames = 0;
            inFixedStep = false;
            captureFramerate = 60;
            fixedDeltaTime = 0.02f;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        static int screenWidth = 1280, screenHeight = 720;

        public static int width { get { return screenWidth; } }
        public static int height { get { return screenHeight; } }

        public static Resolution[] resolutions
        {
            get { return new[] { new Resolution { width = screenWidth, height = screenHeight, refreshRate = Time.captureFramerate } }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The fullscreen argument is ignored and the new size holds at once, while Unity
            // applies a resolution switch only after the current frame has finished.
            screenWidth = width;
            screenHeight = height;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>The player's input for this frame, as the host feeds it between frames.</summary>
    public static class Input
    {
        static Vector3 pointer;
        static bool[] held = new bool[3], wasHeld = new bool[3], pressed = new bool[3], released = new bool[3];
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Vector2 scrollFed, scrollThisFrame;
        static Touch[] fingers = new Touch[0];

        public static Vector3 mousePosition { get { return pointer; } }
        public static Vector2 mouseScrollDelta { get { return scrollThisFrame; } }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return pressed[button]; }
        public static bool GetMouseButtonUp(int button) { return released[button]; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static int touchCount { get { return fingers.Length; } }
        public static Touch GetTouch(int index) { return fingers[index]; }

        // Host side: what the player does between frames.
        public static void SetMousePosition(Vector3 position) { pointer = position; }
        public static void SetMouseButton(int button, bool down) { held[button] = down; }
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void Scroll(Vector2 delta) { scrollFed += delta; }
        public static void SetTouches(params Touch[] current) { fingers = current ?? new Touch[0]; }

        internal static void BeginFrame()
        {
            for (int i = 0; i < held.Length; i++)
            {
                pressed[i] = held[i] && !wasHeld[i];
                released[i] = !held[i] && wasHeld[i];
                wasHeld[i] = held[i];
            }
            keysDown = new HashSet<KeyCode>(keys);
            keysDown.ExceptWith(lastKeys);
            lastKeys = new HashSet<KeyCode>(keys);
            scrollThisFrame = scrollFed;
            scrollFed = Vector2.zero;
        }

        internal static void Reset()
        {
            pointer = Vector3.zero;
            held = new bool[3]; wasHeld = new bool[3]; pressed = new bool[3]; released = new bool[3];
            keys.Clear(); lastKeys.Clear(); keysDown.Clear();
            scrollFed = scrollThisFrame = Vector2.zero;
            fingers = new Touch[0];
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        static string dataPath;

        /// <summary>The game's version, as the build settings give it.</summary>
        public static string version = "1.0";
        /// <summary>
        /// Setting this changes no frame length: Time takes each frame's length from
        /// captureFramerate alone, whereas Unity paces frames by targetFrameRate.
        /// </summary>
        public static int targetFrameRate = -1;
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Fixed to false, whereas Unity reports true in players on Android and iOS.
        /// </summary>
        public static bool isMobilePlatform { get { return false; } }
        public static event LogCallback logMessageReceived;

        /// <summary>The platform of the machine the player runs on.</summary>
        public static RuntimePlatform platform
        {
            get
            {
                // Only player values come back here, never an Editor value, unlike Unity running
                // inside its editor; a Windows NT host gives WindowsPlayer, a host with the macOS
                // CoreServices folder gives OSXPlayer, and any other gives LinuxPlayer.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT) return RuntimePlatform.WindowsPlayer;
                if (Directory.Exists("/System/Library/CoreServices")) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>The data folder: set by the host, else GAME_DATA_PATH, else ./data.</summary>
        public static string persistentDataPath
        {
            // Unity's persistentDataPath is read-only; here the host may set it, and every read
            // also creates the folder if it is absent.
            get
            {
                if (dataPath == null)
                    dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Environment.CurrentDirectory, "data");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        /// <summary>There is no browser here: the address is printed.</summary>
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }

        internal static void Report(string condition, LogType type)
        {
            LogCallback handler = logMessageReceived;
            // The stack trace handed to listeners is always empty here, while Unity passes the
            // trace of the logging call where it has one.
            if (handler != null) handler(condition, string.Empty, type);
        }
    }

    /// <summary>Whole-number preferences, kept in PlayerPrefs.txt in the data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, int> Values
        {
            get
            {
                string file = FilePath;
                if (values != null && loadedFrom == file) return values;
                values = new Dictionary<string, int>();
                loadedFrom = file;
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int tab = line.LastIndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1), CultureInfo.InvariantCulture);
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Each SetInt writes the whole file at once, while Unity keeps changes in memory until
            // Save is called or the player quits.
            Save();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> entry in Values) lines.Add(entry.Key + "\t" + entry.Value.ToString(CultureInfo.InvariantCulture));
            File.WriteAllLines(FilePath, lines.ToArray());
        }

        internal static void Reset()
        {
            values = null;
            loadedFrom = null;
        }
    }

    public static class Debug
    {
        static void Write(LogType type, string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(prefix + text);
            Application.Report(text, type);
        }

        public static void Log(object message) { Write(LogType.Log, string.Empty, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, "Warning: ", message); }
        public static void LogError(object message) { Write(LogType.Error, "Error: ", message); }

        public static void LogException(Exception exception)
        {
            string where = exception.StackTrace == null ? string.Empty : " " + exception.StackTrace.Split('\n')[0].Trim();
            Write(LogType.Exception, "Exception: ", exception.GetType().Name + ": " + exception.Message + where);
        }

        // Nothing is drawn and nothing pauses: there is no editor here.
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void Break() { }
    }

    public sealed class WWW
    {
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }

    /// <summary>No Android here: the bridge answers nothing.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            Debug.LogWarning("AndroidJavaObject " + className + "." + fieldName + ": no Android here");
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.LogWarning("AndroidJavaObject " + className + "." + methodName + ": no Android here");
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
