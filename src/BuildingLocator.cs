/*
 * Passes damage dealt to this target point on to the Building on its root object, without the
 * direction.
 */
using UnityEngine;

public class BuildingLocator : Targetable
{
    private Building owner;

    private void Awake()
    {
        owner = transform.root.GetComponent<Building>();
    }

    public override void ApplyDamage(float amount, Vector3 direction)
    {
        owner.ApplyDamage(amount);
    }
}
