using UnityEngine;
using Valve.VR.InteractionSystem;

public class HoverButDelay : MonoBehaviour
{
    // Start is called before the first frame update
    private HoverButton myBut;
    void Start()
    {
        myBut = GetComponent<HoverButton>();
        // The HoverButton turns on one second after start; objects without one are left unchanged.
        Invoke("activateBut", 1f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void activateBut()
    {
        if (myBut != null)
        {
            myBut.enabled = true;
        }
    }
}
