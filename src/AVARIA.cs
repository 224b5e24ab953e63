/*
 * Flags a crash when the car touches an "ai" car above speed 50, passing the speed to the camera
 * and knocking that car upward.
 */
using UnityEngine;

public class AVARIA : MonoBehaviour {

	public control cont;

	void OnTriggerEnter(Collider other) {
				
		if (other.tag == "ai") {
			other.rigidbody.isKinematic = false;
			if (cont.speed > 50) {
				cont.avar = true;
				CameraFollow.speed = cont.speed;
				other.rigidbody.AddForce (Vector3.up * 100);
				audio.Play();
				score.avar = true;
			}
		}		
	}
}
