/*
 * Ranged enemy driven by a small state machine whose nested states share this Golem as owner.
 * Awake scales stats by difficulty, builds one instance of each state, links them and starts in
 * the chase state. Each frame Update runs the current state, which returns the state for the next
 * frame. Damage spawns blood, retargets to the attacker and, at zero health, switches straight to
 * the dead state. The attack animation relies on EnableSnowBall, Shoot and EndAttackAnim to show
 * the held snowball, throw a pooled one and restore movement speed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Golem : Enemy
{
    public AudioClip[] RandomQuotes;

    public AudioSource QuotesSource;

    public NavMeshAgent Agent { get; private set; }

    public float AttackDistance;

    public float AttackRate;

    protected Pool bloodPool;
    public GameObject ObjectToPool;

    public float ChaseDistance;

    public Image HealthBar;

    /// <summary>
    /// Only the dead state's OnStateEnter is ever called; ordinary transitions just swap this
    /// reference, so the other states' enter and exit hooks never run.
    /// </summary>
    private IState currentState;

    private Animator animator;

    public GameObject SnowBall;

    private DeadState deadState;

    private void Awake()
    {
        ScoreValue *= GameManager.DifficultyMultiplier;

        bloodPool = new Pool(ObjectToPool);

        MaxHealth *= GameManager.DifficultyMultiplier;
        Damage *= GameManager.DifficultyMultiplier;

        Health = MaxHealth;

        Agent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();

        FindTargetState findState = new FindTargetState(this);
        AttackState attackState = new AttackState(this);
        deadState = new DeadState(this);
        ChaseState chaseState = new ChaseState(this);

        findState.ChaseState = chaseState;

        attackState.ChaseState = chaseState;
        attackState.FindTargetState = findState;

        chaseState.AttackState = attackState;
        chaseState.FindState = findState;

        currentState = chaseState;
    }

    private void PlayRandomQuote(float chance)
    {
        if (Utility.Percentual(chance))
        {
            QuotesSource.clip = RandomQuotes[Random.Range(0, RandomQuotes.Length)];
            QuotesSource.Play();
        }
    }

    void Update()
    {
        currentState = currentState.UpdateState();

        // Fill is the health ratio, e.g. 30 of 120 gives 0.25; death clamps Health to 0 so the bar
        // ends empty.
        HealthBar.fillAmount = Health / MaxHealth;
    }

    public override void ApplyDamage(float amount, Vector3 direction, Vector3 hitPoint, Weapon.WeaponType weaponType = Weapon.WeaponType.Pistol, Targetable damager = null)
    {
        // 15 percent chance of a hurt line per hit; a killing hit rolls again at 100, which always
        // plays and cuts off any line just started.
        PlayRandomQuote(15);

        var obj = bloodPool.Get();

        obj.Transform.position = hitPoint;

        obj.Transform.rotation = Quaternion.LookRotation(-direction);

        obj.Transform.gameObject.SetActive(true);

        // Whoever hit the golem becomes its target, so the next chase heads for the attacker.
        if (damager != null)
            Target = damager.transform;

        Health -= amount;

        // IsDead is set inside the dead state's OnStateEnter, so later hits on the corpse skip
        // this block and the kill is reported once.
        if(Health <= 0f && !IsDead)
        {
            PlayRandomQuote(100);

            MinimapIcon.enabled = false;

            Health = 0f;

            currentState = deadState;

            currentState.OnStateEnter();

            GetComponent<Ragdoll>().EnableRagdoll(direction);

            GetComponent<ShadowProjector>().enabled = false;

            transform.root.GetComponentInChildren<Canvas>().gameObject.SetActive(false);


        }
    }

    public void Shoot()
    {
        PlayRandomQuote(40);

        // Hides the held snowball, then launches a pooled one from its spot, aimed one unit above
        // the target's origin and carrying this golem's scaled Damage in place of the ball's own.
        SnowBall.SetActive(false);

        var obj = SnowballPool.Instance.Get() as SnowballBall;

        obj.gameObject.SetActive(true);
        obj.Damage = Damage;
        obj.transform.position = SnowBall.transform.position;
        obj.transform.LookAt(new Vector3(Target.position.x, Target.position.y + 1, Target.position.z));
        obj.Shot();
    }
    public void EnableSnowBall()
    {
        SnowBall.SetActive(true);
    }

    public void EndAttackAnim()
    {
        // Undoes the zero speed that AttackState sets when it triggers the attack.
        Agent.speed = MovementSpeed;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, ChaseDistance);
    }

    #region FSM
    private class FindTargetState : IState
    {
        Golem owner;

        public ChaseState ChaseState;

        public FindTargetState(Golem owner)
        {
            this.owner = owner;
        }

        public void OnStateEnter()
        {
        }

        public void OnStateExit()
        {
        }

        public IState UpdateState()
        {
            owner.animator.SetBool("Walk", false);

            // 60 percent of tries pick the player; otherwise a random Targetable not yet
            // destroyed. If none exist, the state stays and rolls again next frame.
            if (Utility.Percentual(60))
            {
                owner.Target = Object.FindObjectOfType<PlayerController>().transform;
                return ChaseState;
            }
            else
            {
                var targets = Object.FindObjectsOfType<Targetable>().ToList().Where(x => !x.IsDestroyed).ToList();

                if(targets.Count > 0)
                {
                    owner.Target = targets[Random.Range(0, targets.Count)].transform;

                    return ChaseState;
                }
            }

            return this;
        }
    }

    private class AttackState : IState
    {
        Golem owner;

        public FindTargetState FindTargetState;
        public ChaseState ChaseState;

        float timer;

        public AttackState(Golem owner)
        {
            this.owner = owner;

            // Starting full means the first update in range attacks at once. The single shared
            // instance keeps its timer value when the state is left and re-entered.
            timer = owner.AttackRate;
        }

        public void OnStateEnter()
        {
        }

        public void OnStateExit()
        {
        }

        public IState UpdateState()
        {
            owner.animator.SetBool("Walk", false);

            if (owner.Target == null || owner.Target.GetComponent<Targetable>().IsDestroyed)
                return FindTargetState;

            if (Vector3.Distance(owner.transform.position, owner.Target.position) > owner.Agent.stoppingDistance)
                return ChaseState;

            owner.transform.LookAt(owner.Target);

            // Counts frame time up to AttackRate, then resets and fires, so attacks come about
            // every AttackRate seconds plus a frame while the target stays in range.
            if (timer < owner.AttackRate)
            {
                timer += Time.deltaTime;
            }
            else
            {
                timer = 0f;

                owner.Agent.speed = 0;

                owner.animator.SetTrigger("Attack");
            }

            return this;
        }
    }

    private class DeadState : IState
    {
        Golem owner;

        public DeadState(Golem owner)
        {
            this.owner = owner;
        }

        public void OnStateEnter()
        {
            // DropPercent is a percent chance; a dropped pickup is destroyed after 30 seconds and
            // the body after 45.
            if (Utility.Percentual(owner.DropPercent))
            {
                var pickup = PickupPool.Instance.GetObject();

                pickup.transform.position = owner.transform.position;
                Object.Destroy(pickup, 30f);
            }

            LevelManager.Instance.OnEnemyKilled(owner);
            Object.Destroy(owner.gameObject, 45f);
            owner.IsDead = true;
            owner.GetComponent<Collider>().enabled = false;
            owner.Agent.enabled = false;

            owner.animator.SetBool("Walk", false);
            owner.animator.SetBool("Death", true);

        }

        public void OnStateExit()
        {
        }

        /// <summary>
        /// Returning itself keeps the golem dead for good; nothing leaves this state.
        /// </summary>
        public IState UpdateState()
        {
            return this;
        }
    }

    private class ChaseState : IState
    {
        Golem owner;

        public FindTargetState FindState;
        public AttackState AttackState;

        public ChaseState(Golem owner)
        {
            this.owner = owner;
        }

        public void OnStateEnter()
        {
        }

        public void OnStateExit()
        {
        }

        public IState UpdateState()
        {
            owner.animator.SetBool("Walk", true);

            if (owner.Target == null || owner.Target.GetComponent<Targetable>().IsDestroyed)
                return FindState;

            // Re-paths every frame so a moving target is followed; once the agent's remaining
            // distance reaches stoppingDistance, the attack state takes over.
            owner.Agent.SetDestination(owner.Target.position);

            if (owner.Agent.remainingDistance <= owner.Agent.stoppingDistance)
                return AttackState;

            return this;
        }
    }


    #endregion



}
