/*
 * The first argument, or a local default, becomes GameLauncher's server and connection-check
 * address. The second argument, or a temp folder, becomes persistentDataPath. PlayerLoop.Tick is
 * then called about every 15 ms with the real time elapsed since the last call, until Progress
 * reaches Finish or 30 s pass. The exit code is 0 only on Finish.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// The player's part: creates the first scene's start object, sets its serialized settings and runs frames in real
/// time until sign-in and the cloud sync finish.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var serverUrl = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
        Application.persistentDataPath = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "game-example");
        Directory.CreateDirectory(Application.persistentDataPath);

        var start = new GameObject("Start").AddComponent<GameLauncher>();
        // These are set before the first Tick.
        SetSerialized(start, "_serverUrl", serverUrl);
        SetSerialized(start, "_checkInternetConnectionUrl", serverUrl);

        var clock = Stopwatch.StartNew();
        var last = clock.Elapsed;
        while (start.Progress != EAuthorizationProgress.Finish && clock.Elapsed.TotalSeconds < 30)
        {
            System.Threading.Thread.Sleep(15);
            var now = clock.Elapsed;
            PlayerLoop.Tick((float)(now - last).TotalSeconds);
            last = now;
        }

        Console.WriteLine(start.Progress == EAuthorizationProgress.Finish
            ? $"Signed in as user {Services.Authorization.AuthorizationService.Instance.UserId}; coins {GamePreferences.Instance.GetCoins()}"
            : "Sign-in did not finish in 30 s");
        return start.Progress == EAuthorizationProgress.Finish ? 0 : 1;
    }

    private static void SetSerialized(object target, string field, object value)
    {
        // GetField gives null for a missing field, so SetValue then throws a
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
