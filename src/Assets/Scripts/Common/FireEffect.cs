/*
 * On entering its state, clears the isFire animator flag and deactivates the object if it is named
 * FireEffect.
 */
using UnityEngine;
using UnityEngine.UI;

public class FireEffect : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("isFire", false);
        if (animator.gameObject.name.Equals("FireEffect"))
        {
            animator.gameObject.SetActive(false);
        }
    }
}
