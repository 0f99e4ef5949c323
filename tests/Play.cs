using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example as the program does, on a fresh PlayerPrefs file and a fixed seed.</summary>
public abstract class Play : IDisposable
{
    protected readonly string Prefs = Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid() + ".prefs");
    protected Host Host;

    protected Play()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Prefs);
        Environment.SetEnvironmentVariable("OBB_EXPANSION_PATH", null);
        GameManager.SelectedDifficulty = 0;
        UnityEngine.Random.InitState(7);
        Host = new Host(echo: false);
    }

    /// <summary>From the start to MainScene through the main menu.</summary>
    protected void StartMatch(string menu = "")
    {
        Host.Run("wait 0.2\n" + menu + "\nclick Play\nwait 0.2");
        Assert.Equal("MainScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    protected static T Find<T>() => UnityEngine.Object.FindObjectOfType<T>();
    protected static T[] FindAll<T>() => UnityEngine.Object.FindObjectsOfType<T>();
    protected static T Named<T>(string name) where T : Component => FindAll<T>().First(c => c.name == name);

    public void Dispose()
    {
        Assert.Empty(World.Exceptions);
        File.Delete(Prefs);
    }
}
