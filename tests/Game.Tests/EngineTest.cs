using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine, with its own data folder (PlayerPrefs, persistentDataPath).</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Engine.Reset();
    }

    /// <summary>Runs frames of a fixed step for that many seconds.</summary>
    protected static void Run(float seconds, float step = 0.02f)
    {
        for (float t = 0; t < seconds; t += step) Engine.Step(step);
    }

    public virtual void Dispose() { Engine.Reset(); }
}
