/*
 * Base class for things that can be hit. It holds the IsDestroyed flag, and its ApplyDamage does
 * nothing unless a subclass overrides it, as PlayerController does.
 */
using UnityEngine;

public class Targetable : MonoBehaviour {

    public bool IsDestroyed;

    public virtual void ApplyDamage(float amount, Vector3 direction)
    {

    }
}
