/*
 * Tests that elite enemies come out larger, with full health, a skull minimap icon and three
 * modifiers, and that each modifier acts on the player over simulated time. Each test first calls
 * Begin to start a match without waves and give the player a very large health pool. It then calls
 * EliteWith to get an elite that carries the modifier under test, with the other modifiers muted.
 * Host.Run scripts then advance time or move the player before the assertions read positions,
 * scales and health.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 10: elites and their eight modifiers.</summary>
public class EliteTests : Play
{
    /// <summary>A still snowman made elite as WaveSpawner does, tried again until Elite picks
    /// modifier T; the other two are kept quiet.</summary>
    Enemy EliteWith<T>(float x = 6, float z = 0) where T : EliteModifier
    {
        // Each pass spawns a fresh enemy and tries again until Elite has added T. At i == 60 the
        // loop returns whatever it got, so a missing T makes the test's assertions fail instead of
        // looping forever.
        for (int i = 0; ; i++)
        {
            var enemy = Spawn(1, x, z);
            // With a drop chance of 0, killing a rejected enemy leaves no pickup behind for later
            // FindAll lookups to see.
            enemy.DropPercent = 0;
            enemy.gameObject.AddComponent<Elite>();
            enemy.GetComponent<Elite>().Initialize();
            // The short wait gives the new components time to start before the enemy is checked
            // for T.
            Host.Run("wait 0.04");
            // Aims the enemy at the first building locator, so every test starts from the same
            // target.
            enemy.Target = FindAll<BuildingLocator>()[0].transform;
            if (enemy.GetComponent<T>() != null || i == 60)
            {
                // Modifiers other than T are muted by zeroing their enable range, or by pushing a
                // tick timer or tick rate to 1000, so they cannot act within the tests' waits.
                // ExtraStatsModifier has no case here and keeps its effect.
                foreach (var m in enemy.GetComponents<EliteModifier>().Where(m => !(m is T)))
                    switch (m)
                    {
                        case WallerModifier w: w.EnableRange = 0; break;
                        case TeleportModifier t: t.EnableRange = 0; break;
                        case ShieldModifier s: s.TickTimer = 1000; break;
                        case PoisonModifier p: p.TickTimer = 1000; break;
                        case PlayerPotModifier f: f.EnableRange = 0; break;
                        case IcePulseModifier c: c.TickRate = 1000; break;
                        case DuplicateModifier d: d.EnableRange = 0; break;
                    }
                return enemy;
            }
            // A rejected enemy is killed, given one short tick, and then destroyed at once so it
            // cannot appear in later searches.
            Kill(enemy);
            Host.Run("wait 0.04");
            World.DestroyNow(enemy.gameObject);
        }
    }

    /// <summary>
    /// Starting without waves means only enemies spawned by the test are present. A health of
    /// 100000 makes any damage show as a drop without ever killing the player.
    /// </summary>
    void Begin()
    {
        StartMatchWithoutWaves();
        Player.MaxHealth = 100000;
        Player.Health = 100000;
    }

    [Fact]
    public void EliteIsBiggerStrongerSkullMarkedWithThreeModifiersRemovedOnDeath()
    {
        Begin();
        var elite = EliteWith<WallerModifier>();
        Assert.Equal(1.2f, elite.transform.localScale.x, 3);
        // Health is either 500 or 750, because ExtraStatsModifier may be one of the three picks;
        // 750 is the value its own test expects.
        Assert.Contains(elite.MaxHealth, new[] { 500f, 750f });
        Assert.Equal(elite.MaxHealth, elite.Health);
        Assert.Equal("Skullicon", elite.MinimapIcon.sprite.name);
        Assert.Equal(3, elite.GetComponents<EliteModifier>().Length);
        // The player walks for 0.4 s and then stands still for 11 s, within which exactly one ice
        // wall must appear at his position.
        Host.Run("move 1 0\nwait 0.4\nmove 0 0\nwait 11");
        var wall = FindAll<Collider>().Single(c => c.name == "IceWall(Clone)");
        Assert.Equal(Player.transform.position, wall.transform.position);
        // Killing the elite must remove the wall within 0.1 s.
        Kill(elite);
        Host.Run("wait 0.1");
        Assert.DoesNotContain(FindAll<Collider>(), c => c.name == "IceWall(Clone)");
    }

    [Fact]
    public void EliteTeleports()
    {
        Begin();
        var elite = EliteWith<TeleportModifier>();
        var start = elite.transform.position;
        // The elite must not move in the first 14.5 s, then move by a nonzero distance of at most
        // 10 units within the next second.
        Host.Run("wait 14.5");
        Assert.Equal(start, elite.transform.position);
        Host.Run("wait 1");
        Assert.InRange(Vector3.Distance(start, elite.transform.position), 0.001f, 10f);
    }

    [Fact]
    public void ShieldRisesAndFalls()
    {
        Begin();
        EliteWith<ShieldModifier>();
        var shield = FindAll<Transform>().Single(t => t.name == "ShieldGfx(Clone)");
        // The shield starts at zero scale, is fully up after 31 s, and is down again 13.5 s later.
        Assert.Equal(Vector3.zero, shield.localScale);
        Host.Run("wait 31");
        Assert.Equal(Vector3.one, shield.localScale);
        Host.Run("wait 13.5");
        Assert.Equal(Vector3.zero, shield.localScale);
    }

    [Fact]
    public void PoisonPotsHurtAPlayerWhoStandsInThem()
    {
        Begin();
        EliteWith<PoisonModifier>();
        // Moves the player to x 4.6, close to the elite at x 6, so the pot it drops lies where he
        // stands.
        Player.transform.position = new Vector3(4.6f, 0, 0);
        Host.Run("wait 3");
        Assert.Contains(FindAll<DamagePot>(), p => p.name == "PoisonPot(Clone)");
        Assert.True(Player.Health < 100000);
    }

    [Fact]
    public void FirePotsComeUnderThePlayer()
    {
        Begin();
        EliteWith<PlayerPotModifier>();
        Host.Run("wait 7");
        var pot = FindAll<DamagePot>().Single(p => p.name == "FirePot(Clone)");
        Assert.Equal(Player.transform.position, pot.transform.position);
        Assert.True(Player.Health < 100000);
    }

    [Fact]
    public void IcePulseHurtsAPlayerInRange()
    {
        Begin();
        EliteWith<IcePulseModifier>();
        Host.Run("wait 6.5");
        // A loss of exactly 15 after 6.5 s means exactly one pulse reached the player in that
        // time.
        Assert.Equal(100000 - 15, Player.Health);
        Assert.Contains(FindAll<ParticleStarter>(), p => p.name == "SnowEnchantedGfx(Clone)");
    }

    [Fact]
    public void ExtraStatsRaiseHealthSpeedAndDamage()
    {
        Begin();
        var elite = EliteWith<ExtraStatsModifier>();
        // The stats rise to 750 health (with Health matching it), speed 6 and damage 22.5.
        Assert.Equal(750, elite.MaxHealth);
        Assert.Equal(750, elite.Health);
        Assert.Equal(6, elite.MovementSpeed);
        Assert.Equal(22.5f, elite.Damage);
    }

    [Fact]
    public void DuplicatesAreJoinedByAChainThatHurtsOnlyAPlayerOnIt()
    {
        Begin();
        var elite = EliteWith<DuplicateModifier>(6, 0);
        Host.Run("wait 5.5");
        // The elite does not move, so each clone sits exactly on the elite's position and can be
        // found by plain equality.
        var clones = FindAll<Enemy>().Where(e => e != elite && e.transform.position == elite.transform.position).ToList();
        Assert.Equal(3, clones.Count);
        // Clones are not elites, deal no contact damage, and have half the elite's maximum health.
        Assert.All(clones, c => { Assert.Null(c.GetComponent<Elite>()); Assert.Equal(0, c.Damage); Assert.Equal(elite.MaxHealth / 2, c.MaxHealth); });
        // The chain is the only LineRenderer that has points, and it must have five of them.
        var chain = FindAll<LineRenderer>().Single(l => l.positionCount > 0);
        Assert.Equal(5, chain.positionCount);

        // The first segment, from the elite to its first clone, hurts the player who stands on it.
        clones[0].transform.position = new Vector3(-4, 0, 0);
        // With the other clones moved out to z 8, only the segment from x 6 to x -4 along z 0 is
        // left near the player.
        foreach (var c in clones.Skip(1)) c.transform.position = new Vector3(6, 0, 8);
        Host.Run("wait 1");
        Assert.True(Player.Health < 100000);

        // A player beyond the chain's end is not hurt.
        clones[0].transform.position = new Vector3(3, 0, 0);
        // Health is reset so that any loss in the next second could only come from the segment,
        // which now spans x 3 to x 6.
        Player.Health = 100000;
        Host.Run("wait 1");
        Assert.Equal(100000, Player.Health);
        Kill(elite);
        Host.Run("wait 0.1");
        // Killing the elite removes every LineRenderer, the chain included.
        Assert.Empty(FindAll<LineRenderer>());
    }
}
