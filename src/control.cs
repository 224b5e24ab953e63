/*
 * Drives the player's car and its HUD. Each frame Update turns tilt, the on-screen buttons or the
 * keyboard into a sideways step povorot, moves forward by speed, and shifts the gear index cur
 * through the thresholds in speedcur, with uskor giving each gear's acceleration. OnGUI draws
 * speed, distance and combo and writes them into score, and OnTriggerEnter scores contacts with
 * "ai" cars. The public button methods only set fields that Update reads. Once avar is set by a
 * crash, Update only hides the buttons and OnGUI draws nothing.
 */
using UnityEngine;

public class control : MonoBehaviour {
	public float maxspeed;
	public float speed;
	public float[] uskor;
	public float[] speedcur;
	public int cur;
	/// <summary>
	/// Speed lost per frame without throttle; tormoz sets 1.5 and notor sets 0.5.
	/// </summary>
	public float zamedl;
	public float povorot;
	public float speedp;
	public GameObject CarBody;

	private float angle;

	public GameObject SteerWheel;

	public bool Throttle;

	public bool IsMobile;
	public float Tilt;

	public GameObject[] wheel;

	public GUISkin skin;

	/// <summary>
	/// Starting speed and the floor for coasting; gear 0's pitch range also starts here.
	/// </summary>
	private float minspeed=30;

	public AudioSource idle;
	public AudioSource pered;

	/// <summary>
	/// Gear seen on the previous frame, so a change plays the shift sound once and jolts Tilt.
	/// </summary>
	private int lastCur;
	public float pich;

	public bool avar;


	public int combo;
	/// <summary>
	/// Seconds left before combo falls back to 1; a scoring hit sets 8, and it is held at 4 while
	/// combo is 1.
	/// </summary>
	public float timmm;

	public Texture2D[] Textures;

		public GameObject PopupPrefab;

	public GameObject[] ButtonObjects;

	private float buttonSteer;
	private bool noll;


	// Use this for initialization
	void Start () {
		speed = minspeed;
		combo = 1;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (avar == false) {
			// After a steering button is released, buttonSteer returns to zero so button steering
			// centres.
			if (noll == true) {
				if(buttonSteer>0.1f)
					angle-=0.1f;
				if(buttonSteer<-0.1f)
					angle+=0.1f;
				if(buttonSteer>-0.1f || buttonSteer<0.1f)
					buttonSteer = 0f;
			}



			if (cur == 0) {
				// pich is how far speed sits below the current gear's top, as a fraction of that
				// gear's range: with speedcur 60 and 100 and speed 80 in gear 1, pich is 0.5 and
				// the pitch becomes 1.0.
				pich = (speedcur [cur] - speed) / (speedcur [cur] - minspeed);
			} else {
			pich = (speedcur [cur] - speed) / (speedcur [cur] - speedcur [cur-1]);
			}
			idle.audio.pitch = 1.5f-pich;

			if (lastCur != cur) {
				lastCur = cur;
				pered.audio.Play();
				Tilt=-1f;
			}

			for (int i = 0; i < wheel.Length; i++) //организуем цикл
			{
				wheel [i].transform.Rotate (0, 0, -speed * Time.deltaTime * 8f);
			}
		
			if (IsMobile == true) {
			
				// When vibor.uprav is 0 the accelerometer steers and buttons 2 and 3 are hidden;
				// otherwise buttonSteer from the on-screen buttons steers.
				if(vibor.uprav==0){
				povorot = speedp*Input.acceleration.x;
				ButtonObjects[2].SetActive(false);
				ButtonObjects[3].SetActive(false);
				}
				else {

					povorot = speedp*buttonSteer;
				}
			} else {
				povorot = speedp * Input.GetAxis ("Horizontal");


				if (Input.GetKey (KeyCode.W)) {
					Throttle = true;
				} else {
					Throttle = false;
				}

			}


			if (speed > maxspeed) {
				speed = maxspeed;
			}

			// Steps further outward are dropped beyond x of 4 or -4, keeping the car within those
			// bounds.
			if (transform.position.x > 4f && povorot > 0f)
				povorot=0f;

			if (transform.position.x < -4f && povorot < 0f)
				povorot=0f;
			


			// Lerp from 0 gives 0.1 times povorot, so angle is 50 times povorot: 0.2 gives 10
			// degrees of yaw and 7 degrees of roll.
			angle = 500 * Mathf.Lerp (0f, povorot, 0.1f);

			CarBody.transform.rotation = Quaternion.Euler (Tilt, angle, angle*0.7f);
			SteerWheel.transform.rotation = Quaternion.Euler (0, angle, 0);
			transform.Translate (povorot, 0, 0.2f * speed * Time.deltaTime); //myTransform.Translate - метод перемещения объекта







			// Throttle adds the current gear's uskor every frame and leans the body back to a Tilt
			// of -2; coasting never takes speed below minspeed.
			if (Throttle == true) {
				
				speed += uskor [cur];
				if(Tilt>-2)
					Tilt-=0.2f;

			} else if (speed > minspeed) {
				speed -= zamedl;
				if(Tilt<0)
					Tilt+=0.4f;
			}
		

			// Shifts at most one gear per frame: up when speed passes the gear's top unless
			// already in the last gear, down when it falls under the previous gear's top. With
			// speedcur 60, 100, 140, speed 105 in gear 1 moves to gear 2.
			if (speedcur [cur] < speed) {
				if (cur + 1 != speedcur.Length) {
				cur+=1;
				}
			} else if (cur - 1 != -1 && speedcur [cur - 1] > speed) {
				cur-=1;
			}
		} else {

						// After a crash all four control buttons are hidden.
						ButtonObjects [0].SetActive (false);
						ButtonObjects [1].SetActive (false);
						ButtonObjects [2].SetActive (false);
						ButtonObjects [3].SetActive (false);
				}
	}

	/// <summary>
	/// Grows by half of deltaTime per OnGUI call while speed is above 90; its whole part goes to
	/// score.maxspeedtime.
	/// </summary>
	float fastTime;
	/// <summary>
	/// OnGUI can run several times per frame, and fastTime advances on each call.
	/// </summary>
	void OnGUI() {
		
		GUI.skin = skin;



		// Both branches run the same logic and differ only in the unit text.
		if (Application.systemLanguage  == SystemLanguage.Russian) {
			if (avar == false) {
				
								if (speed > 90) {
										fastTime += Time.deltaTime*0.5f;
										score.maxspeedtime=(int)fastTime;
								}


								if (combo != 1) {
										// Counting down only on Repaint keeps the timer to one
										// decrement per frame.
										if (Event.current.type == EventType.Repaint)
											timmm-=Time.deltaTime;
										if(timmm<0)
											combo=1;


								} else {
										timmm=4;
								}

								GUI.Box (new Rect (Screen.width * 0, Screen.height * 0.93f, Screen.width, Screen.height * 0.07f), string.Empty);
				
								GUI.Label (new Rect (Screen.width * 0.37f, Screen.height * 0.93f, Screen.width * 0.25f, Screen.height * 0.07f), string.Empty + (int)speed + " км/ч");
								
								GUI.DrawTexture(new Rect(Screen.width*0.38f, Screen.height*0.93f, Screen.width*0.045f, Screen.height*0.07f), Textures[0]);
								
								// Distance is measured straight from the world origin.
								float distance = Vector3.Distance(transform.position, new Vector3(0, 0, 0));
								score.dist=(int)distance;
								GUI.Label (new Rect (Screen.width * 0.05f, Screen.height * 0.93f, Screen.width * 0.2f, Screen.height * 0.07f), (string.Empty + (int)distance + " м"));
				
				
								GUI.Label (new Rect (Screen.width * 0.05f, Screen.height * 0.02f, Screen.width * 0.1f, Screen.height * 0.1f), "X:" + (combo));
						}
		} else {
						if (avar == false) {
				
								if (speed > 90) {
										fastTime += Time.deltaTime*0.5f;
										score.maxspeedtime=(int)fastTime;
								}
				if (combo != 1) {
					if (Event.current.type == EventType.Repaint)
						timmm-=Time.deltaTime;
					if(timmm<0)
						combo=1;
					
					
				} else {
					timmm=4;
				}
				
				GUI.Box (new Rect (Screen.width * 0, Screen.height * 0.93f, Screen.width, Screen.height * 0.07f), string.Empty);
				
				GUI.Label (new Rect (Screen.width * 0.37f, Screen.height * 0.93f, Screen.width * 0.25f, Screen.height * 0.07f), string.Empty + (int)speed + " km/h");
				
				GUI.DrawTexture(new Rect(Screen.width*0.38f, Screen.height*0.93f, Screen.width*0.045f, Screen.height*0.07f), Textures[0]);
				
				float distance = Vector3.Distance(transform.position, new Vector3(0, 0, 0));
				score.dist=(int)distance;
				GUI.Label (new Rect (Screen.width * 0.05f, Screen.height * 0.93f, Screen.width * 0.2f, Screen.height * 0.07f), (string.Empty + (int)distance + " m"));
				
				
				GUI.Label (new Rect (Screen.width * 0.05f, Screen.height * 0.02f, Screen.width * 0.1f, Screen.height * 0.1f), "X:" + (combo));
						}
		}
	
	}

	void OnTriggerEnter(Collider other) {
		
		if (other.tag == "ai") {
			other.rigidbody.isKinematic = false;
			// Above speed 80 each hit raises combo, up to 10, sets the timer to 8 and adds combo
			// times 100 to score.iobgon, so two hits in a row from combo 1 add 200 then 300.
			if (speed > 80) {
				Debug.Log("URA");
				if(combo<10)
					combo+=1;
				timmm=8;

				score.obgoni+=1;
				score.iobgon+=combo*100;
				// The popup shows the points earned and follows this car.
				GameObject newTextMesh = Instantiate(PopupPrefab, gameObject.transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
					newTextMesh.GetComponent<TextMesh>().text = "+"+combo*100;
					newTextMesh.GetComponent<ComboPopup>().Target =  gameObject;
				newTextMesh.GetComponent<ComboPopup>().pos =  true;

			}
		}		
	}
	public void PressGas(){
		Throttle = true;
	}
	public void ReleaseGas(){
		Throttle = false;
	}
	/// <summary>
	/// Each call moves buttonSteer 0.05, up to 0.5 either way; nopovo lets Update return it to
	/// centre.
	/// </summary>
	public void SteerLeft(){
		noll = false;
		if(buttonSteer>-0.5f)
		buttonSteer+=-0.05f;
	}
	public void right(){
		noll = false;
		if(buttonSteer<0.5f)
		buttonSteer+=0.05f;
	}
	public void nopovo(){
		noll = true;
	}
	/// <summary>
	/// Braking triples the coasting loss and tips the body forward.
	/// </summary>
	public void tormoz(){
			zamedl = 1.5f;
		Tilt = 1f;
	}
	public void notor(){
		zamedl = 0.5f;
		Tilt = 0f;
	}
}
