/*
 * Pooled shotgun pellet that flies along its forward axis at Speed units per second. It returns to
 * myPool once it is Distance away from where the player stood when it was enabled. It also returns
 * when it touches anything other than the player or another pellet, first damaging an IDamageable
 * or else showing an impact from EffectPool.
 */
using System;
using UnityEngine;

public class ShotGunBullet : MonoBehaviour, IPoolable
{
    #region Properties
    public float Speed;
    public float Damage;
    public Pool EffectPool;

    public float Distance;

    private Vector3 startPos;

    public Weapon.WeaponType Type;

    #endregion

    #region Info-UnityMethods

    public Transform Transform => transform;

    public Pool myPool { get; set; }
    #endregion

    #region UnityMethods
    private void OnEnable()
    {
        // Range is measured from the player's position at activation, not from the muzzle.
        startPos = FindObjectOfType<PlayerController>().transform.position;
    }

    public void OnGet()
    {
    }

    public void OnRecycle()
    {
        gameObject.SetActive(false);
    }
    #endregion

    #region CustomMethods
    private void Update()
    {
        transform.position += transform.forward * Speed * Time.deltaTime;

        if (Vector3.Distance(transform.position, startPos) >= Distance)
        {
            myPool.Recycle(this);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        var player = other.GetComponent<PlayerController>();
        var bullet = other.GetComponent<ShotGunBullet>();
        var dmg = other.GetComponent<IDamageable>();

        // Ignoring the player and other pellets keeps a spread from stopping on its shooter or on
        // itself.
        if (player == null && bullet == null)
        {
            if (dmg != null)
            {
                dmg.ApplyDamage(Damage, transform.position - FindObjectOfType<PlayerController>().transform.position, transform.position, Type, FindObjectOfType<PlayerController>());
            }
            else
            {
                //Impact
                var poolObj = EffectPool.Get();
                poolObj.Transform.gameObject.SetActive(true);
                poolObj.Transform.position = transform.position;
                poolObj.Transform.LookAt(other.transform.position);
            }

            myPool.Recycle(this);
        }
    }
    #endregion
}
