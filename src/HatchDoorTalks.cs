using UnityEngine;
using Valve.VR.InteractionSystem;

public class HatchDoorTalks : MonoBehaviour
{
    // Start is called before the first frame update
    public GameObject myHandle;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    /// <summary>
    /// Releases the handle from its ParentConstraint; a handle without the constraint is left as it
    /// is.
    /// </summary>
    public void ImDone()
    {
        Debug.Log("I am Done");
       UnityEngine.Animations.ParentConstraint myConstraint = myHandle.GetComponent<UnityEngine.Animations.ParentConstraint>();
       if(myConstraint != null){
        myConstraint.constraintActive = false;
       }
    }
}
