/*
 * Animator state behaviour with no callbacks; attaching it adds nothing.
 */
using UnityEngine;

public class GameComboStatus : StateMachineBehaviour
{
}
