/*
 * Hitscan weapon. Each shot casts a ray of ShotRange from ShotPosition and damages the first
 * collider hit if it carries IDamageable; otherwise it places a pooled DefaultImpact effect on the
 * surface. WeaponUpdate spaces shots by FireRate while fire is held. Ammo is spent as in the other
 * weapons, with a switch to slot 0 after the last round.
 */
using System;
using UnityEngine;

public class Pistol : Weapon
{
    #region Properties
    public float ShotRange;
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
    private Animator animator;

    public AudioClip ShotClip;

    public int Emission = 20;
    public int SparkEmission = 1;
    public float RandomPitch = .2f;
    #endregion

    #region Methods
    public override bool IsAvailable => InfiniteAmmo ? true : currentAmmo > 0 ? true : false;

    private void Awake()
    {
        player = transform.root.GetComponent<PlayerController>();
        Particles.Stop(true);
        pool = new Pool(DefaultImpact);
        animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        //Set IK
        FindObjectOfType<IKManager>().SetIk(RightIk, LeftIk);
    }
    public override void Shot()
    {
        // WeaponUpdate measures against this cooldown. For example, FireRate 0.25 allows about
        // four shots per second while fire is held.
        rate = FireRate;
        Particles.Emit(Emission);
        SparkParticles.Emit(SparkEmission);
        animator.SetTrigger("Shot");

        Utility.PlayClipAtPoint(transform.position, ShotClip, 0f, RandomPitch, 0.2f, 20, 100f);

        // A miss gives neither damage nor an impact effect.
        if (Physics.Raycast(new Ray(ShotPosition.position, ShotPosition.forward), out RaycastHit results, ShotRange))
        {
            //apply dmg
            var dmg = results.collider.GetComponent<IDamageable>();
            if (dmg != null)
            {
                // When Utility.Percentual(CritChange) is true the damage is tripled, so 10 becomes
                // 30. The push runs from the weapon toward the target.
                dmg.ApplyDamage(Utility.Percentual(CritChange) ? Damage * 3 : Damage, dmg.Transform.position - transform.position, results.point, Type, player);
            }
            else
            {
                //Apply impact
                var impact = pool.Get();
                impact.Transform.position = results.point;
                impact.Transform.gameObject.SetActive(true);
                // The effect faces along the surface normal at the hit point.
                impact.Transform.rotation = Quaternion.LookRotation(results.normal);
            }
        }

        //DropOnShot
        if (InfiniteAmmo == false)
        {
            currentAmmo--;
            // The dropped copy appears where the MyGfxDrop template sits and is destroyed after 5
            // seconds. EquipWeapon(0) hides this weapon only when slot 0 is a different weapon
            // that is available.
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
        // Shows the ray's full reach in the editor.
        Gizmos.DrawLine(ShotPosition.position, ShotPosition.position + ShotPosition.forward * ShotRange);
    }
    #endregion

    public override void RefillWeapon()
    {
        currentAmmo = MaxAmmo;
    }
}
