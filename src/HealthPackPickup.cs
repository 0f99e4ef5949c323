/*
 * Handles a health pack being collected: it plays its clip where it lies, heals the collecting
 * player by HealthAmount and then destroys itself.
 */
using UnityEngine;

public class HealthPackPickup : MonoBehaviour, IPickupable
{
    public float HealthAmount;
    public AudioClip PickupClip;

    public void OnPickup(PlayerController pickuper)
    {
        Utility.PlayClipAtPoint(transform.position, PickupClip, 0f, 0.1f, 0.7f, 256, 100);
        pickuper.ApplyHealth(HealthAmount);

        Destroy(gameObject);
    }
}
