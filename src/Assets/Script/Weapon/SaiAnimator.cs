/*
 * Moves the sai through a two-step attack, idle to down and then down to forward. Calls in any
 * other state, including during the forward thrust, are ignored.
 */
using UnityEngine;

public class SaiAnimator : MonoBehaviour, IWeapon
{
    public Animator animator;

    public void PlayAnimation() {
        var state = animator.GetCurrentAnimatorStateInfo(0);
        if (state.IsName("SaiIdle")) {
            animator.CrossFade("SaiDown", 0f);
        } else if (state.IsName("SaiDown")) {
            animator.CrossFade("SaiForward", 0f);
        }
    }
}
