using UnityEngine;
using Valve.VR.InteractionSystem;

/// <summary>
/// Locks the crank at its limit so it cannot be turned, and multiplies the spin acceleration by
/// speedUp.
/// </summary>
public class NukeZoetrope : MonoBehaviour
{
    public GameObject zeDriver;
    private CircularDrive driveCD;
    private float driveAngleMax = 75f;
    public float speedUp = 2;

    public ZoetropeRot myZoetRot;

    // Start is called before the first frame update
    void Start()
    {
        driveCD = zeDriver.GetComponent<CircularDrive>();
        // With freezeOnMax and start, out and min all at 75, the drive has no range left to move
        // through.
        driveCD.freezeOnMax = true;

        // Set the position for no interaction
        zeDriver.transform.localEulerAngles = new Vector3(driveAngleMax, 0f, 0f);
        driveCD.startAngle = driveAngleMax;
        driveCD.outAngle = driveAngleMax;
        driveCD.minAngle = driveAngleMax;

        // Speed up
        myZoetRot.accellMax *= speedUp;

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
