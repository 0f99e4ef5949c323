/*
 * Spread weapon. Each shot releases ShotCount pellets from a pool built from bulletPrefab, each
 * starting at ShotPosition with the muzzle's rotation plus a random tilt. The pellets share one
 * pool of DefaultImpact effects for surface hits. Firing pace, ammo use and the switch to slot 0
 * on the last round follow the other weapons.
 */
using System;
using UnityEngine;

public class Shotgun : Weapon
{
    #region Properties
    public GameObject bulletPrefab;

    /// <summary>
    /// It is compared with an integer counter, so a fractional count rounds up: 5.5 gives six
    /// pellets.
    /// </summary>
    public float ShotCount;
    public float ShotRadius;
    public float Damage;
    public float CritChange;
    public float FireRate;
    public ParticleSystem Particles;
    public ParticleSystem SparkParticles;
    public Transform ShotPosition;
    public GameObject DefaultImpact;

    public GameObject MyGfxDrop;

    public Transform RightIk;
    public Transform LeftIk;

    private float rate;
    private PlayerController player;
    private Pool pool;
    private Pool bulletPool;
    private Animator animator;

    public AudioClip ShotClip;
    public float RandomPitch = .2f;
    #endregion

    #region Methods
    public override bool IsAvailable => InfiniteAmmo ? true : currentAmmo > 0 ? true : false;

    private void Awake()
    {
        player = transform.root.GetComponent<PlayerController>();
        Particles.Stop(true);
        pool = new Pool(DefaultImpact);
        bulletPool = new Pool(bulletPrefab);
        animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        //Set IK
        FindObjectOfType<IKManager>().SetIk(RightIk, LeftIk);
    }
    public override void Shot()
    {
        rate = FireRate;
        Particles.Emit(20);
        SparkParticles.Emit(1);
        animator.SetTrigger("Shot");
        Utility.PlayClipAtPoint(transform.position, ShotClip, 0f, RandomPitch, 0.4f, 20, 100f);

        // All pellets of one trigger pull spend a single round.
        for (int i = 0; i < ShotCount; i++)
        {
            ShotGunBullet bullet = bulletPool.Get() as ShotGunBullet;

            //Damage
            bullet.Damage = Utility.Percentual(CritChange) ? Damage * 3 : Damage;
            bullet.EffectPool = pool;

            bullet.transform.position = ShotPosition.position;
            bullet.transform.rotation = ShotPosition.rotation;
            // Pitch and yaw each get their own random offset within plus or minus ShotRadius
            // degrees, so ShotRadius 5 spreads pellets over 10 degrees on each axis. Roll is left
            // unchanged.
            bullet.transform.localEulerAngles =
                    new Vector3(bullet.transform.localEulerAngles.x + UnityEngine.Random.Range(-ShotRadius, ShotRadius),
                    bullet.transform.localEulerAngles.y + UnityEngine.Random.Range(-ShotRadius, ShotRadius), bullet.transform.localEulerAngles.z);

            // Activated last, once it is placed, so the pellet's OnEnable records the player's
            // position as the start of its range.
            bullet.gameObject.SetActive(true);
        }


        //DropOnShot
        if (InfiniteAmmo == false)
        {
            currentAmmo--;
            if (currentAmmo <= 0)
            {
                var dropGfx = Instantiate(MyGfxDrop);
                dropGfx.transform.position = MyGfxDrop.transform.position;
                dropGfx.SetActive(true);
                Destroy(dropGfx, 5f);

                //Equip basic
                player.Weapons.EquipWeapon(0);
            }
        }
    }

    public override void WeaponUpdate()
    {
        rate -= 1f * Time.deltaTime;
        if (rate <= 0 && player.IsShooting)
        {
            if (InfiniteAmmo)
            {
                Shot();
            }
            else
            {
                if (currentAmmo > 0)
                {
                    Shot();
                }
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        // Editor guide with four lines from the muzzle to points ShotRadius world units up, down,
        // left and right, four units ahead.
        Gizmos.DrawLine(ShotPosition.position, new Vector3(ShotPosition.position.x, ShotPosition.position.y + ShotRadius, ShotPosition.position.z) + ShotPosition.forward * 4.0f);
        Gizmos.DrawLine(ShotPosition.position, new Vector3(ShotPosition.position.x, ShotPosition.position.y - ShotRadius, ShotPosition.position.z) + ShotPosition.forward * 4.0f);
        Gizmos.DrawLine(ShotPosition.position, new Vector3(ShotPosition.position.x - ShotRadius, ShotPosition.position.y, ShotPosition.position.z) + ShotPosition.forward * 4.0f);
        Gizmos.DrawLine(ShotPosition.position, new Vector3(ShotPosition.position.x + ShotRadius, ShotPosition.position.y, ShotPosition.position.z) + ShotPosition.forward * 4.0f);
    }
    #endregion

    public override void RefillWeapon()
    {
        currentAmmo = MaxAmmo;
    }
}
