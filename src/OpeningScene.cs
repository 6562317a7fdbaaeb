/*
 * Prepares the opening scene and hands off to the next one. Start clears every Progress static and
 * destroys leftover objects named ResetGame or tagged Reset. One press of the configured SteamVR
 * action on handType then runs DoIt. DoIt can store the player's rig position and head yaw in
 * static fields, which SceneControl reads after the load, and then triggers the level load. The P
 * key recenters the rig without loading.
 */
using UnityEngine;
using Valve.VR;

public class OpeningScene : MonoBehaviour
{
    // Start Stuff
    public SteamVR_Action_Boolean goDoIt;
    /// <summary>
    /// The action listener only reacts to this hand source.
    /// </summary>
    public SteamVR_Input_Sources handType;
    public SteamVR_LoadLevel myLoadLevel;

    // Level-to-load Coupling
    public GameObject SceneChanger;

    // Level Starting Point
    [Header("Store Position on trigger")]
    public bool storePosition = true;
    /// <summary>
    /// If this is left empty, Start falls back to this object's own transform.
    /// </summary>
    public Transform basePosition;
    public GameObject myCam;
    public GameObject myBase;
    public float baseHeight;

    /// <summary>
    /// These statics outlive the scene, which carries the stored pose to the next one.
    /// </summary>
    public static Vector3 storedPlayerPos= Vector3.zero;
    public static float storedPlayerAngle = 0f;

    // Start is called before the first frame update
    void Start()
    {
        // This listener is removed on the first press in TriggerDown.
        goDoIt.AddOnStateDownListener(TriggerDown, handType);

        if (GameObject.Find("ResetGame") != null)
        {
            // Destroyed after a one-second delay instead of immediately.
            Destroy(GameObject.Find("ResetGame"), 1f);
        }

       

        // Every Progress field for both rooms goes back to its initial value.
        if (Progress.ZTbreak)
        {
            Progress.ZTbreak = false;
        }

        if (Progress.ZTspeed > 0)
        {
            Progress.ZTspeed = 0;
        }

        if (Progress.ZTleverPos > 0)
        {
            Progress.ZTleverPos = 0f;
        }

        if (Progress.ZTscrLeftDown)
        {
            Progress.ZTscrLeftDown = false;
        }

        if (Progress.ZTscrRightDown)
        {
            Progress.ZTscrRightDown = false;
        }

        if (Progress.ZTtimePassed > 0)
        {
            Progress.ZTtimePassed = 0f;
        }

        if (Progress.BRtimePassed > 0)
        {
            Progress.BRtimePassed = 0f;
        }

        if (Progress.BRBreak)
        {
            Progress.BRBreak = false;
        }

        if (Progress.BearCount > 0)
        {
            Progress.BearCount = 0;
        }

        if (Progress.bearIsDead != null)
        {
            // Entries are cleared in place, so the list keeps its length.
            for(int i = 0; i < Progress.bearIsDead.Count; i++)
            {
                Progress.bearIsDead[i] = false;
            }
        }

        if (basePosition == null)
        {
            basePosition = gameObject.transform;            
        }
        // Every object tagged Reset is destroyed.
        GameObject[] allResetters = GameObject.FindGameObjectsWithTag("Reset");
        foreach (GameObject R in allResetters)
        {
            Destroy(R);
        }

    }


    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            Debug.Log("P is Pressed");
            ResetPosition(basePosition);
        }
    }


    public void TriggerDown(SteamVR_Action_Boolean fromAction, SteamVR_Input_Sources fromSource)
    {
        Debug.Log("Trigger is down");
        // Unsubscribing first makes repeated presses trigger the load only once.
        goDoIt.RemoveOnStateDownListener(TriggerDown, handType);

        DoIt();
    }

    private void DoIt()
    {
        if (storePosition)
        {
            storedPlayerAngle = myCam.transform.rotation.eulerAngles.y;
            // diff is the head's offset from the rig. Subtracting it from basePosition gives a rig
            // position that puts the head over basePosition. Example: head (1,1.7,2), rig (0,0,0),
            // base (5,0,5) gives (4,baseHeight,3).
            Vector3 diff = myCam.transform.position - myBase.transform.position;
            Vector3 correctedPos = basePosition.position - diff;

            storedPlayerPos = new Vector3(correctedPos.x, baseHeight, correctedPos.z);

            Debug.Log("Stored Player Center");
        }

        
        // If no loader is assigned, one is looked up on this object.
        if (myLoadLevel != null)
        {
            myLoadLevel.Trigger();
        }
        else
        {
            Debug.Log("This should not be happening");
            myLoadLevel = GetComponent<SteamVR_LoadLevel>();
            myLoadLevel.Trigger();
        }

    }


    private void ResetPosition(Transform desiredHeadPos)
    {
        // The rig is rotated first, by minus the head's yaw. That turns the head through the same
        // angle around the rig's origin, so diff has to be measured after the rotation.
        float RotationAngle = myCam.transform.rotation.eulerAngles.y;
        myBase.transform.Rotate(0f, -RotationAngle, 0f);

        Vector3 diff = myCam.transform.position - myBase.transform.position;
        Vector3 correctedPos = desiredHeadPos.position - diff;

        // Only X and Z follow the head. The height is fixed to baseHeight.
        myBase.transform.position = new Vector3(correctedPos.x, baseHeight, correctedPos.z);
        Debug.Log("Player recentered!");
    }
}
