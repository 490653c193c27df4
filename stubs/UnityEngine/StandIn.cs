// Stands in for the Unity engine: hooks of the stand-in (what the player was asked to do, device settings, input, prefabs).
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    /// <summary>What the game asked of the player: logs, exceptions, opened URLs, quit requests. Cleared by PlayerLoop.Reset.</summary>
    public static class Record
    {
        public sealed class LogEntry
        {
            public LogEntry(LogType type, string message)
            {
                Type = type;
                Message = message;
            }

            public LogType Type { get; }
            public string Message { get; }

            public override string ToString() => "[" + Type + "] " + Message;
        }

        /// <summary>Every Debug.Log* line (lock the list when reading while other threads may log).</summary>
        public static readonly List<LogEntry> Logs = new List<LogEntry>();

        /// <summary>Every exception logged (Debug.LogException, and exceptions thrown by script messages and coroutines).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Every URL passed to Application.OpenURL.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>How many times Application.Quit was called.</summary>
        public static int QuitRequests { get; set; }

        /// <summary>Whether log lines are printed to the console (default true).</summary>
        public static bool EchoToConsole { get; set; } = true;

        internal static void Clear()
        {
            lock (Logs)
            {
                Logs.Clear();
            }
            lock (Exceptions)
            {
                Exceptions.Clear();
            }
            lock (OpenedUrls)
            {
                OpenedUrls.Clear();
            }
            QuitRequests = 0;
        }
    }

    /// <summary>The device and player settings the engine reports (Application, Screen); PlayerLoop.Reset restores them.</summary>
    public static class Device
    {
        public static string Version { get; set; }
        public static string ProductName { get; set; }

        /// <summary>The store that installed the game; null when side-loaded (as here).</summary>
        public static string InstallerName { get; set; }

        public static int ScreenWidth { get; set; }
        public static int ScreenHeight { get; set; }

        static Device() { Restore(); }

        internal static void Restore()
        {
            Version = "1.0";
            ProductName = "Game";
            InstallerName = null;
            ScreenWidth = 1920;
            ScreenHeight = 1080;
        }
    }

    /// <summary>Drives Input: a press counts as "down" (and a release as "up") until the end of the next frame.</summary>
    public static class InputState
    {
        /// <summary>Mouse button 0, 1 or 2 pressed (true) or released (false).</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed ? Input.Held.Add(button) : Input.Held.Remove(button))
            {
                (pressed ? Input.Down : Input.Up).Add(button);
            }
        }

        internal static void Reset()
        {
            Input.Held.Clear();
            Input.EndFrame();
        }
    }

    /// <summary>The project's layer names (its tag manager), used by LayerMask; PlayerLoop.Reset restores the built-in ones.</summary>
    public static class Layers
    {
        public static void Set(int layer, string name) { LayerMask.Names[layer] = name; }
    }

    /// <summary>Prefab assets: objects outside the scene (no messages, not found by Find) that Object.Instantiate copies into it.</summary>
    public static class Prefab
    {
        /// <summary>
        /// A prefab root with the given components (added without Awake). Build its children by parenting new objects
        /// under it before adding their components; clones made by Object.Instantiate are ordinary scene objects.
        /// </summary>
        public static GameObject Create(string name, params Type[] components)
        {
            var go = new GameObject(name) { _isAsset = true };
            foreach (Type type in components)
            {
                go.AddComponent(type);
            }
            return go;
        }
    }
}
