using UnityEngine;

public class ComboPopup : MonoBehaviour {
	public GameObject Target;
	private float rise = 0;

	public bool pos = false;
	int offset;
	// Use this for initialization
	void Start () {
		// A random 0 to 3 unit sideways offset keeps stacked popups from overlapping.
		offset = Random.Range (0, 4);
	}
	
	// Update is called once per frame
	void Update () {
		if (pos == true) {
						// Rises one unit per second above height 1.5.
						rise += Time.deltaTime;
						transform.position = new Vector3 (Target.transform.position.x - offset+0.5f, 1.5f + rise, Target.transform.position.z);
				}
		Destroy (gameObject, 1);
	}
}
