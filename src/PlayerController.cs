/*
 * Controls the player through twin sticks read from CnControls. PlayerInput moves the
 * CharacterController with the left stick and places AimPosition and the crosshair from the right
 * stick. Update then sets animator speed and blend parameters and turns the body, and LateUpdate
 * turns BodyHolder toward the aim point. Damage and healing go through the Health property; at
 * zero it calls LevelManager.OnGameOver, which sets IsDestroyed and stops most per-frame logic.
 * Pickups are collected by trigger contact with any IPickupable.
 */
using CnControls;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : Targetable
{
    public List<Rigidbody> RagdollList;

    private float health;
    /// <summary>
    /// Every assignment of zero or less calls Dead again, not only the first one.
    /// </summary>
    public float Health
    {
        get { return health; }
        // The setter clamps health to the range 0 to MaxHealth. Dead() fires when the value
        // reaches zero or below.
        set
        {
            health = value;
            if(health <= 0)
            {
                health = 0;
                Dead();
            }
            if(health > MaxHealth)
            {
                health = MaxHealth;
            }
        }
    }

    public float MaxHealth = 100;
    public float MovementSpeed;
    public float RotationSpeed;
    public float MaxStepHeight;
    public Transform BodyHolder;
    public Transform AimPosition;
    public Transform CharacterGfx;
    CharacterController character;

    /// <summary>
    /// Raw stick vectors on the ground plane with y always 0, rewritten by PlayerInput every frame.
    /// </summary>
    Vector3 motion;
    Vector3 aim;

    public Animator PlayerAnimator;
    public ParticleSystem FootStepParticles;

    public Image HealthBar;
    public Image HealthBarCircle;

    public bool IsShooting { get; private set; }
    public bool IsMoving { get { return motion.x != 0 || motion.z != 0; } }

    public WeaponManager Weapons { get; private set; }

    /// <summary>
    /// Created in Awake from the myBlood prefab; each hit takes one effect from it.
    /// </summary>
    private Pool bloodPool;
    public GameObject myBlood;
    public Vector3 aimDir;
    public float angle;
    public Vector3 PlayerDir;
    public float PlayerSpeed;
    /// <summary>
    /// The position before this frame's move. It is read once for the speed of the previous move
    /// and once for the direction of this move.
    /// </summary>
    Vector3 lastPos;
    public float pushPower = 2.0f;
    public float TheAngleSpeed;
    public float TheAngleStrafe;
    public Canvas AimCanvas;

    private void Awake()
    {
        character = GetComponent<CharacterController>();
        Weapons = GetComponentInChildren<WeaponManager>(true);
        // Assigned through the setter so the clamp to MaxHealth applies from the start.
        Health = MaxHealth;
        bloodPool = new Pool(myBlood);
    }

    void Start ()
    {
	}

    private void Dead()
    {
        LevelManager.Instance.OnGameOver(this);
    }

    void Update ()
    {
        // The bars are refreshed even after death, so they end at empty.
        HealthBarCircle.fillAmount = Health / MaxHealth;
        HealthBar.fillAmount = Health / MaxHealth;

        // After death the speed multiplier goes back to 1, so the death animation plays at its
        // normal rate.
        if (IsDestroyed)
        {
            PlayerAnimator.speed = 1;
            return;
        }

        // Units a second over the last frame; unscaled time, so a paused frame gives 0.
        PlayerSpeed = Vector3.Distance(transform.position,lastPos) / Time.unscaledDeltaTime;

        if (IsMoving)
        {
            // Animation speed grows with the speed. Moving 9 units a second (0.3 units a frame
            // at the 30 frames a second the game sets) gives speed 1.
            PlayerAnimator.speed = PlayerSpeed / 9f;
        }
        else
        {
            PlayerAnimator.speed = 1;
        }

        // Stored before PlayerInput moves the player, so the difference taken after PlayerInput
        // below is this frame's move.
        lastPos = transform.position;

        PlayerInput();

        // This frame's move, so the body turns on the frame that the movement starts.
        PlayerDir = (CharacterGfx.position - lastPos).normalized;

        if (IsMoving)
        {
            // While aiming, the facing is left to the aim rotation further down, so the player can
            // move in one direction and face another.
            if(!IsShooting)
            {
                CharacterGfx.transform.forward = PlayerDir;
            }

            // Both angles choose the blend values, and a Lerp with t = 1 returns the target
            // directly. Example: facing north and moving east gives a Speed angle of 90, so Speed
            // is 0, and a Strafe angle of 0, so Strafe is 1. Moving straight backward gives a
            // Speed angle of 180, so Speed is -1.
            TheAngleSpeed = Vector3.Angle(PlayerDir,CharacterGfx.forward);
            TheAngleStrafe = Vector3.Angle(PlayerDir, CharacterGfx.right);

            if (TheAngleSpeed < 45)
            {
                PlayerAnimator.SetFloat("Speed", Mathf.Lerp(PlayerAnimator.GetFloat("Speed"),2, 1));
            }
            else if (TheAngleSpeed > 135)
           {
                PlayerAnimator.SetFloat("Speed", Mathf.Lerp(PlayerAnimator.GetFloat("Speed"),-1, 1));
            }
            else
            {
                PlayerAnimator.SetFloat("Speed", Mathf.Lerp(PlayerAnimator.GetFloat("Speed"), 0, 1));
            }

            if (TheAngleStrafe < 45)
            {
                PlayerAnimator.SetFloat("Strafe", Mathf.Lerp(PlayerAnimator.GetFloat("Strafe"), 1, 1));
            }
            else if (TheAngleStrafe > 135)
            {
                PlayerAnimator.SetFloat("Strafe", Mathf.Lerp(PlayerAnimator.GetFloat("Strafe"), -1, 1));
            }
            else
            {
                PlayerAnimator.SetFloat("Strafe", Mathf.Lerp(PlayerAnimator.GetFloat("Strafe"), 0, 1));
            }
        }
        else
        {
            PlayerAnimator.SetFloat("Speed", 0);
            PlayerAnimator.SetFloat("Strafe",0);
            TheAngleSpeed = 0;
        }

        if (IsMoving)
            FootStepParticles.Play();
        else
            FootStepParticles.Stop();
    
        if (aim.x !=0 || aim.z != 0)
        {
            // The aim offset from the player is the right-stick vector, since PlayerInput placed
            // AimPosition at the player's position plus aim.
            aimDir = AimPosition.transform.position - this.transform.position;

            angle = Vector3.Angle(CharacterGfx.forward,aimDir);

            // The body only turns when the aim is more than 60 degrees off. It turns RotationSpeed
            // degrees per frame, toward the side of its facing that the aim is on.
            if ( angle > 60)
            {
                if (Vector3.Cross(CharacterGfx.forward, aimDir).y < 0)
                {
                    CharacterGfx.Rotate(-(Vector3.up * RotationSpeed));
                }
                else
                {
                    CharacterGfx.Rotate(Vector3.up * RotationSpeed);
                }
                    
            }
        }
        else
        {
            angle = 0;
        }
    }

    /// <summary>
    /// Subtracting through the setter applies the clamp and the death check. A blood effect from
    /// the pool is placed at the given point.
    /// </summary>
    public override void ApplyDamage(float damage,Vector3 position)
    {
        Health -= damage;
       var blood =  bloodPool.Get();
        blood.Transform.position = position;
    }

    /// <summary>
    /// The setter caps the result. Example: 80 health plus a 50 pack with MaxHealth 100 gives 100.
    /// </summary>
    public void ApplyHealth(float amount)
    {
        Health += amount;
    }

    /// <summary>
    /// Runs after the Animator has updated, so this yaw overrides any animated rotation of
    /// BodyHolder. Zeroing y keeps the body upright.
    /// </summary>
    private void LateUpdate()
    {
        if (IsDestroyed)
            return;

        if (aim.x != 0 || aim.z != 0)
        {
            var direction = AimPosition.position - BodyHolder.position;
            direction.y = 0;
            BodyHolder.rotation = Quaternion.LookRotation(direction);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        var pickupable = other.GetComponent<IPickupable>();
        if(pickupable != null)
        {
            pickupable.OnPickup(this);
        }
    }

    private void PlayerInput()
    {
        // Pushing a stick up gives negative world x and pushing it right gives positive world z.
        motion = new Vector3(-CnInputManager.GetAxis("VerticalLeft"), 0, CnInputManager.GetAxis("HorizontalLeft"));
        aim = new Vector3(-CnInputManager.GetAxis("VerticalRight"), 0, CnInputManager.GetAxis("HorizontalRight"));

        AimPosition.position = transform.position + aim;

        RaycastHit Hit;

        // Places the crosshair where a 13-unit ray along BodyHolder's facing hits something. With
        // no hit it goes 13 units out along the aim vector.
        if (Physics.Raycast(new Ray(BodyHolder.transform.position, BodyHolder.transform.forward), out Hit, 13f))
        {
            AimCanvas.transform.position = Hit.point;
        }
        else
        {
            AimCanvas.transform.position =  transform.position +  aim * 13f;
        }

        // IsShooting is only updated at the end of this method, so the crosshair follows the
        // previous frame's aim state.
        AimCanvas.enabled = IsShooting;

        character.Move(motion * MovementSpeed * Time.deltaTime);

        // Pins the player to height 0, whatever the CharacterController's move did vertically.
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);

        IsShooting = (aim.x != 0 || aim.z != 0);
    }

    /// <summary>
    /// True only when ground lies within MaxStepHeight below; if the 100-unit ray hits nothing, the
    /// result is false.
    /// </summary>
    public bool IsGrounded()
    {
        bool grounded = false;
        RaycastHit hit;

        if (Physics.Raycast(new Ray(transform.position, Vector3.down), out hit, 100f))
        {
            grounded = Vector3.Distance(hit.point, transform.position) < MaxStepHeight;
        }

        return grounded;
    }

    /// <summary>
    /// Pushes loose rigidbodies the controller walks into. Hits with no rigidbody or a kinematic
    /// one are ignored, and so are mostly downward moves (y below -0.3), so standing on a body does
    /// not shove it. Example: moveDirection (1, 0, 0) with pushPower 2 sets the velocity to (2, 0,
    /// 0).
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        Rigidbody body = hit.collider.attachedRigidbody;
        if (body == null || body.isKinematic)
            return;

        if (hit.moveDirection.y < -0.3F)
            return;

        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
        body.velocity = pushDir * pushPower;
    }
}
