/*
 * When HMDattached is called, waits myDelay seconds, destroys every object in ObjsToDestroy, then
 * plays the screen blocker's FadeOut animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR.InteractionSystem;
using Valve.VR;

public class HeadDeviceDemise : MonoBehaviour
{
    public int myDelay = 2;

    public GameObject[] ObjsToDestroy;

    public GameObject Screenblocker;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void HMDattached()
    {
        Debug.Log("Start of the HMDemise");
        StartCoroutine(HMDemise());
    }

    IEnumerator HMDemise()
    {

        yield return new WaitForSeconds(myDelay);

        // The objects are destroyed before the fade starts.
        foreach (GameObject obj in ObjsToDestroy)
        {
            Destroy(obj);
        }
        Screenblocker.GetComponent<Animator>().Play("FadeOut");
    }
}
