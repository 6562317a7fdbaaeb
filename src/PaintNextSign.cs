using UnityEngine;

/// <summary>
/// Activates nextSign once, after myDelay seconds have passed.
/// </summary>
public class PaintNextSign : MonoBehaviour
{
    public float myDelay = 10f;
    public GameObject nextSign;

    private float myTime;
    private bool amDone;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!amDone)
        {
            if(myTime > myDelay)
            {
                nextSign.SetActive(true);
                amDone = true;
            }
            else
            {
                myTime += Time.deltaTime;
            }
        }
    }
}
