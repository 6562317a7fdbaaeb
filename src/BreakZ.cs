/*
 * Detaches a piece from its parent constraint when it receives Break and throws it with an
 * impulse. FixedUpdate keeps the last two positions so a lower piece flies along its latest
 * motion. A top piece instead gets an upward push and a spin about myDirection.
 */
using UnityEngine;

public class BreakZ : MonoBehaviour
{
	public float myForce = 1f;
	public Vector3 myDirection = new Vector3(0f, 1f, 0f);
	private UnityEngine.Animations.ParentConstraint myConstaint;
	private Rigidbody myRigid;
	private Vector3 myCurrPos;
	private Vector3 myPrevPos;
	public bool isTop;
	public float myVolume = 1f;
	private AudioSource mySound;

	void Start()
	{
		myRigid = GetComponent<Rigidbody> ();
		myConstaint = GetComponent<UnityEngine.Animations.ParentConstraint>();
		mySound = GetComponent<AudioSource> ();
	}
	void FixedUpdate()
	{
		myPrevPos = myCurrPos;
		myCurrPos = transform.position;
	}
	void Break()
	{
		myConstaint.constraintActive = false;
		if (!isTop)
		{
			// This is the direction of the last physics step's movement, and it is zero if the
			// piece did not move.
			myDirection = (myCurrPos - myPrevPos).normalized;
			myRigid.AddForce (myDirection * myForce, ForceMode.Impulse);
		} 
		else
		{
			Debug.Log ("Breaking! - direction is " + myDirection + " and my Force = " + myForce);
			myRigid.AddForce (Vector3.up, ForceMode.Impulse);
			myRigid.AddTorque (myDirection * myForce, ForceMode.Impulse);
		}
		myRigid.useGravity = true;
		mySound.volume = myVolume;
	}
}
