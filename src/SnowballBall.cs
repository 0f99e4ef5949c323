/*
 * Pooled projectile: Shot pushes it along its forward axis. Its first collision or trigger contact
 * damages any Targetable hit, places a pooled impact effect there and hands the ball back to
 * myPool, whose OnRecycle stops it, plays the impact sound and deactivates it.
 */
using UnityEngine;


public class SnowballBall : MonoBehaviour, IPoolable
{
    public AudioClip ImpactClip;

    public float ShotForce;

    Rigidbody rb;

    public GameObject ImpactEffect;

    Pool effectPool;

    public float Damage;

    public Transform Transform => transform;

    public Pool myPool { get; set; }

    private void Awake()
    {
        // Golem.Shoot overwrites Damage on every throw with the golem's own scaled value.
        Damage *= GameManager.DifficultyMultiplier;

        effectPool = new Pool(ImpactEffect);

        rb = GetComponent<Rigidbody>();
    }

    public void OnGet()
    {
    }

    public void OnRecycle()
    {
        // Velocity is cleared so a reused ball does not carry speed into its next Shot.
        rb.velocity = Vector3.zero;

        Utility.PlayClipAtPoint(transform.position, ImpactClip);

        gameObject.SetActive(false);
    }

    public void Shot()
    {
        rb.AddForce(transform.forward * ShotForce);
    }

    private void OnCollisionEnter(Collision collision)
    {
        var target = collision.gameObject.GetComponent<Targetable>();

        if (target != null)
        {
            target.ApplyDamage(Damage, transform.position);
        }

        var obj = effectPool.Get();

        obj.Transform.position = transform.position;

        myPool.Recycle(this);
    }

    private void OnTriggerEnter(Collider other)
    {
        var target = other.gameObject.GetComponent<Targetable>();

        if (target != null)
        {
            target.ApplyDamage(Damage, transform.position);
        }

        var obj = effectPool.Get();

        obj.Transform.position = transform.position;

        myPool.Recycle(this);
    }
}
