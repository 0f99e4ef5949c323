/*
 * Creates a damage area that grows to DamageRange, then hurts every player inside that radius once
 * per TickTimer seconds. Damage is scaled by difficulty at start. A nonzero Duration shrinks the
 * area and destroys it afterward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DamagePot : MonoBehaviour
{
    public float Duration;

    public float Damage;
    public float DamageRange;
    public float TickTimer;
    private float timer;

    private bool go;

    void Start()
    {
        Damage = Damage * GameManager.DifficultyMultiplier;
        // Ticking starts only after the 0.4 s grow tween finishes and sets go.
        LeanTween.scale(gameObject, new Vector3(DamageRange, DamageRange, DamageRange), 0.4f).setOnComplete(() => {
            go = true;
        });

        // A Duration of 0 keeps the area until something else removes it.
        if (Duration != 0)
        {
            StartCoroutine(DestroyTimer());
        }
    }

    IEnumerator DestroyTimer()
    {
        yield return new WaitForSeconds(Duration);

        LeanTween.scale(gameObject, Vector3.zero, 0.4f).setOnComplete(() => {
            Destroy(gameObject);
        });
    }

    void Update()
    {
        if (go)
        {
            // With TickTimer 1, damage lands about once a second, because the tick frame itself
            // resets the timer to 0.
            if (timer < TickTimer)
            {
                timer += Time.deltaTime;
            }
            else
            {
                timer = 0;

                Collider[] cols = Physics.OverlapSphere(transform.position, DamageRange);

                for (int i = 0; i < cols.Length; i++)
                {
                    PlayerController player = cols[i].GetComponent<PlayerController>();
                    if (player != null)
                    {
                        // The direction passed runs from the player toward the area's centre.
                        player.ApplyDamage(Damage, transform.position - player.transform.position);
                    }
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, DamageRange);
    }
}
