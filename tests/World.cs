using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives each test a fresh game: an empty save folder, no live objects and no singletons.
/// </summary>
public static class World
{
    public static void Reset()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        EngineLoop.Clear();
        foreach (var type in typeof(PlayerData).Assembly.GetTypes())
        {
            for (var t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericArguments()[0] == type)
                {
                    t.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, null);
                }
            }
        }
    }

    /// <summary>
    /// Boots the game as the start scene does: GameStart, then its first frame.
    /// </summary>
    public static void Start()
    {
        Reset();
        new GameObject("GameStart").AddComponent<GameStart>();
        EngineLoop.Step(0.02f);
    }

    public static void Wait(float seconds)
    {
        for (; seconds > 1e-4f; seconds -= 0.02f)
        {
            EngineLoop.Step(Math.Min(0.02f, seconds));
        }
    }

    /// <summary>
    /// Runs the action and returns what it logged.
    /// </summary>
    public static string Log(Action action)
    {
        var old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }

        return writer.ToString();
    }
}
