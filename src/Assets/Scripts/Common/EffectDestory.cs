/*
 * Destroys the Animator's GameObject once the animator exits the state carrying this behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectDestory : StateMachineBehaviour {

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameObject.Destroy(animator.gameObject);
    }
}
