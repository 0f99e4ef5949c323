/*
 * Deals Damage, scaled once by difficulty in Start, to each player that enters this trigger, and
 * passes its own position as the direction argument.
 */
using UnityEngine;

public class DamageTrigger : MonoBehaviour
{
    public float Damage;
    // Use this for initialization
    void Start()
    {
        Damage = Damage * GameManager.DifficultyMultiplier;
    }

    void OnTriggerEnter(Collider other)
    {
        PlayerController player = other.GetComponent<PlayerController>();
        if (player != null)
        {
            player.ApplyDamage(Damage, transform.position);
        }
    }
}
