/*
 * Tests the player's controls and weapons in a started match: stick movement and aim, camera
 * follow, footsteps, pushing loose bodies, pistol fire rate and crits, picking up and emptying the
 * shotgun, unlocking the grenade launcher and its splash damage, and health packs. Host.Run feeds
 * aim and move inputs and button clicks. Health values on spawned golems measure how many shots
 * landed.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 4 to 6: the player, the weapons and the pickups.</summary>
public class PlayerTests : Play
{
    WeaponManager Weapons => Player.Weapons;

    [Fact]
    public void StickMovesAndAimsThePlayerTheCameraFollowsAndFootstepsPlay()
    {
        StartMatch();
        var camera = Find<CameraController>().transform.position;
        // A golem at x 6 with 1000 health gives the aim something to point at, and it will not die
        // from the shots.
        Spawn(0, 6, 0, 1000);
        Host.Run("aim 0 -1\nwait 0.5");
        Assert.True(Player.AimCanvas.enabled);
        // After aiming, the aim canvas shows at about x 5.5, near the golem.
        Assert.InRange(Player.AimCanvas.transform.position.x, 5.4f, 5.6f);
        // Moving on the first stick axis for a second carries the player past z 4.5 at ground
        // level. His body keeps facing world right, and the camera moves with him.
        Host.Run("move 1 0\nwait 1");
        Assert.True(Player.transform.position.z > 4.5f);
        Assert.Equal(0f, Player.transform.position.y);
        Assert.True(Vector3.Angle(Player.BodyHolder.forward, Vector3.right) < 1f);
        Assert.NotEqual(camera, Find<CameraController>().transform.position);
        Assert.Contains(FindAll<AudioSource>(), a => a.clip != null && a.clip.name.StartsWith("Step"));
    }

    [Fact]
    public void WalkingIntoALooseBodyPushesIt()
    {
        StartMatch();
        var crate = Find<DynamicObject>().transform;
        // Walking on the other axis for a second pushes the crate past x -3.5.
        Host.Run("move 0 1\nwait 1\nmove 0 0\nwait 0.5");
        Assert.True(crate.position.x < -3.5f);
    }

    [Fact]
    public void PistolShootsWhileAimingAtItsFireRate()
    {
        StartMatch();
        // With no crits, every hit removes exactly 25.
        Weapons.WeaponList[0].GetComponent<Pistol>().CritChange = 0;
        var golem = Spawn(0, 6, 0, 1000);
        Host.Run("wait 1");
        Assert.Equal(1000, golem.Health);
        // The first shot leaves before the body turns to the aim; then four a second.
        Host.Run("aim 0 -1\nwait 1");
        // Three hits land in the first second and seven by the end of the second.
        Assert.Equal(1000 - 3 * 25, golem.Health);
        Host.Run("wait 1");
        Assert.Equal(1000 - 7 * 25, golem.Health);
    }

    [Fact]
    public void PistolCritTriplesAndKillsScore()
    {
        StartMatch();
        // With every shot a crit, the golem is at 25 after 0.3 s and dead by 0.6 s, and the kill
        // scores 100.
        Weapons.WeaponList[0].GetComponent<Pistol>().CritChange = 100;
        var golem = Spawn(0, 6);
        Host.Run("aim 0 -1\nwait 0.3");
        Assert.Equal(25, golem.Health);
        Host.Run("wait 0.3");
        Assert.True(golem.IsDead);
        Assert.Equal(100, Find<LevelManager>().Score);
    }

    [Fact]
    public void ShotgunPickedUpFiresPelletsUntilEmptyThenThePistolIsBack()
    {
        StartMatch();
        // Weapon1 is still locked, so the pistol at index 0 stays selected.
        Host.Run("click Weapon1\nwait 0.1");
        Assert.Equal(0, System.Array.IndexOf(Weapons.WeaponList, Weapons.CurrentWeapon));
        // Walking the other way for 0.8 s collects the shotgun pickup, and Weapon1 then selects
        // it.
        Host.Run("move -1 0\nwait 0.8\nmove 0 0\nclick Weapon1\nwait 0.1");
        Assert.Empty(FindAll<WeaponPickup>());
        var shotgun = Weapons.CurrentWeapon;
        Assert.IsType<Shotgun>(shotgun);
        Assert.Equal(1f, Weapons.WeaponsLoaderGui[1].fillAmount);
        var hand = shotgun.GetComponent<Shotgun>().RightIk;
        Assert.Same(hand, Find<IKManager>().RightHandTarget);
        // The animator's right-hand IK goal sits on the shotgun's RightIk at full weight.
        Assert.Equal((hand.position, 1f), (Player.PlayerAnimator.IK[AvatarIKGoal.RightHand].position, Player.PlayerAnimator.IK[AvatarIKGoal.RightHand].positionWeight));

        var golem = Spawn(0, 4, -3.5f, 10000);
        Host.Run("aim 0 -1\nwait 1");
        // One second of fire leaves 6 of 8 shells, and the loader gauge shows 6/8.
        Assert.Equal(6, shotgun.currentAmmo);
        Assert.Equal(6 / 8f, Weapons.WeaponsLoaderGui[1].fillAmount, 3);
        Assert.True(golem.Health < 10000);
        // Once the shotgun is empty, the pistol comes back and a ShotgunDrop is spawned.
        Host.Run("wait 5");
        Assert.Equal(0, shotgun.currentAmmo);
        Assert.IsType<Pistol>(Weapons.CurrentWeapon);
        Assert.Contains(FindAll<Transform>(), t => t.name == "ShotgunDrop(Clone)");
    }

    [Fact]
    public void GrenadeLauncherNeedsAmmoAndItsGrenadesHurtWhatIsInRange()
    {
        StartMatch();
        Host.Run("click Weapon2\nwait 0.1");
        Assert.IsType<Pistol>(Weapons.CurrentWeapon);
        Weapons.UnlockWeapon(2);
        Weapons.WeaponList[2].GetComponent<GrenadeLauncher>().CritChange = 0;
        var near = Spawn(0, 5, 0, 1000);
        var far = Spawn(1, 5, 8);
        // The first short aim fires once before Weapon2 is selected; near.Health is reset
        // afterwards so only the grenade's damage is counted.
        Host.Run("aim 0 -1\nwait 0.1\naim 0 0\nclick Weapon2\nwait 0.1");
        near.Health = 100;
        Host.Run("aim 0 -1\nwait 0.1\naim 0 0\nwait 2");
        // One grenade leaves four rounds and takes 60 from the near golem. The snowman 8 units
        // away is out of range and keeps 100.
        Assert.Equal(4, Weapons.WeaponList[2].currentAmmo);
        Assert.Equal(40, near.Health);
        Assert.Equal(100, far.Health);
    }

    [Fact]
    public void HealthPackHealsUpToTheMaximum()
    {
        StartMatch();
        // The health pack heals the player from 90 only up to the maximum of 100, and is used up.
        Player.Health = 90;
        Host.Run("move 1 0\nwait 0.8");
        Assert.Equal(100, Player.Health);
        Assert.Empty(FindAll<HealthPackPickup>());
    }
}
