using UnityEngine;

public class EulerAnglesTest : MonoBehaviour
{
    public GameObject notMe;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // localEulerAngles reports 0 to 360, so small negative tilts read near 360.
        float x = notMe.transform.localEulerAngles.x;
        Debug.Log("transform.rotation angles x: " + x);
    }
}
