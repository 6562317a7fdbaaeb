/*
 * On AnimDone, waits myDelay seconds, then plays the OpenChoiceBox animation and the sound on the
 * two assigned objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR.InteractionSystem;
using Valve.VR;

public class HDanimDoneDoStuff : MonoBehaviour
{
    // Start is called before the first frame update
    public int myDelay = 5;
    public GameObject objWithAnimation;
    public GameObject objWithSound;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void AnimDone()
    {
        Debug.Log("Got the message");
        StartCoroutine(StartAnimDelayed());
    }

    IEnumerator StartAnimDelayed()
    {

        // The coroutine lets the delay pass without blocking the frame that delivered the message.
        yield return new WaitForSeconds(myDelay);
        objWithAnimation.GetComponent<Animator>().Play("OpenChoiceBox");
        objWithSound.GetComponent<AudioSource>().Play();
    }
}
