using UnityEngine;

// used for the skybox light on main palette
// It's separate from the overall light birghtness, but should have a relationship to it...

public class CopyLightIntensity : MonoBehaviour
{
    public GameObject MasterLight;
    private Light myMaster;
    private Light myLight;
    public float intensMultiplier = 1f;

    // Use this for initialization
    void Start()
    {
        // MasterLight must carry a Light.
        myMaster = MasterLight.GetComponent<Light>();
        myLight = GetComponent<Light>();
    }

    // Update is called once per frame
    void Update()
    {
        // Follows the master every frame; e.g. master 2 with multiplier 0.5 gives 1.
        myLight.intensity = myMaster.intensity * intensMultiplier;
    }
}
