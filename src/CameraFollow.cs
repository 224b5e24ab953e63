/*
 * Keeps the camera at heig above and rast behind Target until AVARIA writes a nonzero crash speed
 * into the static speed, then lets the camera coast forward while that speed runs down.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public float heig;
	public GameObject Target;

	public float rast;
	public static float speed;

	public bool avar;
	// Use this for initialization
	void Start () {
	speed = 0;
	}
	void camm(GameObject carr) {
		Target = carr;
	}
	
	// Update is called once per frame
	void Update () {
		if (avar == false) {
						if (speed == 0) {
								transform.position = new Vector3 (0, heig, Target.transform.position.z - rast);
						} else {
								avar = true;
			}
		} else {
			
				transform.Translate (0, 0, 0.2f * speed*Time.deltaTime);
			// Drops 2 per frame, so a crash at speed 60 coasts for 30 frames.
			if(speed>0f)
				speed-=2;
			else 
				speed=0f;
		}
	}
}
