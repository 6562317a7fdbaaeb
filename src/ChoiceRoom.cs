using Valve.VR;
using UnityEngine;

/// <summary>
/// Recentres the player rig on basePosition whenever the trigger on handType is pressed.
/// </summary>
public class ChoiceRoom : MonoBehaviour
{
    // Copied from GamePlayer HeadReset & HandReset - extraction not working
    public Transform basePosition;
    public GameObject myCam, myBase;
    public SteamVR_Action_Boolean goDoIt;
    public SteamVR_Input_Sources handType;
    public bool Triggered;
    public float baseHeight;

    void Start()
    {
        // GameObject Player has moved one scene back
        if (GameObject.FindWithTag("Player") == null)
        {
            // With no Player carried over, this scene's own rig is switched on.
            myBase.SetActive(true);
        }
        // "Boolean" refers to SteamVR_Action_Boolean defined in the SteamVR Input system
        goDoIt.AddOnStateDownListener(TriggerDown, handType);
        goDoIt.AddOnStateUpListener(TriggerUp, handType);
    }

    void Update()
    {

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
        Triggered = true;
        // Each press recentres the player; release only clears the flag.
        ResetPosition(basePosition);
    }

    public void TriggerUp(SteamVR_Action_Boolean fromAction, SteamVR_Input_Sources fromSource)
    {
        Debug.Log("Trigger is up");
        Triggered = false;
    }

    /// <summary>
    /// Order matters: the rig is rotated first, then the head offset is measured in the rotated
    /// rig.
    /// </summary>
    private void ResetPosition(Transform desiredHeadPos)
    {
        // 1. Reset's player rotation
        // separate out HMD and play area(rigPlayer)
        float headYaw = myCam.transform.rotation.eulerAngles.y;
        // If I want the player to be looking the same direction as the room space:
        myBase.transform.Rotate(0, -headYaw, 0);

        // 2. Reset's player position
        // I want to orient the rig player behind and below the HMD but recentered.
        Vector3 difference = myCam.transform.position - myBase.transform.position;
        // Head 0.3 to the right of the base, desired at x 2, puts the base at x 1.7.
        Vector3 newPos = desiredHeadPos.position - difference;
        // Height is fixed to baseHeight; only x and z follow the desired head position.
        myBase.transform.position = new Vector3(newPos.x, baseHeight, newPos.z);
        Debug.Log("Player recentered!");
    }
}
