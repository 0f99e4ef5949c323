/*
 * Handles a weapon pickup being collected: it plays its clip with a random pitch spread of
 * RandomPitch, unlocks the weapon at WeaponIndex in the player's WeaponManager, then destroys
 * itself.
 */
using UnityEngine;

 public class WeaponPickup : MonoBehaviour, IPickupable
{
    public int WeaponIndex;
    public AudioClip PickupClip;
    public float RandomPitch = 0.1f;

    public void OnPickup(PlayerController pickuper)
    {
        Utility.PlayClipAtPoint(transform.position,PickupClip,0f,RandomPitch,1,128,100);
        pickuper.Weapons.UnlockWeapon(WeaponIndex);

        Destroy(gameObject);
    }
}
