/*
 * Timed explosive: each enable shows the pack model and starts a Duration countdown. When it ends,
 * the pack shows the blast effect, damages every PlayerController whose collider lies within
 * ExplosionRange, and destroys itself 1.5 seconds later. Shot pushes it with a one-off force along
 * the given direction.
 */
using UnityEngine;

public class ExplosivePack : MonoBehaviour
{
    public float ExplosionRange;

    public float Damage;

    public float Duration;

    public float Force;

    public GameObject Gfx;
    public GameObject ExplosionGfx;

    Rigidbody rb;

    private bool exploded;

    public Weapon.WeaponType Type;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();

        // Scaled once per instance, e.g. Damage 20 with a multiplier of 1.5 becomes 30.
        Damage *= GameManager.DifficultyMultiplier;
    }

    private void OnEnable()
    {
        ExplosionGfx.SetActive(false);
        Gfx.SetActive(true);

        StartCoroutine(Wait());
    }

    void Update()
    {
        
    }

    public void Shot(Vector3 direction)
    {
        // Force is added in the default force mode, so its effect depends on the Rigidbody's mass.
        rb.AddForce(direction * Force);
    }

    private System.Collections.IEnumerator Wait()
    {
        yield return new WaitForSeconds(Duration);

        Explode();
    }

    void Explode()
    {
        // The flag keeps one pack from damaging twice before it is destroyed.
        if (!exploded)
        {
            exploded = true;
            ExplosionGfx.SetActive(true);
            Gfx.SetActive(false);
            var colliders = Physics.OverlapSphere(transform.position, ExplosionRange);

            for (int i = 0; i < colliders.Length; i++)
            {
                PlayerController player = colliders[i].GetComponent<PlayerController>();

                if(player != null)
                    player.ApplyDamage(Damage, transform.position);

            }

            StartCoroutine(DisableTimer());
        }
    }

    private System.Collections.IEnumerator DisableTimer()
    {
        yield return new WaitForSeconds(1.5f);

        exploded = false;
        Destroy(gameObject);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, ExplosionRange);
    }
}
