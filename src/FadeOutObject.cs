/*
 * Fades an object out once goFade is set, and can fade a mark object in at the same time. On the
 * first frame of the fade, the renderer switches to transMat with the original color at full
 * alpha. Later frames lower the alpha by deltaTime/fadeTime and, if leaveMark is set, raise the
 * mark's alpha toward markTrans. When the alpha reaches zero, the object is scheduled for
 * destruction after destroydelay.
 */
using UnityEngine;

public class FadeOutObject : MonoBehaviour
{
    public float fadeTime = 2.0f;
    private Color myColor, newColor;
    public Material transMat;
    private Renderer myRender;
    private Material myMat;
    private float myTrans = 1.0f;
    private bool isTrans;
    public bool goFade = false;
    public bool destroyAfterFade = true;
    public float destroydelay = 3.0f;

    // !!! PROGRESSION TOOL NEW PART !!!
    public bool leaveMark;
    public GameObject myMark;
    public float markTrans = 0.7f;
    private Material markMat;
    private Color markCol;

    // Use this for initialization
    void Start()
    {
        myRender = gameObject.GetComponent<Renderer>();
        myMat = myRender.material;

        myColor = myMat.color;
        newColor = new Color(myColor.r, myColor.g, myColor.b, myTrans);

        if (leaveMark)
        {
            markMat = myMark.GetComponent<Renderer>().material;
            markCol = markMat.color;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (goFade)
        {
            if (!isTrans)
            {
                myRender.material = transMat;
                myMat = myRender.material;
                myMat.color = newColor;
                isTrans = true;
            }
            else if (myTrans > 0.0f)
            {
                myTrans -= Time.deltaTime / fadeTime;
                newColor = new Color(myColor.r, myColor.g, myColor.b, myTrans);
                myMat.color = newColor;
                if (leaveMark)
                {
                    // With markTrans 0.7, a body alpha of 0.4 gives the mark (1 − 0.4) × 0.7 =
                    // 0.42.
                    float myNewTrans = (1.0f - myTrans) * markTrans;
                    newColor = new Color(markCol.r, markCol.g, markCol.b, myNewTrans);
                    markMat.color = newColor;
                }
            }
            else if (destroyAfterFade)
            {
                // This runs every frame until the object is gone.
                Destroy(gameObject, destroydelay);
            }
        }
    }
}
