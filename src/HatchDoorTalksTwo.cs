using UnityEngine;
using Valve.VR.InteractionSystem;

public class HatchDoorTalksTwo : MonoBehaviour
{
    // Start is called before the first frame update
    public GameObject myChoiceBox;
    private Animation myAnim;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ImDone()
    {
        Debug.Log("I am Done");
        // myChoiceBox needs a legacy Animation with an OpenChoiceBox clip.
        myAnim = myChoiceBox.GetComponent<Animation>();
        myAnim.Play("OpenChoiceBox");
    }
}
