/*
 * Runs a lid whose opening unlocks a hover button, and later closes and locks that lid. Its wait
 * time is kept in Progress fields, so it carries across scene loads, and burnScene picks which
 * room's fields it reads and writes. Update runs the wait timer and starts openLid once it passes
 * time2activate. It also enables the button if the player drags the lid far enough open by hand,
 * and plays a squeak while the lid's mapping value changes. When that room's break flag is set,
 * closeLid runs once: it removes every interaction component and swings the lid back to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR.InteractionSystem;

public class NukePoleStuff : MonoBehaviour
{
    /// <summary>
    /// time2activate is the number of seconds the room's counter must exceed before the lid opens
    /// by itself.
    /// </summary>
    [Header("Open Button Up")]
    public float time2activate = 5f;
    public float openDuration = 2f;
    /// <summary>
    /// Target local X angle in degrees. LerpAngle takes the shortest way round, so -140 lands at
    /// the same pose as 220.
    /// </summary>
    public float angleEnd = -140;
    public GameObject myLid;
    public CircularDrive myDrive;
    /// <summary>
    /// A percentage of the lid's mapping value: 58 enables the button once lidMap.value drops below
    /// 0.58.
    /// </summary>
    public float butActivateAt = 58f;

    public bool enableLight;
    public GameObject myLight;

    private float openTime;
    public bool isOpen;
    /// <summary>
    /// Set on the first frame of the automatic opening and never cleared. It stops openLid from
    /// being started twice, and it keeps Update from stopping the squeak that openLid plays.
    /// </summary>
    private bool isOpening;

    [Header("Which Scene Are we in?")]
    public bool burnScene = true;
    /// <summary>
    /// A local copy of the room's Progress counter. It is loaded in Start and written back on every
    /// frame that it counts.
    /// </summary>
    private float timePassed;

    private float angleStart;
    private float angleNow;

    [Header("Button Activation")]
    public HoverButton myHoverBut;
    public LinearMapping lidMap;
    private bool butActive;

    [Header("Audio")]
    public AudioSource mySqueek;
    public float lidSoundTreshold = 0.05f;
    public AudioSource myClose;
    /// <summary>
    /// The previous frame's lidMap value, used to detect the lid moving.
    /// </summary>
    private float LidMapPrev;

    [Header("Close Lid Again")]
    private bool notClosedagain = true;
    public float lidCloseDelay = 4.0f;

    // Start is called before the first frame update
    void Start()
    {
        if (burnScene)
        {
            timePassed = Progress.BRtimePassed;
        }
        else
        {
            timePassed = Progress.ZTtimePassed;
        }

        // Seeding this here keeps the first frame from counting the initial mapping value as a
        // jump.
        LidMapPrev = lidMap.value;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isOpen && notClosedagain)
        {
            // The comparison is strict and the counter stops growing once it is past the limit.
            // With the default 5, opening starts on the first frame where the total exceeds 5
            // seconds.
            if (timePassed > time2activate) 
            {
                if(!isOpening)
                {
                    StartCoroutine(openLid());
                }

                isOpening = true;
                
                if (!butActive)
                {

                    // The collider, the Interactable and the HoverButton are enabled together.
                    // butActive makes this happen once instead of every frame.
                    myHoverBut.gameObject.GetComponent<MeshCollider>().enabled = true;
                    myHoverBut.gameObject.GetComponent<Interactable>().enabled = true;

                    myHoverBut.enabled = true;
                    butActive = true;
                }

            } else
            {
                // The counter is written back to Progress right away, so a reload continues from
                // the same time.
                timePassed += Time.deltaTime;

                if (burnScene)
                {
                    Progress.BRtimePassed = timePassed;
                }
                else
                {
                    Progress.ZTtimePassed = timePassed;
                }
            }

        }

        // Play squeek sound when lid close ratio is changing
        if (Mathf.Abs(lidMap.value - LidMapPrev) > lidSoundTreshold)
        {
            // Play is only called when the squeak is silent, so it is not restarted each frame.
            // With the 0.05 threshold, moving from 0.40 to 0.46 in one frame squeaks.
            if (!mySqueek.isPlaying)
            {
                mySqueek.Play();
            }
        } else if (notClosedagain && !isOpening && mySqueek.isPlaying)
        {
            // This is skipped while openLid or closeLid owns the sound. Otherwise their squeak
            // would be cut off after one frame.
            mySqueek.Stop();
        }
        LidMapPrev = lidMap.value;

        // Enable Button when the lid is still open to some degree; butActivateAt is a percentage of the lid's mapping
        if (!butActive && lidMap.value < butActivateAt / 100f)
        {
            myHoverBut.gameObject.GetComponent<MeshCollider>().enabled = true;
            myHoverBut.gameObject.GetComponent<Interactable>().enabled = true;

            myHoverBut.enabled = true;
            butActive = true;
        }

        // close lid again
        if (notClosedagain)
        {
            // StartCoroutine runs closeLid up to its first yield immediately, which clears
            // notClosedagain. So this can start it only once.
            if (burnScene)
            {
                if (Progress.BRBreak)
                {
                    StartCoroutine(closeLid());
                }
            }
            else
            {
                if (Progress.ZTbreak)
                {
                    StartCoroutine(closeLid());
                }
            }
        }
    }

    private IEnumerator openLid()
    {
        // The drive is turned off so it does not fight the scripted rotation.
        myDrive.enabled = false;

        if (enableLight)
        {
            myLight.SetActive(true);
        }

        // Starting from the current X angle lets a lid that was already dragged partly open
        // continue from where it is.
        angleStart = myLid.transform.localEulerAngles.x;
        
        mySqueek.Play();
        while (openTime < openDuration)
        {
            openTime += Time.deltaTime;
            // t = openTime / openDuration. With a duration of 2, one second in gives t = 0.5, the
            // halfway point. LerpAngle clamps t, so the last frame's overshoot still lands exactly
            // on angleEnd.
            angleNow = Mathf.LerpAngle(angleStart, angleEnd, (openTime) / (openDuration));

            myLid.transform.localEulerAngles = new Vector3(angleNow, 0f, 0f);
            
            // Each loop pass advances the lid by one frame.
            yield return new WaitForEndOfFrame();
        }
        mySqueek.Stop();

        // This ends the opening branch in Update for good.
        isOpen = true;

    }

    private IEnumerator closeLid()
    {

        // Cleared before any yield so Update cannot start a second close.
        notClosedagain = false;

        myLight.SetActive(false);

        yield return new WaitForSeconds(lidCloseDelay);

        // A fully opened lid starts its close from the drive's minAngle. Otherwise the current
        // local X angle is read.
        if (isOpen)
        {
            angleStart = myDrive.minAngle;
            Debug.Log("Lid was fully open, Angle = " + angleStart.ToString());
        }
        else
        {
            angleStart = myLid.transform.localEulerAngles.x;
            Debug.Log("Lid was partially open, Angle = " + angleStart.ToString());

            // Under 0.1 degrees counts as already shut. Both sources are muted, and the volume
            // stays at zero afterwards.
            if (angleStart < 0.1f)
            {
                Debug.Log("No, Actually it was closed, Angle = " + angleStart.ToString());
                myClose.volume = 0;
                mySqueek.volume = 0;
            }
        }

        // Removing the drive and the lid's Interactable stops the player from moving the lid
        // again.
        Destroy(myDrive);
        Destroy(myLid.GetComponent<Interactable>());

        // The Interactable is fetched first because myHoverBut and its gameObject cannot be
        // reached after the immediate destroy.
        Interactable OldHover = myHoverBut.gameObject.GetComponent<Interactable>();
        Object.DestroyImmediate(myHoverBut);
        Object.Destroy(OldHover);

        // Play closing sound
        openTime = 0f;
        // openTime is reused as the close timer, so it is zeroed first.
        mySqueek.Play();

        while (openTime < openDuration)
        {
            openTime += Time.deltaTime;
            // The same interpolation as openLid, but heading to 0.
            angleNow = Mathf.LerpAngle(angleStart, 0f, (openTime) / (openDuration));

            myLid.transform.localEulerAngles = new Vector3(angleNow, 0f, 0f);

            yield return new WaitForEndOfFrame();
        }

        // The closing thud plays after the swing finishes.
        myClose.Play();
        mySqueek.Stop();

    }
}
