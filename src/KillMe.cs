using UnityEngine;

/// <summary>
/// Die removes the whole object, children included.
/// </summary>
public class KillMe : MonoBehaviour
{
    public void PrintFloat(float theValue)
    {
        Debug.Log("PrintFloat is called with a value of " + theValue);
    }

    // Attach script to object to disable on Animation finish - Hatch Door
    // can also attach script to object to destroy.
    public void Die()
    {
        Destroy(gameObject);
    }
}
