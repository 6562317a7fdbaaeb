using UnityEngine;
using Valve.VR.InteractionSystem;

public class HatchDoorAnimDone : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Debug.Log("Move Starting");
    }

    /// <summary>
    /// On leaving the state, the animated object and its children get AnimDone, e.g.
    /// HDanimDoneDoStuff and CreditsDone.
    /// </summary>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Debug.Log("I am Done");

        // This is the only way to tell them children to do something with this animation (attach to parent)
        animator.BroadcastMessage("AnimDone");
    }
}
