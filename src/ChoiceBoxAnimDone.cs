/*
 * When the animator leaves this state, the go button is enabled and the exit button object is
 * shown.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class ChoiceBoxAnimDone : StateMachineBehaviour
{
    public HoverButton ButtonGo;
    public GameObject ButtonExit;

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Debug.Log("choice Box is Open");
        ButtonGo.enabled = true;
        ButtonExit.SetActive(true);
    }
}
