using UnityEngine;

/// <summary>
/// Plays AnimToPlay once, and the sound if PlaySound is set, once PressedNum reaches MaxPress.
/// </summary>
public class TimesPressed : MonoBehaviour
{
    public int PressedNum;
    public int MaxPress=5;
    public string AnimToPlay = "FadeIn";

    Animator myAnim;
    bool AnimPlayed;

    public bool PlaySound;
    AudioSource mySound;

    // Start is called before the first frame update
    void Start()
    {
        myAnim = gameObject.GetComponent<Animator>();
        mySound = gameObject.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

        // Counts at or above MaxPress also fire, so presses that skip past the limit are not
        // missed.
        if (!AnimPlayed && PressedNum >= MaxPress)
        {
            myAnim.Play(AnimToPlay);
            AnimPlayed = true;

            if (PlaySound)
            {
                mySound.Play();
            }
        }
    }

    /// <summary>
    /// Reached by SendMessage; each call adds one press.
    /// </summary>
    void getTheMessage()
    {
        PressedNum += 1;
    }
}
