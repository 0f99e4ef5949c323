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

    /// <summary>An enemy of the first wave, put where WaveSpawner would, standing still.</summary>
    protected static Enemy Spawn(int kind, float x, float z = 0, float health = 100)
    {
        var enemy = UnityEngine.Object.Instantiate(Find<WaveSpawner>().waves[0].enemy[kind], new Vector3(x, 0, z), Quaternion.identity).GetComponent<Enemy>();
        enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0;
        enemy.MaxHealth = enemy.Health = health;
        return enemy;
    }

    protected static void Kill(Enemy enemy, Targetable damager = null) =>
        enemy.ApplyDamage(100000, Vector3.right, enemy.transform.position, Weapon.WeaponType.Pistol, damager);

    /// <summary>MainScene with the spawner held, as before the match runs.</summary>
    protected void StartMatchWithoutWaves()
    {
        StartMatch();
        Level.State = LevelManager.GameState.Prematch;
    }

    protected static PlayerController Player => Find<PlayerController>();
    protected static LevelManager Level => Find<LevelManager>();

    protected static T Find<T>() => UnityEngine.Object.FindObjectOfType<T>();
    protected static T[] FindAll<T>() => UnityEngine.Object.FindObjectsOfType<T>();
    protected static T Named<T>(string name) where T : Component => FindAll<T>().First(c => c.name == name);

    public void Dispose()
    {
        Assert.Empty(World.Exceptions);
        File.Delete(Prefs);
    }
}
