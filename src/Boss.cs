/*
 * Drives a boss enemy through a small state machine: chase, melee attack, ranged attack, waiting
 * and dead. Awake builds each live state once and links them, and Update asks the current state
 * for the next one every frame. The attack states fire an animator trigger and hand control to the
 * waiting state with a 5 second timer. The public Start and End methods switch the damage
 * colliders, run the charge tween and throw packs. A hit that takes health to zero swaps in a dead
 * state, plays the death effects and, after a delay, ends the match as a win.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Boss : Enemy
{
    #region State pattern implementation
    public Image HealthBar;

    private float agentSpeed;

    private NavMeshAgent agent;
    private Animator animator;

    private PlayerController player;

    private IState currentState;

    public float RangedAttackRange;

    public ParticleSystem Flames;

    public GameObject PackPrefab;
    public Transform PackShotPosition;

    public int PackCounter;

    public Collider DamageTrigger;
    public Collider ChargeTrigger;

    public GameObject DeathParticles;
    public GameObject DieParticles;
    public GameObject ChargeLocator;

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        player = FindObjectOfType<PlayerController>();
        animator = GetComponent<Animator>();

        // For example, MaxHealth 100 with a multiplier of 1.5 becomes 150, and health starts full.
        MaxHealth = MaxHealth * GameManager.DifficultyMultiplier;
        Health = MaxHealth;
        // The inspector speed is kept because the waiting and attack states set the agent's speed
        // to 0, and ChaseState restores it from this value.
        agentSpeed = agent.speed;

        WaitingState waitingState = new WaitingState(this);
        MeleeAttackState attackState = new MeleeAttackState(this);
        ChaseState chaseState = new ChaseState(this);
        RangedAttackState rangedAttackState = new RangedAttackState(this);

        // Links: waiting leads to chase or melee, melee and ranged lead back to waiting, and chase
        // leads to melee or ranged. Waiting has no link to ranged, so a ranged attack can start
        // only from chase.
        waitingState.ChaseState = chaseState;
        waitingState.AttackState = attackState;

        attackState.Waiting = waitingState;
        rangedAttackState.Waiting = waitingState;

        chaseState.AttackState = attackState;
        chaseState.RangedState = rangedAttackState;

        currentState = chaseState;

        Flames.Stop(true);
    }

    void Start()
    {
        // The locator is detached so that it stays at the saved charge point instead of moving
        // with the boss.
        ChargeLocator.transform.SetParent(null);
        // Modifiers are gathered here and read again on every Update, so this lookup must happen
        // before the first Update.
        modifiers = GetComponents<EliteModifier>();

        for (int i = 0; i < modifiers.Length; i++)
        {
            modifiers[i].OnStart();
        }

        agent.SetDestination(player.transform.position);
        // Each following quote is passed as the completion callback of the one before it, so the
        // three lines play in turn.
        EnemySpeech.Instance.PlayQuote("Enough!!! You annoying Christmas Heroes need to fell the power of the Devil Claus, I will crush you two with my own hands!!!", 5, () => {
            SantaSpeechCanvas.Instance.PlayQuote("We have to resist, we are the only hope for Christmas! We can beat him... Em… You can beat him! I'll be behind you…. I really need some cookies!!!", 5, () => {
                EnemySpeech.Instance.PlayQuote("You happy puppies will stand no chance against my fury... prepare to die... finally I will have my revenge XMASGEDDON IS COMING TO TOWN!!!!", 5, false);
            });
        });
    }

    public string DEBUGSTATE;
    private Vector3 playerLastPosition;

    private EliteModifier[] modifiers;

    void Update()
    {
        HealthBar.fillAmount = Health / MaxHealth;

        // The animator gets a plain 1 or 0: 1 when the agent moves faster than 0.2, otherwise 0.
        animator.SetFloat("Running", agent.velocity.magnitude > 0.2f ? 1 : 0);

        // A state returns either itself or its successor, and the successor's Update runs on the
        // next frame.
        currentState = currentState.Update();
        DEBUGSTATE = currentState.ToString();

        // Modifiers stop updating once the boss is dead, although the state machine keeps running.
        if (!IsDead)
        {
            for (int i = 0; i < modifiers.Length; i++)
            {
                modifiers[i].UpdateModifier();
            }
        }
    }

    public void StartMeleeAttack()
    {
        DamageTrigger.enabled = true;
    }

    public void EndMeleeAttack()
    {
        DamageTrigger.enabled = false;
    }

    /// <summary>
    /// This must run before StartCharge, which aims at and moves to playerLastPosition. It freezes
    /// the agent and marks that spot with the locator at a height of 0.5.
    /// </summary>
    public void SaveCharge()
    {
        agent.speed = 0;
        playerLastPosition = player.transform.position;

        ChargeLocator.SetActive(true);
        ChargeLocator.transform.position = new Vector3(playerLastPosition.x, 0.5f, playerLastPosition.z);
    }

    public void StartCharge()
    {
        ChargeTrigger.enabled = true;
        this.transform.LookAt(playerLastPosition);
        // The boss moves in a straight line to the saved point over 0.5 s, and EndCharge runs when
        // the tween finishes.
        LeanTween.move(gameObject, playerLastPosition, 0.5f).setEase(LeanTweenType.linear).setOnComplete(EndCharge);
    }

    public void EndCharge()
    {
        ChargeTrigger.enabled = false;
        // This sets the speed to 1, not agentSpeed. The full chase speed comes back only when
        // ChaseState next runs.
        agent.speed = 1;

        ChargeLocator.SetActive(false);
    }

    public void StartAttack3()
    {
        // Every pack starts from the same point with the same forward direction. A PackCounter of
        // zero or less throws none.
        for (int i = 0; i < PackCounter; i++)
        {
            var pack = Instantiate(PackPrefab).GetComponent<ExplosivePack>();
            pack.transform.position = PackShotPosition.transform.position;
            pack.Shot(PackShotPosition.transform.forward);
        }
    }

    public void EndAttack3()
    {

    }

    #region Interface

    /// <summary>
    /// Direction, hit point, weapon type and damager are ignored, and only the amount is
    /// subtracted. The IsDead guard makes the death quote and the Wait coroutine run once. Any
    /// later hit at zero health still clamps health, disables the collider and puts in a new
    /// DeadState.
    /// </summary>
    public override void ApplyDamage(float amount, Vector3 direction, Vector3 hitPoint, Weapon.WeaponType weaponType = Weapon.WeaponType.Pistol, Targetable damager = null)
    {
        Health -= amount;

        if (Health <= 0)
        {
            animator.SetBool("Dead", true);
            if (!IsDead)
            {
                IsDead = true;

                GetComponent<RandomBossSound>().PlayDeathQuote();

                StartCoroutine(Wait());
            }

            Health = 0;
            GetComponent<Collider>().enabled = false;
            currentState = new DeadState(this);
        }
    }

    IEnumerator Wait()
    {
        DieParticles.SetActive(true);
        yield return new WaitForSeconds(4);
        // The death particles are detached first, so they outlive the boss when it is destroyed.
        DeathParticles.transform.SetParent(null);
        DeathParticles.SetActive(true);

        Destroy(gameObject);
        
        // Destroy takes effect only after the current frame's updates, so this call still runs
        // after it.
        LevelManager.Instance.WinMatch(FindObjectOfType<PlayerController>());
    }

    #endregion

    #region States
    /// <summary>
    /// Holds the agent at speed 0 while its timer counts down. It then chases if the player is
    /// farther away than the stopping distance, and otherwise attacks in melee.
    /// </summary>
    private class WaitingState : IState
    {
        private Boss owner;

        private float timer;

        public MeleeAttackState AttackState;
        public ChaseState ChaseState;

        public WaitingState(Boss owner)
        {
            this.owner = owner;
        }

        public void SetTimer(float timer)
        {
            this.timer = timer;
        }

        public IState Update()
        {
            owner.agent.speed = 0;

            // With SetTimer(5), the boss stands still for about 5 s of frames before it decides
            // again.
            if (timer > 0)
            {
                timer -= Time.deltaTime;
                return this;
            }

            if (Vector3.Distance(owner.transform.position, owner.player.transform.position) > owner.agent.stoppingDistance)
            {
                return ChaseState;
            }

            return AttackState;
        }
    }

    /// <summary>
    /// Lasts a single frame: it plays a quote, fires a random trigger from attacks, sets the wait
    /// to 5 s and returns the waiting state.
    /// </summary>
    private class MeleeAttackState : IState
    {
        private Boss owner;

        private string[] attacks = new string[]
        {
            "MeleeAttack"
        };
        public WaitingState Waiting;

        public MeleeAttackState(Boss owner)
        {
            this.owner = owner;
        }

        public IState Update()
        {
            owner.GetComponent<RandomBossSound>().PlayQuote();

            owner.agent.speed = 0;
            // Random.Range with int arguments excludes the upper bound, so this always picks index
            // 0 from the one-entry list.
            owner.animator.SetTrigger(attacks[Random.Range(0, attacks.Length)]);
            Waiting.SetTimer(5);

            return Waiting;
        }
    }

    /// <summary>
    /// Works like the melee state, but picks ThrowGifts or Charge with equal odds, since
    /// Random.Range(0, 2) returns 0 or 1.
    /// </summary>
    private class RangedAttackState : IState
    {
        private Boss owner;

        private string[] attacks = new string[]
        {
           "ThrowGifts" ,
           "Charge"
        };

        public WaitingState Waiting;

        public RangedAttackState(Boss owner)
        {
            this.owner = owner;
        }

        public IState Update()
        {
            owner.GetComponent<RandomBossSound>().PlayQuote();

            owner.agent.speed = 0;
            owner.animator.SetTrigger(attacks[Random.Range(0, attacks.Length)]);
            Waiting.SetTimer(5);

            return Waiting;
        }
    }

    /// <summary>
    /// Restores the base speed and sets the player's current position as the agent's destination
    /// every frame. The melee check comes first, so the boss attacks in melee whenever the player
    /// is within the stopping distance, even if the player is also within ranged range.
    /// </summary>
    private class ChaseState : IState
    {
        private Boss owner;

        public MeleeAttackState AttackState;
        public RangedAttackState RangedState;

        public ChaseState(Boss owner)
        {
            this.owner = owner;
        }

        public IState Update()
        {
            owner.agent.speed = owner.agentSpeed;
            owner.agent.SetDestination(owner.player.transform.position);

            if (Vector3.Distance(owner.transform.position, owner.player.transform.position) <= owner.agent.stoppingDistance)
            {
                return AttackState;
            }

            // For example, with a stopping distance of 2 and a RangedAttackRange of 10, a player 6
            // units away triggers a ranged attack. A range of 2 or less never reaches this branch.
            if (Vector3.Distance(owner.transform.position, owner.player.transform.position) <= owner.RangedAttackRange)
            {
                return RangedState;
            }

            return this;
        }
    }

    /// <summary>
    /// Keeps the agent at speed 0 and returns itself, so the machine never leaves this state.
    /// </summary>
    private class DeadState : IState
    {
        private Boss owner;

        public DeadState(Boss owner)
        {
            this.owner = owner;
        }

        public IState Update()
        {
            owner.agent.speed = 0;

            return this;
        }
    }

    /// <summary>
    /// Update returns the state to run on the next frame.
    /// </summary>
    private interface IState
    {
        IState Update();
    }
    #endregion
    #endregion

    #region OnDrawGizmos
    /// <summary>
    /// Shows the ranged attack radius in the editor while the boss is selected.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, RangedAttackRange);
    }
    #endregion

}
