/*
 * Tests the match flow run by the wave spawner and level manager: countdown, spawns and quotes,
 * wave progress text, the boss, how often elites appear across seeds, golem and snowman behaviour,
 * drops, score combos, game over with the best score, and pause. Each test starts a match, with or
 * without waves, and drives simulated time through Host.Run scripts. It then reads UI texts,
 * component state and PlayerPrefs.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs 7, 8, 9, 12 and 14, and the drop of job 6: waves, golems, snowmen, score, game over.</summary>
public class MatchTests : Play
{
    /// <summary>
    /// Looks up the spawner again on every read.
    /// </summary>
    WaveSpawner Waver => Find<WaveSpawner>();

    void KillWave()
    {
        // Kills every living enemy, which lets the spawner move on to the next wave.
        foreach (var e in FindAll<Enemy>().Where(e => !e.IsDead)) Kill(e);
    }

    [Fact]
    public void WavesSpawnWithQuotesCountDownAndEndWithTheBoss()
    {
        StartMatch();
        Assert.Equal("NEXT WAVE: 04", Waver.NextWaveText.text);
        Host.Run("wait 4.9");
        var enemy = Assert.Single(FindAll<Enemy>());
        // The first enemy must stand within half a unit of one of the spawn points.
        Assert.Contains(Waver.spawnPoints, p => Vector3.Distance(p.position, enemy.transform.position) < 0.5f);
        Assert.Contains(EnemySpeech.Instance.Text.text, EnemySpeech.Instance.Quotes);
        Host.Run("wait 2");
        // Stopping every agent keeps the enemies from reaching their targets, so the wave count
        // stays at 3/3 for the check below.
        foreach (var e in FindAll<UnityEngine.AI.NavMeshAgent>()) e.speed = 0;
        Host.Run("wait 1.5");
        Assert.Contains(SantaSpeechCanvas.Instance.Text.text, SantaSpeechCanvas.Instance.Quotes);
        Assert.Equal("Wave 1 - 3/3", Level.WaveInfoPrinter.text);

        Kill(FindAll<Enemy>()[0]);
        // After one kill, the progress text must read 2/3 within 1.1 s.
        Host.Run("wait 1.1");
        Assert.Equal("Wave 1 - 2/3", Level.WaveInfoPrinter.text);
        Assert.Equal(WaveSpawner.SpawnState.WAITING, Waver.State);
        // For waves 2 and 3, clearing the field brings a countdown with NextWave equal to the
        // wave, and 9 s later the spawner is waiting again.
        for (int wave = 2; wave <= 3; wave++)
        {
            KillWave();
            Host.Run("wait 2");
            Assert.StartsWith("NEXT WAVE", Waver.NextWaveText.text);
            Assert.Equal(wave, Waver.NextWave);
            Host.Run("wait 9");
            Assert.Equal(WaveSpawner.SpawnState.WAITING, Waver.State);
        }
        // The boss stays inactive until the third wave is cleared, then comes on within 2 s and
        // gives every weapon infinite ammo.
        Assert.False(Waver.Boss.activeSelf);
        KillWave();
        Host.Run("wait 2");
        Assert.True(Waver.Boss.activeSelf);
        Assert.All(Find<PlayerController>().Weapons.WeaponList, w => Assert.True(w.InfiniteAmmo));
        Host.Run("wait 6");
        // Once the boss phase is running, the countdown text is empty and no living enemy except
        // the boss remains.
        Assert.Equal("", Waver.NextWaveText.text);
        Assert.DoesNotContain(FindAll<Enemy>(), e => !e.IsDead && !(e is Boss));
    }

    [Fact]
    public void AboutHalfTheWavesHaveOneElite()
    {
        int elites = 0, waves = 0;
        // Twelve seeded matches each reach their first wave. A wave holds at most one elite, and
        // the total must fall between 2 and waves - 2, which is 10.
        for (int seed = 0; seed < 12; seed++, waves++)
        {
            Random.InitState(seed);
            // A new Host per seed starts each match from scratch, with echo off.
            Host = new Example.Host(echo: false);
            StartMatch();
            Host.Run("wait 7");
            int count = FindAll<Elite>().Length;
            Assert.InRange(count, 0, 1);
            elites += count;
        }
        Assert.InRange(elites, 2, waves - 2);
    }

    [Fact]
    public void GolemFindsATargetWalksToItThrowsSnowballsAndDiesAsARagdoll()
    {
        StartMatchWithoutWaves();
        var golem = (Golem)Object.Instantiate(Waver.waves[0].enemy[0], new Vector3(14, 0, 0), Quaternion.identity).GetComponent<Enemy>();
        Host.Run("wait 3.5");
        Assert.Same(Player.transform, golem.Target);
        // Within 3.5 s the golem at x 14 targets the player and stops between x 7.5 and 8.1, close
        // enough for its snowballs to hit him.
        Assert.InRange(golem.transform.position.x, 7.5f, 8.1f);
        Assert.True(Player.Health < 100);

        // Killing twice must still count only one kill in the menu text.
        Kill(golem);
        Kill(golem);
        Host.Run("wait 0.1");
        Assert.True(golem.IsDead);
        Assert.False(golem.GetComponent<Animator>().enabled);
        Assert.All(golem.GetComponent<Ragdoll>().ragdoolbodies, b => Assert.False(b.isKinematic));
        Assert.Equal("Kills: 1", Level.KillsTextMenu.text);
        Host.Run("wait 45");
        // After 45 s the golem is gone; Unity's bool conversion on a destroyed object returns
        // false.
        Assert.False(golem);
    }

    [Fact]
    public void GolemTurnsOnWhoeverHurtsIt()
    {
        StartMatch();
        var golem = Spawn(0, 6, 0, 1000);
        golem.Target = FindAll<BuildingLocator>()[0].transform;
        // Damage dealt by the player switches the golem's target from the building to the player.
        golem.ApplyDamage(10, Vector3.right, golem.transform.position, Weapon.WeaponType.Pistol, Find<PlayerController>());
        Assert.Same(Find<PlayerController>().transform, golem.Target);
    }

    [Fact]
    public void SnowmanWalksToItsTargetAndBlowsUpHurtingWhatIsAround()
    {
        StartMatchWithoutWaves();
        var snowman = (Snowman)Object.Instantiate(Waver.waves[0].enemy[1], new Vector3(10, 0, 0), Quaternion.identity).GetComponent<Enemy>();
        // Starting at x 10, the snowman reaches the player and blows up within 3 s, taking 15
        // health. Blowing itself up does not count as a kill.
        Host.Run("wait 3");
        Assert.False(snowman);
        Assert.Equal(85, Player.Health);
        Assert.Equal("Kills: 0", Level.KillsTextMenu.text);
    }

    [Fact]
    public void SnowmanKilledCountsDropsAndFallsApart()
    {
        StartMatch();
        var snowman = Spawn(1, 8);
        // A chance of 100 guarantees exactly one drop.
        snowman.DropPercent = 100;
        Kill(snowman);
        Kill(snowman);
        Assert.True(snowman.IsDead);
        Assert.All(snowman.GetComponentsInChildren<Rigidbody>(), b => Assert.False(b.isKinematic));
        Assert.False(snowman.GetComponent<Collider>().enabled);
        // The drop is either a weapon pickup or a health pack, placed where the snowman died.
        var drop = FindAll<Transform>().Single(t => t.name.EndsWith("Pickup(Clone)") || t.name == "HealthPack(Clone)");
        Assert.Equal(snowman.transform.position, drop.position);
        Host.Run("wait 0.1");
        Assert.Equal("Kills: 1", Level.KillsTextMenu.text);
    }

    [Fact]
    public void DropPercentIsTheChanceInAHundred()
    {
        StartMatch();
        // Three hundred kills at a chance of 0 must leave no cloned pickup. Each enemy gets its
        // own z so none of them overlap.
        for (int i = 0; i < 300; i++)
        {
            var enemy = Spawn(1, 30, i);
            enemy.DropPercent = 0;
            Kill(enemy);
        }
        Assert.DoesNotContain(FindAll<IPickupable>(), p => ((Component)p).name.EndsWith("(Clone)"));
    }

    [Fact]
    public void QuickKillsChainIntoACombo()
    {
        StartMatch();
        var enemies = Enumerable.Range(0, 6).Select(i => Spawn(0, 6 + i)).ToArray();
        Kill(enemies[0]);
        // The first kill shows 100.
        Assert.Equal("100", Level.ScorePrinterText.text);
        Host.Run("wait 1");
        Kill(enemies[1]);
        // A second kill within the combo window shows 200(1) and raises the score to 100 + 200 =
        // 300.
        Assert.Equal("200(1)", Level.ScorePrinterText.text);
        Assert.Equal(300, Level.Score);
        Assert.Equal(Color.white, Level.ScorePrinterText.color);
        Kill(enemies[2]);
        Kill(enemies[3]);
        Kill(enemies[4]);
        // Three more quick kills end at 500 with four chained kills, and the text turns yellow;
        // the score is now 1500.
        Assert.Equal("500(4)", Level.ScorePrinterText.text);
        Assert.Equal(Color.yellow, Level.ScorePrinterText.color);
        // A 1.6 s gap breaks the combo, so the next kill shows 100 in white and the total becomes
        // 1600.
        Host.Run("wait 1.6");
        Kill(enemies[5]);
        Assert.Equal("100", Level.ScorePrinterText.text);
        Assert.Equal(Color.white, Level.ScorePrinterText.color);
        Assert.Equal(1600, Level.Score);
        Host.Run("wait 0.1");
        Assert.Equal("1600", Level.TotalScoreText.text);
        Assert.Equal("Score: 1600", Level.ScoreTextMenu.text);
    }

    [Fact]
    public void DeathFreezesTheGameShowsThePanelAndSavesABeatenBestScore()
    {
        StartMatch();
        // One kill makes the score 100. The player's death then saves it right away as the new
        // best score.
        Kill(Spawn(0, 8));
        var player = Find<PlayerController>();
        player.ApplyDamage(100, Vector3.zero);
        Assert.True(player.IsDestroyed);
        Assert.False(Find<IKManager>().ikActive);
        Assert.Equal(100, PlayerPrefs.GetFloat("BestScore"));
        // The game over panel appears between 2.9 and 3.1 s after death, with time stopped.
        Host.Run("wait 2.9");
        Assert.False(Level.GameOverPanel.activeSelf);
        Host.Run("wait 0.2");
        Assert.True(Level.GameOverPanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("BestScore: 100", Level.BestScoreTextMenu.text);

        // Restart resumes time and resets the wave text. A second death with a lower score leaves
        // the saved best at 100.
        Host.Run("click Restart\nwait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Wave 1 - 0/3", Find<LevelManager>().WaveInfoPrinter.text);
        Find<PlayerController>().ApplyDamage(150, Vector3.zero);
        Assert.Equal(100, PlayerPrefs.GetFloat("BestScore"));
        Host.Run("wait 3.5\nclick MainMenu\nwait 0.1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PauseStopsTimeAndClosePauseLetsItRun()
    {
        StartMatch();
        // Pause reuses the game over panel and stops time; ClosePause hides it again and resumes
        // time.
        Host.Run("click Pause\nwait 0.1");
        Assert.True(Level.GameOverPanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Host.Run("wait 1\nclick ClosePause\nwait 0.5");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Level.GameOverPanel.activeSelf);
        // Turning audio off mutes the listener and saves 0 under "Audio".
        Host.Run("click Audio\nwait 0.1");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("Audio"));
    }
}
