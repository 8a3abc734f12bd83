using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// Launches the game as the Player does, in this process. A player process starts with no
/// singleton, no event listener and no screen; so that each launch here starts the same way, the
/// game's singletons, static events and last save time of an earlier launch are dropped first,
/// and the random generator starts again from its seed.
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
        // A new process's generator starts from its fixed seed.
        UnityEngine.Random.InitState(0);
        // The tables and texts are read anew, as at a player's start.
        ConfigManager.GetInstance().Uninitialize();
        typeof(T).GetProperty("currLanguage").SetValue(null, LanguageType.UN_SET);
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

    public static void Press(Key key)
    {
        Keyboard.current.SetPressed(key, true);
        EngineHost.Step();
        Keyboard.current.SetPressed(key, false);
        EngineHost.Step();
    }
}
