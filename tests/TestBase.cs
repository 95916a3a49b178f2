using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with nothing loaded and nothing saved, and builds the example's scene.
/// </summary>
public abstract class TestBase : IDisposable
{
    protected TestBase()
    {
        Host.Unload();
        PlayerPrefs.DeleteAll();
    }

    public void Dispose()
    {
        Host.Unload();
    }

    protected static void Frames(int count, float dt = 0.1f)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Frame(dt);
        }
    }
}
