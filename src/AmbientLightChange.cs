using UnityEngine;

public class AmbientLightChange : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Ambient light is black from the first frame, so only scene lights show.
        RenderSettings.ambientLight = new Color(0.0f, 0.0f, 0.0f, 0.0f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void turnOff()
    {
        RenderSettings.ambientLight = new Color(0.0f, 0.0f, 0.0f, 0.0f);
    }
}
