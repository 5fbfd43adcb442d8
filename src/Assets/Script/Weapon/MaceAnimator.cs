/*
 * Plays the mace swing, but only when the mace is idle; calls during a swing are ignored.
 */
using UnityEngine;

public class MaceAnimator : MonoBehaviour, IWeapon
{
   public Animator animator;

    public void PlayAnimation()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("MaceIdle"))
        {
            animator.CrossFade("MaceSwing", 0f);
        }
    }
}
