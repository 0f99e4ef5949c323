/*
 * Projectile weapon. Each shot takes a Grenade from a pool built from bulletPrefab, places it at
 * ShotPosition and pushes it along the muzzle's forward axis, and WeaponUpdate spaces the shots by
 * FireRate. Without infinite ammo each shot spends one round. The last round drops a temporary
 * copy of MyGfxDrop and asks the player's weapons to switch to slot 0.
 */
using UnityEngine;

public class GrenadeLauncher : Weapon
{
    #region Properties
    public GameObject bulletPrefab;

    public float Damage;
    public float CritChange;
    public float FireRate;
    public ParticleSystem Particles;
    public ParticleSystem SparkParticles;
    public Transform ShotPosition;
    private float rate;
    public GameObject MyGfxDrop;
    public Transform RightIk;
    public Transform LeftIk;

    private PlayerController player;
    private Pool bulletPool;
    private Animator animator;

    public AudioClip ShotClip;
    public float RandomPitch;
    #endregion

    #region Methods
    /// <summary>
    /// True while ammo is infinite or at least one round remains.
    /// </summary>
    public override bool IsAvailable => InfiniteAmmo ? true : currentAmmo > 0 ? true : false;

    private void Awake()
    {
        player = transform.root.GetComponent<PlayerController>();
        Particles.Stop(true);
        bulletPool = new Pool(bulletPrefab);
        animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        FindObjectOfType<IKManager>().SetIk(RightIk, LeftIk);
    }
    public override void Shot()
    {
        rate = FireRate;
        Utility.PlayClipAtPoint(transform.position, ShotClip, 0f, RandomPitch, 0.4f, 20, 100f);

        Particles.Emit(20);
        SparkParticles.Emit(1);
        animator.SetTrigger("Shot");

        
        var bullet = bulletPool.Get() as Grenade;

        // Activating runs the grenade's OnEnable, which resets its graphics and starts its fuse,
        // so the fuse counts from this shot.
        bullet.gameObject.SetActive(true);

        //Damage
        bullet.Damage = Utility.Percentual(CritChange) ? Damage * 3 : Damage;
        // The grenade needs this pool to recycle itself after it explodes.
        bullet.myPool = bulletPool;

        bullet.transform.position = ShotPosition.position;
        bullet.transform.rotation = ShotPosition.rotation;
        bullet.Shot(ShotPosition.forward);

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
        // Shot resets rate to FireRate and the timer falls by elapsed seconds, so held fire gives
        // about one grenade per FireRate seconds. The timer keeps falling while idle, so the first
        // shot after a pause fires at once.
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
        
    }
    #endregion

    public override void RefillWeapon()
    {
        currentAmmo = MaxAmmo;
    }
}
