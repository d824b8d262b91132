// Stand-in for the Unity engine (UnityEngine): time, the application and device (screen, input,
// log, saved preferences, random numbers) as a plain host on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>Game time: each frame of EngineLoop adds 1/60 s (scaled by timeScale).</summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        /// <summary>Unscaled game time: counts on while timeScale is 0.</summary>
        public static float realtimeSinceStartup
        {
            // Unity's realtimeSinceStartup measures wall-clock time since startup, whereas this
            // stub returns the summed fixed frame lengths, so it only advances when EngineLoop
            // steps a frame.
            get { return unscaledTime; }
        }

        internal static void Advance()
        {
            frameCount++;
            // Each frame counts as exactly EngineLoop.FrameSeconds here, whereas Unity measures
            // the real time between frames.
            unscaledDeltaTime = EngineLoop.FrameSeconds;
            unscaledTime += unscaledDeltaTime;
            deltaTime = EngineLoop.FrameSeconds * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum RuntimePlatform
    {
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every Debug.Log* line, as it is written.</summary>
        public static event LogCallback logMessageReceived;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(EngineLoop.DataFolder);
                return EngineLoop.DataFolder;
            }
        }

        public static string temporaryCachePath
        {
            get { return Path.Combine(persistentDataPath, "Cache"); }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        /// <summary>The host program's name.</summary>
        public static string identifier
        {
            get { return System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? ""; }
        }

        public static string version
        {
            get { return EngineLoop.Version; }
        }

        public static RuntimePlatform platform
        {
            get { return EngineLoop.Platform; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static NetworkReachability internetReachability
        {
            // This stub always reports local-area reachability, whereas Unity reports the device's
            // actual network state.
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            // This stub only sets a flag for the host loop, whereas Unity's Quit shuts the player
            // down.
            EngineLoop.QuitRequested = true;
        }

        /// <summary>No browser here: the address is logged.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        internal static void Logged(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    /// <summary>The immediate-mode GUI: nothing is drawn here.</summary>
    public static class GUI
    {
        public static void Box(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text)
        {
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are settable here, with fixed 1280x720 defaults, whereas in Unity they are
        /// read-only and report the actual screen size.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        KeypadEnter = 271,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public float pressure { get; set; }
    }

    /// <summary>No device input but the keys that the host presses (EngineLoop.PressKey).</summary>
    public static class Input
    {
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static Queue<bool> taps = new Queue<bool>();
        static Queue<Vector3> tapPositions = new Queue<Vector3>();
        static bool mouseDown, mouseUp, mouseHeld;
        static Vector3 mouse;

        internal static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        /// <summary>A touch at the screen point: the mouse button goes down there in the next frame, up in the one after.</summary>
        public static void Touch(Vector3 screenPoint)
        {
            taps.Enqueue(true);
            tapPositions.Enqueue(screenPoint);
            taps.Enqueue(false);
            tapPositions.Enqueue(screenPoint);
        }

        /// <summary>Keys pressed since the last frame read as down during this one; the next queued touch moves the mouse.</summary>
        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
            mouseDown = mouseUp = false;
            if (taps.Count > 0)
            {
                bool press = taps.Dequeue();
                mouse = tapPositions.Dequeue();
                mouseDown = mouseHeld = press;
                mouseUp = !press;
            }
        }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            taps.Clear();
            tapPositions.Clear();
            mouseDown = mouseUp = mouseHeld = false;
            mouse = Vector3.zero;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static Touch[] touches
        {
            // This stub always returns an empty array, whereas Unity lists the current touches;
            // taps reach scripts only as mouse button 0 through Touch().
            get { return new Touch[0]; }
        }

    }

    public static partial class EngineLoop
    {
        /// <summary>The key reads as pressed (GetKeyDown) during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }
    }

    /// <summary>The engine's log, written to standard error.</summary>
    public static class Debug
    {
        public static bool isDebugBuild
        {
            // This stub always returns false, whereas Unity returns true in the editor and in
            // development builds.
            get { return false; }
        }

        static void Write(LogType type, object message, string stackTrace = "")
        {
            var text = message?.ToString() ?? "Null";
            Console.Error.WriteLine("[" + type + "] " + text);
            Application.Logged(text, stackTrace, type);
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void Log(object message, Object context)
        {
            // The context object is ignored here, whereas Unity uses it to point at the object in
            // the editor.
            Write(LogType.Log, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.ToString(), exception.StackTrace ?? "");
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }
    }

    /// <summary>Preferences kept in PlayerPrefs.json in the data folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Store Prefs
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return store;
            }
        }

        /// <summary>Read again from the file at the next call (the data folder may have changed).</summary>
        internal static void Reload()
        {
            store = null;
        }

        public static void Save()
        {
            if (store != null)
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(store));
            }
        }

        static void Set<T>(Dictionary<string, T> values, string key, T value)
        {
            DeleteKey(key);
            values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Set(Prefs.ints, key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(Prefs.floats, key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(Prefs.strings, key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.ints.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Prefs.floats.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs.strings.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            bool removed = Prefs.ints.Remove(key) | Prefs.floats.Remove(key) | Prefs.strings.Remove(key);
            if (removed)
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }
    }

    public static class Random
    {
        /// <summary>
        /// The fixed seed of 0 gives the same sequence on every run, whereas Unity seeds its
        /// generator differently at each start.
        /// </summary>
        static readonly System.Random random = new System.Random(0);

        /// <summary>min inclusive, max exclusive.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        /// <summary>Both ends inclusive.</summary>
        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so apart from float rounding the result stays below max,
            // whereas Unity's float Range can return max.
            return min + (float)random.NextDouble() * (max - min);
        }

    }

    public static class SystemInfo
    {
        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        /// <summary>The built-in layers, then each new name gets the next free user layer.</summary>
        public static int NameToLayer(string layerName)
        {
            // An unknown name is registered here and gets a layer of its own, whereas Unity
            // returns -1. The list is padded to 8 entries first, so the first new name gets layer
            // 8, the next one 9, and GetMask gives that name bit 1 << 8.
            if (names.IndexOf(layerName) < 0)
            {
                while (names.Count < 8)
                {
                    names.Add("");
                }
                names.Add(layerName);
            }
            return names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Aggregate(0, (mask, n) => mask | (1 << NameToLayer(n)));
        }
    }

    /// <summary>Java objects exist only on Android; this host is not one, so calls answer defaults.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return default;
        }

        public T GetStatic<T>(string fieldName)
        {
            return default;
        }

        public void Dispose()
        {
        }
    }
}
