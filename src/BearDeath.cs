/*
 * Records a bear's death in the shared Progress.bearIsDead list. When the scene loads, a bear
 * already dead is removed with its force object, and its mark is left at markTrans alpha.
 */
using UnityEngine;

public class BearDeath : MonoBehaviour {
	public int myIndex;
	public float markTrans = 0.7f;
	public GameObject myMark;
	public GameObject myForce;

	// Use this for initialization
	void Start () {
		// Whichever bear starts first while the list is empty fills it with six false entries.
		if (Progress.bearIsDead.Count == 0) {
			for (int i = 0; i < 6; i++) {
				Progress.bearIsDead.Add(false);
			}
		}
		if (Progress.bearIsDead [myIndex] == true) {
			Material myMat = myMark.GetComponent<Renderer> ().material;
			Color tempColor = myMat.color;
			Color newColor = new Color (tempColor.r, tempColor.g, tempColor.b, markTrans);
			myMat.color = newColor;
			Destroy (myForce.gameObject);
			Destroy (gameObject);
		}
	}

	void IDied ()
	{
		Progress.bearIsDead [myIndex] = true;
		GetComponent<SphereCollider> ().enabled = false;
	}
}
