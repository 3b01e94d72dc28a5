/*
 * Animator state behaviour that logs a warning on each entry into its state; its update and exit
 * callbacks are empty.
 */
using UnityEngine;

public class EggCatPawAnimBeh : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
 Debug.LogWarning("OnStateEnter");
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
