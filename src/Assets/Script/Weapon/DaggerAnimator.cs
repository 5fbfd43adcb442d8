/*
 * Drives the dagger's attack chain. Idle leads to a down stab, then up and down strikes alternate
 * with each call; in any other state the call does nothing.
 */
using UnityEngine;

public class DaggerAnimator : MonoBehaviour, IWeapon
{
    public Animator animator;

    public void PlayAnimation()
    {
        var state = animator.GetCurrentAnimatorStateInfo(0);

        if (state.IsName("DaggerIdle"))
        {
            animator.CrossFade("DaggerDown", 0f);
        }
        else if (state.IsName("DaggerDown") || state.IsName("DaggerDownFromUp"))
        {
            animator.CrossFade("DaggerUp", 0f);
        }
        else if (state.IsName("DaggerUp"))
        {
            animator.CrossFade("DaggerDownFromUp", 0f);
        }
    }
}
