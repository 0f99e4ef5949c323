/*
 * Switches a character from animation to physics. EnableRagdoll stops the animator, adds a
 * DynamicObject to each listed body, enables its collider and makes it non-kinematic, then gives
 * the pelvis a velocity change of direction times Force. VelocityChange ignores mass, so a unit
 * direction with Force 1000 adds 1000 units per second.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ragdoll : MonoBehaviour
{
    public Animator animator;

    public List<Rigidbody> ragdoolbodies;

    public Rigidbody Pelvis;

    public float Force = 1000;


    public void EnableRagdoll(Vector3 direction)
    {
        animator.enabled = false;

        for (int i = 0; i < ragdoolbodies.Count; i++)
        {

            // Each call adds another DynamicObject, so calling this twice leaves two on each body.
            ragdoolbodies[i].gameObject.AddComponent<DynamicObject>();
            ragdoolbodies[i].GetComponent<Collider>().enabled = true;

            ragdoolbodies[i].isKinematic = false;

        }

        Pelvis.AddForce(direction * Force, ForceMode.VelocityChange);
    }
}
