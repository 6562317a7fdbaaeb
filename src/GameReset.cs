using UnityEngine;
using UnityEngine.SceneManagement;
using Valve.VR;

public class GameReset : MonoBehaviour
{
    public GameObject myPlayer;

    public SteamVR_LoadLevel thisLoadLevel;

    bool isTriggered;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Keyboard R restarts from the Opening scene; the flag keeps a repeated press from
        // reloading twice.
        if (!isTriggered && Input.GetKeyDown(KeyCode.R))
        {
            print("Resetting Experience");
            isTriggered = true;

            Destroy(myPlayer);
            SceneManager.LoadScene("Opening");
        }
    }
}
