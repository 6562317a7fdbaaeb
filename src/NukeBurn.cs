/*
 * At start, mutes the applause, then kills each of the six bears not yet marked dead in
 * Progress.bearIsDead, one every killDelay seconds, with the same steps a fireball hit uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NukeBurn : MonoBehaviour
{
    public GameObject[] allBears;
    public float killDelay = 2.0f;
    private GameObject myBearMaster, myBear;
    public GameObject bearCounter;
    public AudioSource myApplause;

    // Start is called before the first frame update
    void Start()
    {
        myApplause.volume = 0f;
        StartCoroutine(killBears());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator killBears()
    {
        for (var i = 0; i < 6; i++)
        {
            // Bears already dead are skipped without waiting, so only live bears cost a delay.
            if (!Progress.bearIsDead[i])
            {
                myBearMaster = allBears[i];
                // The bear itself is the first child of each entry in allBears.
                myBear = myBearMaster.transform.GetChild(0).gameObject;

                myBear.GetComponent<AudioSource>().Play();
                myBear.GetComponent<ParticleSystem>().Play();
                myBear.GetComponent<FadeOutObject>().goFade = true;
                myBear.SendMessage("IDied");
                // Each death also advances the bear counter, so it can reach its total here.
                bearCounter.SendMessage("BearDied");
                yield return new WaitForSeconds(killDelay);
            }
        }
    }
}
