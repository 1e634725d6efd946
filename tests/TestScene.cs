using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

// The engine stand-in is one global world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the host does, each test on a fresh save in its own folder.
/// </summary>
public static class TestScene
{
    public static GameObject Start()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", dir);
        return Launch();
    }

    /// <summary>
    /// Launches again on the current save folder; the engine and the game's statics start over as
    /// in a new process.
    /// </summary>
    public static GameObject Launch()
    {
        EngineHost.Reset();
        EngineHost.Seed(1);
        EngineHost.LogEnabled = false;
        foreach (Type t in typeof(MainScene).Assembly.GetTypes())
        {
            if (t.ContainsGenericParameters)
            {
                continue;
            }
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsLiteral && !f.IsInitOnly)
                {
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
            }
            if (t.TypeInitializer != null)
            {
                // TypeInitializer.Invoke does not run a static constructor again; a call from IL does.
                DynamicMethod init = new DynamicMethod("init", null, Type.EmptyTypes, t, true);
                ILGenerator il = init.GetILGenerator();
                il.Emit(OpCodes.Call, t.TypeInitializer);
                il.Emit(OpCodes.Ret);
                init.Invoke(null, null);
            }
        }
        return MainScene.Load();
    }

    public static void Tap(string path, string method, string arg = null)
    {
        Assert.Null(EngineHost.Tap(path, method, arg));
        EngineHost.Frame();
    }

    public static void Wait(float seconds)
    {
        EngineHost.Run(seconds);
    }

    public static string Screen()
    {
        return EngineHost.ScreenText();
    }
}
