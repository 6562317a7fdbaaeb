using UnityEngine;

public class ControlParticles : MonoBehaviour
{
	public float mySpeed;
	public float speedScale = 1000f;
	public float minEmitRate = 1f;

	private Vector3 myPosNow, myPosLast;
	private ParticleSystem myParts;

	// Use this for initialization
	void Start ()
	{
		myParts = GetComponent <ParticleSystem> ();
		var emission = myParts.emission;
		// minimum emission
		emission.rateOverTime = minEmitRate;
		// Seeding the last position avoids a speed spike on the first frame.
		myPosLast = transform.position;
		// as the fireball moves faster add more emissions
	}

	// Update is called once per frame
	void Update ()
	{
		myPosNow = transform.position;
		// Units per second times speedScale; e.g. 0.01 units in a 0.01 s frame gives 1 × 1000 =
		// 1000.
		mySpeed = (myPosNow - myPosLast).magnitude / Time.deltaTime * speedScale;
		myPosLast = myPosNow;
		var emission = myParts.emission;
		emission.rateOverTime = mySpeed + minEmitRate;
	}
}
