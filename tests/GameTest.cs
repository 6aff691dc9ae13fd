using System;
using System.IO;
using System.Text.RegularExpressions;
using Hive.LLSdk;
using UnityEngine;
using Xunit;

// The stand-in engine is static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a fresh engine, with its own save folder, and reads what the game logs.
public abstract class GameTest : IDisposable
{
    readonly StringWriter _log = new StringWriter();
    readonly TextWriter _console = Console.Out;
    readonly string _data = Path.Combine(Path.GetTempPath(), "pixelart-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Engine.Reset();
        Application.persistentDataPath = _data;
        Console.SetOut(_log);
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(_console);
        if (Directory.Exists(_data))
            Directory.Delete(_data, true);
    }

    protected string Log { get { return _log.ToString(); } }

    protected int Count(string text)
    {
        return Regex.Matches(Log, Regex.Escape(text)).Count;
    }

    // Lines of the log in the given order, each after the one before.
    protected void AssertInOrder(params string[] lines)
    {
        int at = 0;
        foreach (var line in lines)
        {
            at = Log.IndexOf(line, at, StringComparison.Ordinal);
            Assert.True(at >= 0, "missing in order: " + line);
        }
    }

    protected static AdvertisingManager AdsManager
    {
        get { return SingletonMonoBehaviour<AdvertisingManager>.Instance; }
    }

    protected static void Launch()
    {
        new GameObject("AppDelegate").AddComponent<AppDelegate>();
        Engine.Frames(5);
    }

    // The player leaves the game (which saves it) and starts it again.
    protected static void Restart()
    {
        Engine.Pause(true);
        Engine.Reset();
        Launch();
    }

    protected static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }
}
