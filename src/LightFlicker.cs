using UnityEngine;

/// <summary>
/// Flickers a projector's light while StopFlickering is false and keeps it dark while it is true,
/// as it is from the start; ZoetropeRot switches it while its projector runs.
/// </summary>
public class LightFlicker : MonoBehaviour
{
    public bool StopFlickering = true;
    public float minIntensity = 0.5f;
    public float maxIntensity = 1.5f;
    private Light myLight;

    // Start is called before the first frame update
    void Start()
    {
        myLight = GetComponent<Light>();
    }

    // Update is called once per frame
    void Update()
    {
        if (StopFlickering)
        {
            myLight.intensity = 0f;
        }
        else
        {
            myLight.intensity = Random.Range(minIntensity, maxIntensity);
        }
    }
}
