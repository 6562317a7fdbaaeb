using UnityEngine;

/// <summary>
/// Fades the sign in while any collider is inside this trigger and out when one leaves.
/// </summary>
public class SignTrigger : MonoBehaviour
{
    public GameObject mySign;
    Animator myAnim;

    // Start is called before the first frame update
    void Start()
    {
        myAnim = mySign.GetComponent<Animator>();
    }

    void OnTriggerEnter(Collider other)
    {
        // Any collider exiting clears the flag, even if another collider is still inside.
        myAnim.SetBool("FadeIn", true);
    }

    void OnTriggerExit(Collider other)
    {
        myAnim.SetBool("FadeIn", false);
    }
}
