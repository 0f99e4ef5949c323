using UnityEngine;

/// <summary>
/// Anything a weapon can hurt: enemies and loose bodies.
/// </summary>
public interface IDamageable
{
    Transform Transform { get; }

    void ApplyDamage(float amount, Vector3 direction, Vector3 hitPoint, Weapon.WeaponType weaponType = Weapon.WeaponType.Pistol, Targetable damager = null);
}
