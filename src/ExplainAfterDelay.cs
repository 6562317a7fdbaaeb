/*
 * Shows the explainer once myDelay seconds have passed, but only if no bear has died by then. A
 * scene that starts with bears already dead never shows it.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class ExplainAfterDelay : MonoBehaviour
{
    // Start is called before the first frame update
    private bool noShow = true;
    public GameObject Explainer;
    private float myTime;
    public float myDelay = 10;
    void Start()
    {
        if (Progress.BearCount > 0)
        {
            noShow = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (noShow)
        {
            if (myTime < myDelay)
            {
                myTime += Time.deltaTime;
            }
            else
            {
                if (Progress.BearCount == 0)
                {
                    Explainer.SetActive(true);
                }
                // This is cleared in either case so the check runs only once.
                noShow = false;
            }
        }
    }
}
