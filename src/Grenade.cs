/*
 * Pooled grenade that is pushed by a physics force and explodes when its Duration fuse ends or
 * when it strikes anything carrying IDamageable, whichever comes first. The blast damages each
 * Enemy within ExplosionRange, swaps the body graphic for the blast graphic, and 1.5 seconds later
 * hands the grenade back to myPool. The exploded flag joins the two triggers so that one use gives
 * one blast, and it is cleared just before recycling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Grenade : MonoBehaviour, IPoolable
{
    #region Properties
    public float ExplosionRange;
    public float Damage;
    public float Duration;
    public float Force;
    public GameObject Gfx;
    public GameObject ExplosionGfx;

    private Rigidbody rb;

    /// <summary>
    /// Set by the first Explode of a use, so a later call from the fuse or from another collision
    /// does nothing.
    /// </summary>
    private bool exploded;

    private Coroutine fuse;

    public Weapon.WeaponType Type;
    #endregion

    #region Methods
    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        ExplosionGfx.SetActive(false);
        Gfx.SetActive(true);

        // The handle is kept so that a collision can cancel the pending fuse.
        fuse = StartCoroutine(Wait());
    }

    private void OnCollisionEnter(Collision collision)
    {
        var dmg = collision.gameObject.GetComponent<IDamageable>();
        if (dmg != null)
        {
            //Collided into an enemy - explode imediatly
            StopCoroutine(fuse);
            Explode();
        }
    }

    private void Update()
    {

    }

    public void Shot(Vector3 direction)
    {
        rb.AddForce(direction * Force);
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(Duration);

        Explode();
    }

    void Explode()
    {
        if (!exploded)
        {
            exploded = true;
            ExplosionGfx.SetActive(true);
            Gfx.SetActive(false);

            Collider[] colliders = Physics.OverlapSphere(transform.position, ExplosionRange);
            foreach (var item in colliders)
            {
                var dmg = item.GetComponent<Enemy>();
                // The push is twice the offset from grenade to enemy, so enemies farther away get
                // a longer vector. The hit point lies one unit from the enemy toward the grenade.
                if (dmg != null)
                {
                    //Apply dmg to enemy
                    dmg.ApplyDamage(Damage, (dmg.Transform.position - transform.position) * 2.0f, dmg.Transform.position + (transform.position - dmg.Transform.position).normalized, Type, FindObjectOfType<PlayerController>());
                }
            }

            StartCoroutine(DisableTimer());
        }
    }

    private IEnumerator DisableTimer()
    {
        //Animz/fx etc
        yield return new WaitForSeconds(1.5f);

        exploded = false;
        myPool.Recycle(this);
    }
    #endregion

    public Transform Transform => transform;

    public Pool myPool { get; set; }

    public void OnGet()
    {
    }

    public void OnRecycle()
    {
        rb.velocity = Vector3.zero;
        gameObject.SetActive(false);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, ExplosionRange);
    }
}
