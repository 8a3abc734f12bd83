using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Launches the game as the Player does, in this process. A player process starts with no
/// singleton, no event listener, no screen and no save made; so that each launch here starts the
/// same way, the game's singletons, static events and last save time of an earlier launch are
/// dropped first.
/// </summary>
static class TestGame
{
    public static void Launch()
    {
        Reset();
        EngineHost.SceneBuilder = Scenes.Build;
        SceneManager.LoadScene(Scenes.First);
    }

    // As before a player's start, so that a later test starts from nothing too.
    public static void Reset()
    {
        EngineHost.Reset();
        // The engine's random numbers start again from their fixed seed, as in a new process.
        UnityEngine.Random.InitState(0);
        // The tables and texts are read anew, as at a player's start.
        ConfigManager.GetInstance().Uninitialize();
        typeof(T).GetProperty("currLanguage").SetValue(null, LanguageType.UN_SET);
        // A new process has saved nothing yet (GameMain.SaveGame drops a save within 2 s of the last).
        typeof(GameMain).GetField("lastSaveTime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0f);
        const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        foreach (Type type in typeof(GameMain).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters)
            {
                continue;
            }
            foreach (FieldInfo field in type.GetFields(statics))
            {
                if (field.IsLiteral || field.IsInitOnly)
                {
                    continue;
                }
                if ((field.FieldType == type && !type.IsValueType) || typeof(Delegate).IsAssignableFrom(field.FieldType) || field.Name == "_inst" || field.Name == "_instance" || (type == typeof(ResCenter) && field.Name == "hasInit") || (type == typeof(GameMain) && field.Name == "lastSaveTime"))
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
            foreach (Type pool in new[] { typeof(Singleton<>), typeof(SingletonDataPool<>) })
            {
                if (type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == pool)
                {
                    type.BaseType.GetField("_instance", statics).SetValue(null, null);
                }
            }
        }
    }

    // A launch as the Player makes it, up to the title's menu (a first launch's language panel
    // closed with Escape), then Start Game and the new-player movie skipped with Escape.
    public static void LaunchAndStart(bool firstLaunch = true)
    {
        Launch();
        EngineHost.RunSeconds(8);
        if (firstLaunch)
        {
            Press(Key.Escape);
        }
        Press(Key.Space);
        EngineHost.RunSeconds(6);
        if (firstLaunch)
        {
            Press(Key.Escape);
        }
        EngineHost.RunSeconds(2);
    }

    // The key held for the given time, then let go.
    public static void Hold(Key key, float seconds)
    {
        Keyboard.current.SetPressed(key, true);
        EngineHost.RunSeconds(seconds);
        Keyboard.current.SetPressed(key, false);
    }

    public static void Press(Key key)
    {
        Keyboard.current.SetPressed(key, true);
        EngineHost.Step();
        Keyboard.current.SetPressed(key, false);
        EngineHost.Step();
    }

    // Frames run until done holds, for at most the given time; whether it holds.
    public static bool RunUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            EngineHost.Step();
        }
        return done();
    }

    public static void AssertNoErrors()
    {
        Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("Error") || line.StartsWith("Exception"));
    }
}

/// <summary>
/// A test class whose games save into a folder of their own (UNITY_PERSISTENT_DATA_PATH, which the
/// engine stand-in reads), dropped afterwards with the game's state.
/// </summary>
public abstract class GameTests : IDisposable
{
    readonly string previousPersistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
    readonly string persistent;

    protected GameTests()
    {
        persistent = Path.Combine(Path.GetTempPath(), GetType().Name + "-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", persistent);
    }

    public void Dispose()
    {
        TestGame.Reset();
        AfterGame();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", previousPersistent);
        if (Directory.Exists(persistent))
        {
            Directory.Delete(persistent, true);
        }
    }

    // What a class's tests changed beside the game, put back once the game is gone.
    protected virtual void AfterGame()
    {
    }
}
