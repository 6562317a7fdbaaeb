using UnityEngine;

public class FireBallAttract : MonoBehaviour
{
	public float pullDistance = 3f;
	public float pullPower = 1f;

	public SpawnFire LeftBallSource;
	public SpawnFire RightBallSource;

	void Start()
	{
		// resume the force field animation at the time already spent in this room
		if (Progress.BRtimePassed > 1f) {
			// Layer -1 plays the first matching state; the time is in seconds, so the growth
			// resumes where it left off.
			gameObject.GetComponent <Animator>().PlayInFixedTime("Base Layer.ForceFieldGrow", -1, Progress.BRtimePassed);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// pull the current fireball of each source
		if (LeftBallSource.myFB != null)pullBall(LeftBallSource.myFB);
		if (RightBallSource.myFB != null)pullBall(RightBallSource.myFB);
	}

	void pullBall(GameObject myBall){
		// magnitude == distance
		Vector3 diffPos = transform.position - myBall.transform.position;
		float bAppart = diffPos.magnitude;

		// attraction at pullDistance => 0
		// at 0 => max attraction
		if(bAppart < pullDistance){
			// Linear falloff: with pullDistance 3 and pullPower 1, a ball 1.5 away gets an impulse
			// of 0.5 toward this object every frame.
			float myForce = ((pullDistance - bAppart) / pullDistance) * pullPower;
			Vector3 pullV = diffPos.normalized * myForce;
			myBall.GetComponent<Rigidbody> ().AddForce(pullV, ForceMode.Impulse);
		}
	}
}
