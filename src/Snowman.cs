/*
 * Suicide enemy: after picking a target at start, it walks toward it every frame. Within 2 units
 * it blasts every Targetable in DamageRange and destroys itself. Taking damage spawns blood from
 * one of two pools and retargets to the attacker. At zero health it reports the kill, may drop a
 * pickup and turns into a ragdoll, destroyed 45 seconds later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;



public class Snowman : Enemy
{
    public NavMeshAgent Agent { get; private set; }

    public float AttackDistance;

    public float AttackRate;

    public float DamageRange;

    protected List<Pool> bloodPool;
    public GameObject ObjectToPool1;
    public GameObject ObjectToPool2;

    public float ChaseDistance;

    Animator animator;

    public Image HealthBar;

    private void Awake()
    {
        ScoreValue *= GameManager.DifficultyMultiplier;
        MaxHealth *= GameManager.DifficultyMultiplier;
        Damage *= GameManager.DifficultyMultiplier;

        bloodPool = new List<Pool>();
        bloodPool.Add(new Pool(ObjectToPool1));
        bloodPool.Add(new Pool(ObjectToPool2));

        Health = MaxHealth;

        Agent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
    }


    private void Start()
    {
        // 60 percent pick the player; otherwise a random Targetable not yet destroyed, falling
        // back to the player when none remain.
        if (Utility.Percentual(60))
        {
            Target = Object.FindObjectOfType<PlayerController>().transform;
        }
        else
        {
            var targets = Object.FindObjectsOfType<Targetable>().ToList().Where(x => !x.IsDestroyed).ToList();

            if (targets.Count > 0)
            {
                Target = targets[Random.Range(0, targets.Count)].transform;
            }
            else
            {
                Target = Object.FindObjectOfType<PlayerController>().transform;
            }
        }


    }

    public GameObject Gfx;

    private void Update()
    {
        HealthBar.fillAmount = Health / MaxHealth;

        // The IsDead check keeps SetDestination off the agent, which is disabled on death.
        if (!IsDead)
        {
            Agent.SetDestination(Target.transform.position);

            // Straight-line distance, so the blast triggers even when the path around obstacles is
            // longer.
            if (Vector3.Distance(transform.position, Target.transform.position) < 2 && !IsDead)
            {
                Explode();
            }
        }
    }

    public void Explode()
    {
        var colliders = Physics.OverlapSphere(transform.position, DamageRange);

        for (int i = 0; i < colliders.Length; i++)
        {
            Targetable target = colliders[i].GetComponent<Targetable>();

            // Each target is hit with its own position as the source point rather than the
            // snowman's.
            if (target != null)
                target.ApplyDamage(Damage, target.transform.position);

        }

        Instantiate(Gfx, transform.position, transform.rotation);

        Destroy(gameObject);
    }

    public override void ApplyDamage(float amount, Vector3 direction, Vector3 hitPoint, Weapon.WeaponType weaponType = Weapon.WeaponType.Pistol, Targetable damager = null)
    {

        // One of the two blood pools is chosen at random per hit.
        var obj = bloodPool[Random.Range(0, bloodPool.Count)].Get();

        obj.Transform.position = hitPoint;

        obj.Transform.rotation = Quaternion.LookRotation(-direction);

        obj.Transform.gameObject.SetActive(true);

        if (damager != null)
            Target = damager.transform;

        Health -= amount;

        // Damage after death skips this block, so the kill report and drop roll happen once.
        if (Health <= 0f && !IsDead)
        {
            if (Utility.Percentual(DropPercent))
            {
                var pickup = PickupPool.Instance.GetObject();

                pickup.transform.position = transform.position;
                Destroy(pickup, 30f);
            }

            LevelManager.Instance.OnEnemyKilled(this);

            Destroy(gameObject, 45f);
            IsDead = true;
            Agent.enabled = false;

            // Ragdoll: child bodies become physical and their colliders switch on, while the root
            // collider, animator and agent are switched off so they do not fight the physics.
            GetComponentsInChildren<Rigidbody>().ToList().ForEach(x => x.isKinematic = false);

            GetComponentsInChildren<Collider>().ToList().ForEach(x => x.enabled = true);
            GetComponent<Collider>().enabled = false;

            MinimapIcon.enabled = false;

            animator.enabled = false;

            GetComponent<ShadowProjector>().enabled = false;

            transform.root.GetComponentInChildren<Canvas>().gameObject.SetActive(false);


            // Clamped so the health bar shows empty instead of a negative fill, e.g. 50 health hit
            // for 70 would read -20.
            Health = 0f;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, DamageRange);

        Gizmos.color = Color.red;
    }


}
