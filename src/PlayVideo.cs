/*
 * Starts playback of the VideoPlayer on myVideo whenever playVid is called.
 */
using UnityEngine;
using UnityEngine.Video;

public class PlayVideo : MonoBehaviour
{
    public GameObject myVideo;
    VideoPlayer myPlayer;

    public void playVid()
    {
        myVideo.GetComponent<VideoPlayer>().Play();        
    }
}
