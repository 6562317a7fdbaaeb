/*
 * On AnimDone, sets the exit sign's press count to 100.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class CreditsDone : MonoBehaviour
{
    public TimesPressed myExitSign;

    void AnimDone()
    {
        myExitSign.PressedNum = 100;
    }
}
