/*
 * Each test starts a match with no waves, drives it with Host.Run scripts of waits, moves and
 * aims, and checks one effect or pool where the game uses it. The checks cover cameras,
 * billboards, pickups, impacts, footsteps, ragdolls, pots, damage triggers, explosive packs and
 * decals. Reuse is checked by reference: Assert.Same shows an entry handed out again rather than a
 * new copy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 17: effects and pools, each where the game uses it.</summary>
public class EffectsTests : Play
{
    [Fact]
    public void CamerasAndBillboards()
    {
        StartMatchWithoutWaves();
        var minimap = Named<Camera>("MinimapCamera");
        // The minimap draws square into the bottom-right quarter of the screen: x 0.75 and width
        // 0.25, y 0 and height 0.25.
        Assert.Equal(1f, minimap.aspect);
        Assert.Equal((0.75f, 0f, 0.25f, 0.25f), (minimap.rect.x, minimap.rect.y, minimap.rect.width, minimap.rect.height));
        int renders = minimap.renderCount;
        // One second of play must add exactly 30 renders.
        Host.Run("wait 1");
        Assert.Equal(renders + 30, minimap.renderCount);

        // After 0.1 s the Billboard on a spawned object must point its forward within 1 degree of
        // the line to the main camera.
        var bar = Spawn(0, 8).GetComponentInChildren<Billboard>();
        Host.Run("wait 0.1");
        Assert.True(Vector3.Angle(bar.transform.forward, Camera.main.transform.position - bar.transform.position) < 1f);
    }

    [Fact]
    public void PickupsSpinAndThePickupPoolHandsOutEveryEntry()
    {
        StartMatchWithoutWaves();
        var pack = Find<HealthPackPickup>().transform;
        float angle = pack.eulerAngles.y;
        Host.Run("wait 0.5");
        // Half a second turns the pack 45 degrees about y, which is 90 degrees a second, checked
        // to one decimal place.
        Assert.Equal(angle + 45f, pack.eulerAngles.y, 1);
        // Thirty requests from the pickup pool yield exactly three distinct names, so every entry
        // gets handed out.
        var names = Enumerable.Range(0, 30).Select(_ => PickupPool.Instance.GetObject().name).Distinct();
        Assert.Equal(3, names.Count());
    }

    [Fact]
    public void ImpactsPlayWithAPitchSpreadAndGoBackToTheirPoolToBeReused()
    {
        StartMatchWithoutWaves();
        Host.Run("aim 1 0\nwait 0.05\naim 0 0");
        // A short aim makes exactly one Impact clone, landing at z = 4 within 0.5. It has played
        // its sound once at a pitch between 0.9 and 1.1.
        var impact = FindAll<DecalRecyclator>().Single(d => d.name == "Impact(Clone)");
        Assert.Equal(4f, impact.transform.position.z, 0.5f);
        var audio = impact.GetComponent<AudioSource>();
        Assert.Equal(1, audio.playCount);
        Assert.InRange(audio.pitch, 0.9f, 1.1f);
        Host.Run("wait 0.1");
        // Its particles are still playing 0.1 s later, and within another second it has switched
        // itself off.
        Assert.True(impact.GetComponent<ParticleSystem>().isPlaying);
        Host.Run("wait 1");
        Assert.False(impact.gameObject.activeSelf);
        Host.Run("aim 1 0\nwait 0.1\naim 0 0");
        // A second shot reuses that same instance instead of cloning another.
        Assert.Same(impact, FindAll<DecalRecyclator>().Single(d => d.name == "Impact(Clone)"));
    }

    [Fact]
    public void FootstepsPlayEachStepLength()
    {
        StartMatchWithoutWaves();
        var steps = new HashSet<AudioSource>();
        Host.Run("move 1 0");
        // 30 waits of 0.034 s cover about 1.02 s of walking. In that time exactly three distinct
        // sources must have played a clip whose name starts with Step.
        for (int i = 0; i < 30; i++)
        {
            Host.Run("wait 0.034");
            steps.UnionWith(FindAll<AudioSource>().Where(a => a.clip != null && a.clip.name.StartsWith("Step")));
        }
        Assert.Equal(3, steps.Count);
    }

    [Fact]
    public void RagdollAndLooseBodiesArePushedByHits()
    {
        StartMatchWithoutWaves();
        var golem = Spawn(0, 6, 0, 40);
        Host.Run("aim 0 -1\nwait 0.7\naim 0 0");
        // After aiming 0 -1 for 0.7 s, the golem's ragdoll pelvis is no longer kinematic and moves
        // toward +x. Aiming 0 1 then pushes the crate toward -x.
        var pelvis = golem.GetComponent<Ragdoll>().Pelvis;
        Assert.False(pelvis.isKinematic);
        Assert.True(pelvis.velocity.x > 0);
        var crate = Find<DynamicObject>().GetComponent<Rigidbody>();
        Host.Run("aim 0 1\nwait 0.4\naim 0 0");
        Assert.True(crate.velocity.x < 0);
    }

    [Fact]
    public void PotsGrowThenTickDamageOnAPlayerInRange()
    {
        StartMatchWithoutWaves();
        var pot = (GameObject)Object.Instantiate(Resources.Load("FirePot"), Vector3.zero, Quaternion.identity);
        // The pot does no damage in its first 0.3 s and has grown to scale 2 by 0.5 s. By 1.6 s it
        // has taken 10 health.
        Host.Run("wait 0.3");
        Assert.Equal(100, Player.Health);
        Host.Run("wait 0.2");
        Assert.Equal(Vector3.one * 2, pot.transform.localScale);
        Host.Run("wait 1.1");
        Assert.Equal(90, Player.Health);
    }

    [Fact]
    public void DamageTriggerHurtsOncePerEntry()
    {
        StartMatchWithoutWaves();
        var boss = Find<WaveSpawner>().Boss.GetComponent<Boss>();
        var trigger = boss.DamageTrigger;
        boss.transform.position = new Vector3(0, 0, -1.5f);
        boss.gameObject.SetActive(true);
        // With its NavMeshAgent off, the boss stays at z = -1.5, so only the trigger acts.
        Find<WaveSpawner>().Boss.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        trigger.enabled = true;
        Host.Run("wait 0.1");
        // Entering costs 20 health at once, and staying 0.5 s more costs nothing. Only switching
        // the trigger off and on again, a new entry, takes another 20.
        Assert.Equal(80, Player.Health);
        Host.Run("wait 0.5");
        Assert.Equal(80, Player.Health);
        trigger.enabled = false;
        Host.Run("wait 0.1");
        trigger.enabled = true;
        Host.Run("wait 0.1");
        Assert.Equal(60, Player.Health);
    }

    [Fact]
    public void ExplosivePackBlowsUpAfterItsDurationHurtingPlayersInRange()
    {
        StartMatchWithoutWaves();
        var pack = Object.Instantiate(Find<WaveSpawner>().Boss.GetComponent<Boss>().PackPrefab, new Vector3(2, 0, 0), Quaternion.identity);
        // Placed at x = 2, the pack does nothing for 1.9 s and has taken 15 health by 2.1 s. It is
        // destroyed by 3.6 s.
        Host.Run("wait 1.9");
        Assert.Equal(100, Player.Health);
        Host.Run("wait 0.2");
        Assert.Equal(85, Player.Health);
        Host.Run("wait 1.5");
        Assert.False(pack);
    }

    [Fact]
    public void BloodDecalsAreCappedTheOldestReusedAndPlacedUnderTheHit()
    {
        StartMatchWithoutWaves();
        var pool = BloodDecalPool.Instance;
        // The pool hands out BloodLimit distinct decals, then reuses them oldest first.
        var decals = Enumerable.Range(0, pool.BloodLimit).Select(_ => pool.Get()).ToList();
        Assert.Equal(pool.BloodLimit, decals.Distinct().Count());
        Assert.Same(decals[0], pool.Get());
        Assert.Same(decals[1], pool.Get());
        // Look sets the holder to (3, 0, 2), the x and z of the first point with y 0. The holder
        // then faces the second point, here +z since (3, 0, 5) lies 3 ahead on z. The renderer's
        // material must be one of mats.
        decals[0].Look(new Vector3(3, 1, 2), new Vector3(3, 0, 5));
        Assert.Equal(new Vector3(3, 0, 2), decals[0].Holder.position);
        Assert.True(Vector3.Angle(decals[0].Holder.forward, Vector3.forward) < 1f);
        Assert.Contains(decals[0].Renderer.material, decals[0].mats);

        var splat = SplatDeathPool.Instance.Get();
        Assert.Equal("Splat(Clone)", splat.Transform.name);
        // A splat goes back to its pool within 3.1 s and is handed out again.
        Host.Run("wait 3.1");
        Assert.Same(splat, SplatDeathPool.Instance.Get());
    }
}
