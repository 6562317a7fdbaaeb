/*
 * Moves the first child along local x between -5 and 5 by the parent's pullPower out of maxForce.
 * For example, a pullPower of 5 out of 10 gives 0.
 */
using UnityEngine;

public class ForceFieldTest : MonoBehaviour
{
	private FireBallAttract myBoss;
	private Transform myBall;
	public float maxForce = 10f;

	void Start()
	{
		myBoss = gameObject.transform.parent.gameObject.GetComponent<FireBallAttract> ();
		myBall = gameObject.transform.GetChild (0); // ball should be first child
	}

	private float ballPos = -5;
	void Update ()
	{
		ballPos = Mathf.Lerp (-5f, 5f, myBoss.pullPower / maxForce);
		myBall.localPosition = new Vector3 (ballPos, 0, 0);
	}
}
