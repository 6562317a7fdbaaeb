using UnityEngine;

public class SmoothFollow : MonoBehaviour {
	public Transform target;
	public float followSpeed = 3f;
	public float rotationSpeed = 3f;
    private float distance;
	private Vector3 position, newPos;
    private Quaternion rotation, newRot;

    void Start() {
            // Keeps the starting height offset above the target.
            distance = transform.position.y - target.position.y;
            position = new Vector3 (target.position.x, target.position.y + distance, target.position.z);
            rotation = Quaternion.Euler (new Vector3 (90, target.rotation.eulerAngles.y, 0));
	}

	// This puts the particle system in the sweet spot of the HMD; cause otherwise it's
	// just right in front of your face - even lower! (ouch - tHmd.y - ouch...)
	void FixedUpdate() {
		// Updates stop once the target is destroyed.
		if (target) {
               newPos = target.position;
               newPos.y += distance;
               newRot = Quaternion.Euler(new Vector3(90, target.rotation.eulerAngles.y, 0));
			// Lerp by speed × deltaTime eases toward the target; with 3 at a 0.02 s step it closes
			// 6% of the gap each step.
			position = Vector3.Lerp (position, newPos, followSpeed * Time.deltaTime);

            rotation = Quaternion.Lerp (rotation, newRot, rotationSpeed * Time.deltaTime);
            
            transform.position = position;
			transform.rotation = rotation;
		}
	}
}
