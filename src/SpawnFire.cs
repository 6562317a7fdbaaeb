/*
 * A fire source the player can take a fireball from by entering its trigger. On entry, if it is
 * ready, it spawns a fireBall copy and binds its PositionConstraint to the entering collider's
 * transform. It then tells the fireball's FireBall component which source it came from, stops its
 * particle emission and fades out. TurnBackOn rearms the source, but only while the burn room is
 * not broken.
 */
using UnityEngine;
using UnityEngine.Animations;

public class SpawnFire : MonoBehaviour
{
    public GameObject fireBall;
    public GameObject myFire;
    ParticleSystem myParts;
    public bool readyForPickup = true;

    /// <summary>
    /// This constraint-source struct is reused for each pickup. A weight of 1 makes the fireball
    /// follow fully.
    /// </summary>
    ConstraintSource myConstr;
    Animator myAnim;

    public GameObject myFB;

    // Start is called before the first frame update
    void Start()
    {
        myParts = myFire.GetComponent<ParticleSystem>();
        myAnim = gameObject.GetComponent<Animator>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (readyForPickup)
        {
            // Cleared first so later trigger entries do nothing until TurnBackOn runs.
            readyForPickup = false;
            myFB = Instantiate(fireBall);
            myFB.SetActive(true);
            myConstr.sourceTransform = other.gameObject.transform;
            myConstr.weight = 1f;

            PositionConstraint myPosConst = myFB.GetComponent<PositionConstraint>();
            myPosConst.AddSource(myConstr);
            myPosConst.constraintActive = true;

            myFB.GetComponent<FireBall>().mySource = gameObject;


            ParticleSystem.EmissionModule emis = myParts.emission;
            emis.enabled = false;

            myAnim.SetBool("FadeOut", true);
        }
    }

    public void TurnBackOn()
    {
        // Once BRBreak is set, the source stays off.
        if (!Progress.BRBreak)
        {
            ParticleSystem.EmissionModule emis = myParts.emission;
            emis.enabled = true;

            readyForPickup = true;

            myAnim.SetBool("FadeOut", false);
        }
    }
}
