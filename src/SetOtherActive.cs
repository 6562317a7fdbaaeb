using UnityEngine;
using Valve.VR.InteractionSystem;
using Valve.VR;

/// <summary>
/// Both methods are private and reached by SendMessage; an assigned field is only used when
/// it is not null.
/// </summary>
public class SetOtherActive : MonoBehaviour
{

    public GameObject Obj2Activate;
    public SteamVR_LoadLevel level2trigger;

    private void setActive()
    {
        if (Obj2Activate != null)
        {
            Obj2Activate.SetActive(true);
        }
    }

    private void trigger()
    {
        if (level2trigger != null)
        {
            level2trigger.Trigger();
        }
    }

}
