/*
 * Marks bear signs with a dead-bear material as bears die, kept in step with a count held on
 * Progress across scene loads. Start repaints the first Progress.BearCount signs at once.
 * BearDied, reached by SendMessage, schedules a delayed sign change and raises the count. Once the
 * count reaches the number of signs, it sets Progress.BRBreak and removes the explain button, and
 * the delayed coroutine then plays the win sound, the final music and the lights-out animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR.InteractionSystem;

public class BearCounter : MonoBehaviour
{
    public Material deadBearMat;

    public List<GameObject> bearSigns = new List<GameObject>();
    private int bearTotal;
    public float signDelay = 3f;
    public float finalMusicDelay = 3f;
    public HoverButton ExplainBut;
    public AudioSource winSound;
    public AudioSource finalMusic;

    public Animator myLightsAnim;
    // Use this for initialization
    void Start()
    {
        // The number of signs is the number of bear deaths needed to finish.
        bearTotal = bearSigns.Count;
        if (Progress.BearCount > 0)
        {
            for (int i = 0; i < Progress.BearCount; i++)
            {
                BearAlreadyDead(i);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void BearAlreadyDead(int num)
    {
        // immediate - all bears already died
        bearSigns[num].GetComponent<Renderer>().material = deadBearMat;
    }

    void BearDied()
    {
        // The count is passed before the increment, so with 2 bears already dead the third death
        // repaints bearSigns[2].
        StartCoroutine(ChangeSign(Progress.BearCount, signDelay));
        Progress.BearCount++;
        if (Progress.BearCount >= bearTotal)
        {
            Progress.BRBreak = true;
            // disable switch to open door!
            Interactable myInter = ExplainBut.gameObject.GetComponent<Interactable>();
            // Both the HoverButton and its Interactable are destroyed so the button can no longer
            // be used.
            Destroy(ExplainBut);
            Destroy(myInter);
        }
    }

    IEnumerator ChangeSign(int num, float t)
    {
        yield return new WaitForSeconds(t);
        bearSigns[num].GetComponent<Renderer>().material = deadBearMat;
        bearSigns[num].GetComponent<AudioSource>().Play();
        if (Progress.BRBreak)
        {
            winSound.Play();

            yield return new WaitForSeconds(finalMusicDelay);

            if (!finalMusic.isPlaying)
            {
                finalMusic.Play();
            }
            myLightsAnim.Play("LightsOut");
        }
    }
}
