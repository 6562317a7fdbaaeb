/*
 * Sets up the player at the start of a scene. Start subscribes to the trigger action, starts the
 * left projector animation, and starts the right one 0.7 seconds later. If updatePos is set, the
 * rig is then moved and turned toward the pose OpeningScene stored. A trigger press or the P key
 * recenters the rig on basePosition, and OnDestroy unsubscribes both listeners.
 */
using UnityEngine;
using Valve.VR;

public class SceneControl : MonoBehaviour
{
    // Level Starting Point
    public Transform basePosition;
    public GameObject myCam;
    public GameObject myBase;

    // Start Stuff
    public SteamVR_Action_Boolean goDoIt;
    public SteamVR_Input_Sources handType;

    public bool Triggered;

    public float baseHeight;

    [Header("Udate Position from Opening")]
    public bool updatePos = true;
    /// <summary>
    /// posTolerance is a distance in metres and rotTolerance is an angle in degrees.
    /// </summary>
    public float posTolerance = 0.2f;
    public float rotTolerance = 45f;

    public GameObject FilmProjLeft;
    private Animator FilmPrLAnim;
    public string FilmAnim = "Run";
    public GameObject FilmProjRight;
    private Animator FilmPrRAnim;
    public string FadeAnim = "FadeIn";

    Animator myAnimator;
    Animator SphereAnim;
    string myAnim;

    // Start is called before the first frame update
    void Start()
    {
        goDoIt.AddOnStateDownListener(TriggerDown, handType);
        goDoIt.AddOnStateUpListener(TriggerUp, handType);

        
        FilmPrLAnim = FilmProjLeft.GetComponent<Animator>();
        FilmPrRAnim = FilmProjRight.GetComponent<Animator>();

        FilmPrLAnim.Play(FilmAnim);
        // startAnim reads myAnimator and myAnim, so both are set before the Invoke below.
        myAnimator = FilmPrRAnim;
        myAnim = FilmAnim;
        // The right projector is started later, by name, through Invoke.
        Invoke("startAnim", 0.7f);


        if (updatePos)
        {

            // The rig's position is compared with the stored one and only moved if it is more than
            // posTolerance away. The head offset is then subtracted, as in OpeningScene.
            if (Vector3.Distance( OpeningScene.storedPlayerPos, myBase.transform.position)> posTolerance)
            { 
                Debug.Log("Updating player position");

                Vector3 diff = myCam.transform.position - myBase.transform.position;
                Vector3 correctedPos = OpeningScene.storedPlayerPos - diff;
                myBase.transform.position = new Vector3(correctedPos.x, baseHeight, correctedPos.z);
            }

            // This is a plain difference with no wraparound. For example, stored 350 and current
            // 10 give 340, which is over 45, so the rig turns 340 degrees, the same as -20.
            float rotDiff = Mathf.Abs(OpeningScene.storedPlayerAngle - myCam.transform.rotation.eulerAngles.y);
            if (rotDiff > rotTolerance)
            {
                myBase.transform.Rotate(0f, OpeningScene.storedPlayerAngle - myCam.transform.rotation.eulerAngles.y, 0f);
            }
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            Debug.Log("P is Pressed");
            DoIt();
        }
    }

    // The action outlives this scene, so the listeners added in Start are removed with the component.
    void OnDestroy()
    {
        goDoIt.RemoveOnStateDownListener(TriggerDown, handType);
        goDoIt.RemoveOnStateUpListener(TriggerUp, handType);
    }


    public void TriggerDown(SteamVR_Action_Boolean fromAction, SteamVR_Input_Sources fromSource)
    {
        Debug.Log("Trigger is down");
        // Triggered stays true until TriggerUp clears it.
        Triggered = true;
        DoIt();
    }

    public void TriggerUp(SteamVR_Action_Boolean fromAction, SteamVR_Input_Sources fromSource)
    {
        Debug.Log("Trigger is up");
        Triggered = false;
    }

    private void DoIt()
    {
        ResetPosition(basePosition);
    }

    private void ResetPosition(Transform desiredHeadPos)
    {
        float RotationAngle = myCam.transform.rotation.eulerAngles.y;
        // The yaw is undone before diff is measured, because turning the rig about its origin
        // moves the head.
        myBase.transform.Rotate(0f, -RotationAngle, 0f);

        Vector3 diff = myCam.transform.position - myBase.transform.position;
        Vector3 correctedPos = desiredHeadPos.position - diff;

        myBase.transform.position = new Vector3(correctedPos.x, baseHeight, correctedPos.z);
        Debug.Log("Player recentered!");

    }

    void startAnim()
    {
        myAnimator.Play(myAnim);
    }
}
