/*
 * Moves a traffic car forward at a randomly picked speed, slows it to keep pace with a car ahead,
 * and destroys it once carrs is more than 5 units past it.
 */
using UnityEngine;

public class AiCar : MonoBehaviour {
	public float[] speed;
	public int cur;

	public float spee;
	public GameObject carrs;
	// Use this for initialization
	void Start () {
		// Integer Random.Range excludes the upper bound, so cur is 0 to 3 and speed needs at least
		// four entries.
		cur = Random.Range (0, 4);
		spee = speed [cur];
	}
	
	// Update is called once per frame
	void Update () {
		
		if (carrs.transform.position.z > (gameObject.transform.position.z + 5)) {
			Destroy (gameObject);

		}

		RaycastHit hitF;

		if ((Physics.Raycast (transform.position, Vector3.forward, out hitF)) && (hitF.collider.tag == "ai") && (hitF.distance) < 6) {
			
			// Under 3 units it runs 10 slower than the car ahead so the gap opens.
			if (hitF.distance < 3) {
				spee = hitF.collider.GetComponent<AiCar>().spee-10;
				} else {
				spee = hitF.collider.GetComponent<AiCar>().spee;
			}
			} 

		transform.Translate (0, 0, 0.2f * spee*Time.deltaTime); //myTransform.Translate - метод перемещения объекта
	}
}
