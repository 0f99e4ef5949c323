using UnityEngine;

/// <summary>
/// A physics prop that any damage knocks about. It starts kinematic when StartStatic is set, and
/// each hit makes it dynamic and adds a force of direction times 5.
/// </summary>
public class DynamicObject : MonoBehaviour, IDamageable
{
    public bool StartStatic;
    private Rigidbody rb;

    public Transform Transform => transform;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        rb.isKinematic = StartStatic;
    }

    public void Hit(Vector3 direction)
    {
        // Kinematic is cleared first, since a kinematic body ignores AddForce.
        rb.isKinematic = false;
        rb.AddForce(direction * 5);
    }

    public void ApplyDamage(float amount, Vector3 direction, Vector3 hitPoint, Weapon.WeaponType weaponType = Weapon.WeaponType.Pistol, Targetable damager = null)
    {
        Hit(direction);
    }
}
