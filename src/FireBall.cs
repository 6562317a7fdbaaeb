/*
 * A fireball that rides a position constraint until it is flung fast enough, then flies freely
 * under scaled gravity and ends on hitting the ground or a bear. Update runs three phases in
 * order: a wait of canBreakDelay seconds, then a speed check against a threshold that shrinks to
 * zero over breakThrshldFadeTime, and finally, once broken and hit, a particle fade lasting
 * fadeSpeed seconds. OnTriggerEnter starts the hit phase. A bear hit also sends IDied to the bear
 * and BearDied to the counter. When the fade ends, the source is told TurnBackOn and the fireball
 * is destroyed.
 */
using UnityEngine;

public class FireBall : MonoBehaviour
{
    public float breakThreshold = 1f;
    public float breakThrshldFadeTime = 10f;
    public float canBreakDelay = 1f;
    public float myForce = 1f;
    public float fadeSpeed = 2f;
    public float partBurst = 10f;
    public float gravityStrength = 0.5f;

    private Transform myTrans;
    private Vector3 myPos;
    private Vector3 myOldPos;
    public Vector3 mySpeed;
    public float mySpeedMag;

    /// <summary>
    /// The starting threshold is kept for the lerp, since breakThreshold itself is overwritten
    /// every frame.
    /// </summary>
    private float brkThrshldOrg;
    public bool isBroken;
    private bool canBreak;
    private float timeAlive;
    private ParticleSystem myParts;
    private bool hasHit;
    private float hitTime;
    public GameObject mySource;
    private Rigidbody myRB;

    public GameObject bearCounter;

    // Use this for initialization
    void Start()
    {
        myTrans = gameObject.transform;
        myPos = myTrans.position;
        myOldPos = myPos;
        myParts = gameObject.GetComponent<ParticleSystem>();
        myRB = gameObject.GetComponent<Rigidbody>();
        brkThrshldOrg = breakThreshold;
    }

    // Update is called once per frame
    void Update()
    {
        if (canBreak && !isBroken)
        {
            myPos = myTrans.position;
            // This is the speed in units per second from the last frame's movement.
            mySpeed = (myPos - myOldPos) / Time.deltaTime;
            mySpeedMag = mySpeed.magnitude;
            if (mySpeedMag > breakThreshold)
            {
                Debug.Log("HIGH SPEED - BREAK! " + mySpeedMag + " !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                BreakOff();
                isBroken = true;
            }
            myOldPos = myPos;
            timeAlive += Time.deltaTime;
            // With a threshold of 1 and a fade time of 10, a speed above 0.5 breaks the fireball
            // after 5 seconds, because timeAlive restarted at 0 when breaking became possible.
            breakThreshold = Mathf.Lerp(brkThrshldOrg, 0, timeAlive / breakThrshldFadeTime);
        } else if (!canBreak)
        {
            timeAlive += Time.deltaTime;
            if (timeAlive > canBreakDelay)
            {
                canBreak = true;
                // Resetting the old position here keeps movement during the wait from counting as
                // one large jump in speed.
                myOldPos = myTrans.position;
                Debug.Log("Can Break now...");
                timeAlive = 0;
            }
        } else if (hasHit)
        {
            // This is the fraction of the fade that has passed. Lerp clamps it, so emission stays
            // at 0 past 1.
            var timeSinceHit = (Time.time - hitTime) / fadeSpeed;
            var particStrength = Mathf.Lerp(partBurst, 0.0f, timeSinceHit);
            var emission = myParts.emission;
            emission.rateOverTime = particStrength;

            if (timeSinceHit > 1f)
            {
                mySource.SendMessage("TurnBackOn");

                hasHit = false;

                gameObject.GetComponent<Animator>().SetBool("FadeOut", true);

                // Hopefully that's enough time to get the fireball to fadeout
                Destroy(gameObject, fadeSpeed);
            }
        }
    }

    void FixedUpdate()
    {
        // Called every physics step, so gravityStrength scales the pull of Physics.gravity.
        myRB.AddForce(Physics.gravity * gravityStrength);
    }

    void BreakOff()
    {
        gameObject.GetComponent<UnityEngine.Animations.PositionConstraint>().constraintActive = false;
        myRB.constraints = RigidbodyConstraints.None;
        gameObject.GetComponent<Collider>().enabled = true;

        // The impulse carries the last measured speed into the free flight.
        myRB.AddForce(mySpeed * myForce, ForceMode.Impulse);
    }

    void OnTriggerEnter(Collider other)
    {
        var partiMain = myParts.main;

        if (other.tag == "Ground")
        {
            Debug.Log("Hit The Ground");

            gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;

            hasHit = true;
            // hasn't had a distinction before from trigger, but now that it can bounce off multiple things....
            hitTime = Time.time;

            // fadeSpeed is same as startLifetime above so that last moments of particle system matches
            // other parameters.
            partiMain.startLifetime = fadeSpeed;

            AudioSource[] myAudioSources = GetComponentsInChildren<AudioSource>();
            if (myAudioSources != null)
            {
                foreach (AudioSource thisAudio in myAudioSources)
                {
                    thisAudio.Play();
                }
            }
        }

        if (other.tag == "Bear")
        {
            Debug.Log("Hit a Bear");

            // A bear hit uses one tenth of the burst, so the particles fade from a lower rate.
            partBurst /= 10.0f;

            hasHit = true;
            hitTime = Time.time;
            partiMain.startLifetime = fadeSpeed;

            other.GetComponent<AudioSource>().Play();
            other.GetComponent<ParticleSystem>().Play();
            other.GetComponent<FadeOutObject>().goFade = true;
            other.SendMessage("IDied");
            bearCounter.SendMessage("BearDied");
        }
    }

}
