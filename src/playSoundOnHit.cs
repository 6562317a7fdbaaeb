using UnityEngine;

/// <summary>
/// Plays the sound on any collision, without restarting it while it is already playing.
/// </summary>
public class playSoundOnHit : MonoBehaviour
{
    AudioSource mySound;

    // Start is called before the first frame update
    void Start()
    {
        mySound = GetComponent<AudioSource>();

    }

    private void OnCollisionEnter()
    {
        if (!mySound.isPlaying)
        {
            mySound.Play();
        }
    }

}
