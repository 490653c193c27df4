using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameServer;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The engine stand-in keeps one world (objects, time, prefs), as Unity does: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of the tests: a fresh world, a temp persistentDataPath and empty prefs per test.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly string _dataPath;
        private readonly List<GameServerHost> _servers = new List<GameServerHost>();

        protected GameTest()
        {
            PlayerLoop.Reset();
            // Analytics starts once per launch; each test is a new launch.
            typeof(Analytics.Tracker.AnalyticsTracker).GetField("_amplitude", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            _dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dataPath);
            Application.persistentDataPath = _dataPath;
            PlayerPrefs.DeleteAll();
        }

        public virtual void Dispose()
        {
            _servers.ForEach(server => server.Dispose());
            PlayerLoop.Reset();
            try { Directory.Delete(_dataPath, true); } catch (IOException) { }
        }

        /// <summary>Creates the user state and the preferences facade over it, as the start does.</summary>
        protected static UserState NewUserState()
        {
            var userState = new UserState();
            GamePreferences.Initialize(userState, new TestModeConfigurator());
            return userState;
        }

        /// <summary>Runs frames of the given length for the given time.</summary>
        protected static void Run(float seconds, float step = 0.05f)
        {
            for (float t = 0; t < seconds; t += step)
            {
                PlayerLoop.Tick(step);
            }
        }

        /// <summary>Runs frames until the condition holds or the time is out; returns the condition.</summary>
        protected static bool RunUntil(Func<bool> condition, float maxSeconds = 10f, float step = 0.05f)
        {
            for (float t = 0; t < maxSeconds && !condition(); t += step)
            {
                PlayerLoop.Tick(step);
            }
            return condition();
        }

        /// <summary>
        /// Runs frames of step game seconds every 10 ms of real time until the condition holds or maxSeconds of real
        /// time pass (for work on other threads, like HTTP).
        /// </summary>
        protected static bool RunUntilReal(Func<bool> condition, float maxSeconds = 10f, float step = 0.01f)
        {
            var end = DateTime.UtcNow.AddSeconds(maxSeconds);
            while (!condition() && DateTime.UtcNow < end)
            {
                System.Threading.Thread.Sleep(10);
                PlayerLoop.Tick(step);
            }
            return condition();
        }

        /// <summary>Starts the game server stand-in on a free loopback port; stopped with the test.</summary>
        protected GameServerHost StartServer(string url = null)
        {
            var server = new GameServerHost(url ?? GameServerHost.FreeLoopbackUrl());
            server.Start();
            _servers.Add(server);
            return server;
        }

        /// <summary>The first scene's start pointed at the URL, as the example sets it.</summary>
        protected static GameLauncher AddLauncher(string url)
        {
            var launcher = Add<GameLauncher>();
            Set(launcher, "_serverUrl", url);
            Set(launcher, "_checkInternetConnectionUrl", url);
            return launcher;
        }

        /// <summary>Starts the game against the server and runs frames until sign-in and the cloud sync finish.</summary>
        protected static GameLauncher SignIn(GameServerHost server)
        {
            var launcher = AddLauncher(server.Url);
            Assert.True(RunUntilReal(() => launcher.Progress == EAuthorizationProgress.Finish));
            return launcher;
        }

        /// <summary>A new GameObject (active) with the component added.</summary>
        protected static T Add<T>(string name = null) where T : Component
        {
            return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
        }

        /// <summary>Sets a field (serialized or private) as the scene file would.</summary>
        protected static void Set(object target, string field, object value)
        {
            FindField(target.GetType(), field).SetValue(target, value);
        }

        /// <summary>Reads a field (serialized or private).</summary>
        protected static T Get<T>(object target, string field)
        {
            return (T)FindField(target.GetType(), field).GetValue(target);
        }

        /// <summary>Calls a method, public or not (the engine or a button would).</summary>
        protected static object Call(object target, string method, params object[] args)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (m != null)
                {
                    return m.Invoke(m.IsStatic ? null : target, args);
                }
            }
            throw new MissingMethodException(target.GetType().Name, method);
        }

        private static FieldInfo FindField(Type type, string field)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f;
                }
            }
            throw new MissingFieldException(type.Name, field);
        }
    }
}
