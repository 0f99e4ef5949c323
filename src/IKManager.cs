using UnityEngine;

/// <summary>
/// Sits beside the player's Animator and, while ikActive, puts both hands on the equipped weapon's
/// IK targets at full weight.
/// </summary>
public class IKManager : MonoBehaviour
{
    public bool ikActive = true;
    public Transform RightHandTarget;
    public Transform LeftHandTarget;

    private Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void SetIk(Transform right, Transform left)
    {
        RightHandTarget = right;
        LeftHandTarget = left;
    }

    private void OnAnimatorIK(int layerIndex)
    {
        SetHand(AvatarIKGoal.RightHand, RightHandTarget);
        SetHand(AvatarIKGoal.LeftHand, LeftHandTarget);
    }

    private void SetHand(AvatarIKGoal goal, Transform target)
    {
        float weight = ikActive && target != null ? 1 : 0;
        animator.SetIKPositionWeight(goal, weight);
        animator.SetIKRotationWeight(goal, weight);

        if (weight > 0)
        {
            animator.SetIKPosition(goal, target.position);
            animator.SetIKRotation(goal, target.rotation);
        }
    }
}
