using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for enemies. It holds their shared health, damage, speed, drop chance, target and score
/// fields, and each subclass supplies ApplyDamage.
/// </summary>
public abstract class Enemy : MonoBehaviour, IDamageable
{
    public Image MinimapIcon;
    /// <summary>
    /// Subclasses set this to run death handling once, as Boss does in ApplyDamage.
    /// </summary>
    public bool IsDead { get; set; }

    public float Damage;
    public float Health;
    public float MaxHealth;

    public float MovementSpeed;

    public float DropPercent;

    public Transform Target;
    public abstract void ApplyDamage(float amount, Vector3 direction, Vector3 hitPoint, Weapon.WeaponType weaponType = Weapon.WeaponType.Pistol, Targetable damager = null);
    public Transform Transform => transform;
    public float ScoreValue = 100f;
}
