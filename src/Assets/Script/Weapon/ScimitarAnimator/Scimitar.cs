/*
 * Drives the scimitar's attack chain. The first call from idle draws the blade, the next goes to
 * the down strike, and later calls alternate between down and up. Calls in any other animation
 * state do nothing.
 */
using UnityEngine;

public class Scimitar : MonoBehaviour, IWeapon
{
    public Animator animator;

    public void PlayAnimation()
    {
        var state = animator.GetCurrentAnimatorStateInfo(0);

        if (state.IsName("ScimitarIdle"))
        {
            animator.CrossFade("ScimitarDraw", 0f);
        }
        else if (state.IsName("ScimitarDraw"))
        {
            animator.CrossFade("ScimitarDown", 0f);
        }
        else if (state.IsName("ScimitarDown"))
        {
            animator.CrossFade("ScimitarUp", 0f);
        }
        else if (state.IsName("ScimitarUp"))
        {
            animator.CrossFade("ScimitarDown", 0f);
        }
    }
}
