// Stands in for the Unity engine: Time, Application, Debug, Input, Screen, LayerMask, WWW.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        internal static float _time, _unscaledTime, _deltaTime, _unscaledDeltaTime, _fixedTime, _levelLoadTime;
        internal static float _timeScale = 1f, _fixedDeltaTime = 0.02f;
        internal static int _frameCount;
        internal static bool _inFixedStep;

        /// <summary>Scaled time; inside FixedUpdate the time of the fixed step, as in Unity.</summary>
        public static float time => _inFixedStep ? _fixedTime : _time;
        public static float deltaTime => _inFixedStep ? _fixedDeltaTime : _deltaTime;
        public static float unscaledTime => _unscaledTime;
        public static float unscaledDeltaTime => _unscaledDeltaTime;
        public static float timeSinceLevelLoad => time - _levelLoadTime;
        public static int frameCount => _frameCount;

        /// <summary>Unscaled seconds since the start: the sum of the frames' lengths, so runs stay deterministic.</summary>
        public static float realtimeSinceStartup => _unscaledTime;

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value >= 0f ? value : throw new ArgumentException("Time.timeScale can't be negative"); }
        }

        /// <summary>The fixed step length (Unity keeps it at least 0.0001).</summary>
        public static float fixedDeltaTime
        {
            get { return _fixedDeltaTime; }
            set { _fixedDeltaTime = Math.Max(value, 0.0001f); }
        }

        internal static void BeginFrame(float seconds)
        {
            _frameCount++;
            _unscaledDeltaTime = seconds;
            _unscaledTime += seconds;
            _deltaTime = seconds * _timeScale;
            _time += _deltaTime;
        }

        internal static void ResetTime()
        {
            _time = _unscaledTime = _deltaTime = _unscaledDeltaTime = _fixedTime = _levelLoadTime = 0f;
            _timeScale = 1f;
            _fixedDeltaTime = 0.02f;
            _frameCount = 0;
            _inFixedStep = false;
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string _persistentDataPath;

        /// <summary>Raised on the main thread for every log line (lines logged on other threads: at the next frame).</summary>
        public static event LogCallback logMessageReceived;

        public static string version => Device.Version;
        public static string installerName => Device.InstallerName;

        /// <summary>Settable in the stand-in (tests use a temp folder); defaults to a folder under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Device.ProductName);
                    System.IO.Directory.CreateDirectory(_persistentDataPath);
                }
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; }
        }

        /// <summary>Records the URL (nothing is opened): see <see cref="Record.OpenedUrls"/>.</summary>
        public static void OpenURL(string url)
        {
            lock (Record.OpenedUrls)
            {
                Record.OpenedUrls.Add(url);
            }
        }

        /// <summary>Records the request (the process goes on): see <see cref="Record.QuitRequests"/>.</summary>
        public static void Quit() { Record.QuitRequests++; }

        /// <summary>Stand-in only: the last URL passed to OpenURL (null if none).</summary>
        public static string lastOpenedURL => Record.OpenedUrls.LastOrDefault();

        /// <summary>Stand-in only: whether Quit was called.</summary>
        public static bool quitRequested => Record.QuitRequests > 0;

        internal static void ClearLogListeners() { logMessageReceived = null; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (System.Threading.Thread.CurrentThread == World.MainThread)
            {
                logMessageReceived?.Invoke(condition, stackTrace, type);
            }
            else if (logMessageReceived != null)
            {
                PlayerLoop.Post(() => logMessageReceived?.Invoke(condition, stackTrace, type));
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogException(Exception exception)
        {
            lock (Record.Exceptions)
            {
                Record.Exceptions.Add(exception);
            }
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        }

        /// <summary>Draws a line in the editor's scene view: a player (and the stand-in) draws nothing.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        private static void Write(LogType type, object message, string stackTrace = "")
        {
            string text = message == null ? "Null" : message is Object o && o == null ? "null" : message.ToString();
            lock (Record.Logs)
            {
                Record.Logs.Add(new Record.LogEntry(type, text));
            }
            if (Record.EchoToConsole)
            {
                (type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
            }
            Application.RaiseLog(text, stackTrace ?? "", type);
        }
    }

    /// <summary>Input as the player sees it; the state is set through <see cref="InputState"/>.</summary>
    public static class Input
    {
        internal static readonly HashSet<int> Held = new HashSet<int>(), Down = new HashSet<int>(), Up = new HashSet<int>();

        public static bool GetMouseButtonDown(int button) => Down.Contains(button);
        public static bool GetMouseButtonUp(int button) => Up.Contains(button);

        internal static void EndFrame()
        {
            Down.Clear();
            Up.Clear();
        }
    }

    public static class Screen
    {
        public static int width => Device.ScreenWidth;
        public static int height => Device.ScreenHeight;
    }

    public struct LayerMask
    {
        // Layer names by index, as the project's tag manager holds them (set through StandIn.Layers).
        internal static readonly string[] Names = DefaultNames();

        private int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName) => Array.IndexOf(Names, layerName);

        internal static string[] DefaultNames() => new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" }.Concat(new string[26]).ToArray();
    }

    public static class WWW
    {
        /// <summary>URL-escapes a string as a form value: UTF-8 %XX escapes, spaces as "+".</summary>
        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
    }
}
