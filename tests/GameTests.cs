using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// One class, so the stand-in's static scene is never shared between parallel tests.
public class GameTests {
	static void Step (int frames) {
		for (int i = 0; i < frames; i++)
			Scene.Step ();
	}

	static control Start (string mode = "") {
		var c = Program.Build (mode);
		Step (1);
		return c;
	}

	static AiCar Traffic (int i) => Scene.Live<AiCar> () [i];

	// Puts traffic car i at offset (x, 0, z) from the player car and runs a frame.
	static AiCar Meet (control c, int i, float x, float z) {
		var ai = Traffic (i);
		ai.transform.position = c.transform.position + new Vector3 (x, 0, z);
		Step (1);
		return ai;
	}

	[Fact]
	public void KeyboardDrives () {
		var c = Start ();
		Input.w = true;
		Input.horizontal = 1;
		Step (61);
		// Speed is 30 after Start (see the HUD test) and climbs 0.5 a frame with gas: 30 + 61 ×
		// 0.5 = 60.5.
		Assert.Equal (60.5f, c.speed);
		Assert.Equal (1, c.cur);
		Assert.False (c.pered.isPlaying);
		Step (1);
		Assert.True (c.pered.isPlaying);
		Assert.Equal (-1.2f, c.Tilt, 3);
		Assert.True (c.idle.pitch > 0.5f && c.idle.pitch < 0.6f);
		Assert.True (c.wheel [0].transform.rotation.eulerAngles.z < 0);
		Assert.True (c.transform.position.x > 4);
		Input.w = false;
		Step (1);
		Assert.Equal (60.4f, c.speed, 3);
	}

	[Fact]
	public void MobileButtonsDrive () {
		var c = Start ("mobile");
		c.gameObject.SendMessage ("PressGas");
		c.gameObject.SendMessage ("SteerLeft");
		Step (10);
		Assert.Equal (35, c.speed);
		Assert.Equal (-0.05f, c.transform.position.x, 3);
		c.gameObject.SendMessage ("nopovo");
		c.gameObject.SendMessage ("ReleaseGas");
		c.gameObject.SendMessage ("tormoz");
		Step (2);
		Assert.Equal (-0.05f, c.transform.position.x, 3);
		// With the gas released and the brake on, speed falls from 35 to 32 over two frames, 1.5 a
		// frame; after notor, one frame takes off only 0.5.
		Assert.Equal (32, c.speed);
		c.gameObject.SendMessage ("notor");
		Step (1);
		Assert.Equal (31.5f, c.speed);
	}

	[Fact]
	public void TiltSteers () {
		var c = Start ("tilt");
		Input.acceleration.x = -0.5f;
		Step (10);
		Assert.Equal (-0.5f, c.transform.position.x, 3);
		Assert.Equal (new[] { true, true, false, false }, c.ButtonObjects.Select (b => b.activeSelf));
	}

	[Fact]
	public void HudShowsSpeedDistanceAndTimeAbove90 () {
		var c = Start ();
		Assert.Equal (new[] { "30 km/h", "0 m", "X:1" }, GUI.labels);
		c.transform.position = new Vector3 (30, 0, 40);
		c.zamedl = 0;
		c.speed = 90;
		Step (1);
		// 50 is the distance of (30, 0, 40) from the origin: √(900 + 1600).
		Assert.Equal (new[] { "90 km/h", "50 m", "X:1" }, GUI.labels);
		Assert.Equal (50, score.dist);
		Step (100);
		Assert.Equal (0, score.maxspeedtime);
		c.speed = 91;
		Step (150);
		Assert.Equal (1, score.maxspeedtime);
	}

	[Fact]
	public void OvertakeScores () {
		var c = Start ();
		c.speed = 100;
		var ai = Meet (c, 0, 2, 4);
		Assert.Equal (2, c.combo);
		Assert.Equal (1, score.obgoni);
		Assert.Equal (200, score.iobgon);
		Assert.False (ai.rigidbody.isKinematic);
		Assert.Equal ("+200", Scene.Live<TextMesh> ().Single ().text);
	}

	[Fact]
	public void PopupRisesAndGoes () {
		var c = Start ();
		c.speed = 100;
		Meet (c, 0, 2, 4);
		var p = Scene.Live<ComboPopup> ().Single ();
		Step (25);
		Assert.Equal (2, p.transform.position.y, 3);
		Assert.Equal (c.transform.position.z, p.transform.position.z);
		Step (24);
		Assert.Contains (p, Scene.Live<ComboPopup> ());
		Step (2);
		Assert.Empty (Scene.Live<ComboPopup> ());
	}

	[Fact]
	public void CrashEndsTheRun () {
		var c = Start ();
		c.speed = 60.5f;
		// Boxes overlap in z when |dz| × 2 < 3.5 + 3.5, and 2.5 × 2 = 5 passes, so the traffic car
		// touches the body at 60.5, which counts as a crash.
		var ai = Meet (c, 0, 0, 2.5f);
		Assert.True (c.avar && score.avar);
		Assert.Equal (0, score.obgoni);
		Assert.Equal (100, ai.rigidbody.force.y);
		Assert.True (c.CarBody.GetComponent<AudioSource> ().isPlaying);
		Assert.Equal (60, CameraFollow.speed);
		Assert.Empty (GUI.labels);
		Step (1);
		Assert.All (c.ButtonObjects, b => Assert.False (b.activeSelf));
	}

	[Fact]
	public void CameraFollowsThenCoasts () {
		var c = Start ();
		var cam = Program.Find<CameraFollow> ().transform;
		Input.w = true;
		Step (30);
		Assert.Equal (new Vector3 (0, 3, c.transform.position.z - 6), cam.position);
		c.speed = 60.5f;
		Input.w = false;
		Meet (c, 0, 0, 2.5f);
		Step (1);
		float z = cam.position.z;
		Step (1);
		// After the crash the camera coasts 0.2 × 60 × 0.02 = 0.24 a frame, and its speed falls
		// from 60 to 58 over the two frames.
		Assert.Equal (z + 0.2f * 60 * Time.deltaTime, cam.position.z, 4);
		Assert.Equal (58, CameraFollow.speed);
	}

	[Fact]
	public void TrafficFollowsAndIsRemoved () {
		var c = Start ();
		AiCar lone = Traffic (2), back = Traffic (0), ahead = Traffic (1);
		Assert.Contains (lone.spee, lone.speed);
		float z = lone.transform.position.z;
		Step (1);
		Assert.Equal (z + 0.2f * lone.spee * Time.deltaTime, lone.transform.position.z, 4);
		back.transform.position = ahead.transform.position - new Vector3 (0, 0, 6.25f);
		Step (1);
		Assert.Equal (ahead.spee, back.spee);
		c.transform.position = lone.transform.position + new Vector3 (2, 0, 6);
		Step (1);
		Assert.DoesNotContain (lone, Scene.Live<AiCar> ());
	}

	[Fact]
	public void MusicPlaysOnRandomly () {
		Start ();
		var music = Program.Find<musik> ();
		Assert.True (music.audio.isPlaying);
		Step (60);
		Assert.True (music.audio.isPlaying);
		Assert.Contains (music.audio.clip, music.myMusic);
	}

	[Fact]
	public void GearsShiftOneAFrameWithinTheirRange () {
		var c = Start ();
		c.transform.position = new Vector3 (-4, 0, 0);
		c.speed = 150;
		Step (1);
		Assert.Equal (1, c.cur);
		Input.w = true;
		Step (250);
		Assert.Equal (3, c.cur);
		Assert.Equal ("190 km/h", GUI.labels [0]);
		Input.w = false;
		c.gameObject.SendMessage ("tormoz");
		Step (40);
		Assert.Equal (2, c.cur);
		Step (200);
		Assert.Equal (0, c.cur);
		Assert.InRange (c.speed, 28.5f, 30);
	}

	[Fact]
	public void RoadEdgeCancelsOnlyOutwardSteering () {
		var c = Start ();
		foreach (int s in new[] { 1, -1 }) {
			c.transform.position = new Vector3 (4.05f * s, 0, 0);
			Input.horizontal = s;
			Step (1);
			Assert.Equal (4.05f * s, c.transform.position.x);
			Input.horizontal = -s;
			Step (1);
			Assert.Equal (3.95f * s, c.transform.position.x, 3);
		}
	}

	[Fact]
	public void ComboCapsAtTenAndTimesOut () {
		var c = Start ();
		Input.w = true;
		c.speed = 100;
		// Each pass is an overtake 4 ahead, then a move 40 ahead to end the overlap, so that the
		// next Meet is a fresh trigger.
		for (int i = 0; i < 10; i++) {
			Meet (c, 0, 2, 4);
			Meet (c, 0, 2, 40);
		}
		Assert.Equal (10, c.combo);
		// The total fits 100 × combo per overtake: 100 × (2 + 3 + … + 10 + 10) = 6400, with the
		// tenth overtake held at the cap of 10.
		Assert.Equal (6400, score.iobgon);
		Input.w = false;
		c.speed = 30;
		Step (390);
		Assert.Equal (10, c.combo);
		Step (10);
		Assert.Equal (1, c.combo);
	}

	[Fact]
	public void NoScoreAt80AndNoCrashAt50 () {
		var c = Start ();
		c.speed = 80.5f;
		Meet (c, 0, 2, 4);
		Assert.Equal (0, score.obgoni);
		Assert.Empty (Scene.Live<TextMesh> ());
		c.speed = 51;
		// At 1.7 to the side the traffic car overlaps only the car's outer box (3.4 < 3 + 1.6),
		// not the body (3.4 ≥ 1.6 + 1.6); at 1 it touches the body as well.
		var ai = Meet (c, 1, 1.7f, 0);
		ai.rigidbody.isKinematic = true;
		Meet (c, 1, 1, 0);
		Assert.False (c.avar || score.avar);
		Assert.False (ai.rigidbody.isKinematic);
	}

	[Fact]
	public void TrafficTooCloseDropsBelowTheCarAhead () {
		Start ();
		// Traffic 0 starts 4 behind Traffic 1 in the same lane (see Build), and is expected to be
		// 10 slower.
		Assert.Equal (Traffic (1).spee - 10, Traffic (0).spee);
	}

	[Fact]
	public void HudSpeaksRussian () {
		var ui = CultureInfo.CurrentUICulture;
		// The stub's Application.systemLanguage reads CurrentUICulture, so setting it switches the
		// HUD to Russian; the finally block restores it for the other tests.
		CultureInfo.CurrentUICulture = new CultureInfo ("ru-RU");
		try {
			Start ();
			Assert.Equal (new[] { "30 км/ч", "0 м", "X:1" }, GUI.labels);
		} finally {
			CultureInfo.CurrentUICulture = ui;
		}
	}

	[Fact]
	public void CameraStopsAtZero () {
		Start ();
		CameraFollow.speed = 5;
		Step (12);
		Assert.Equal (0, CameraFollow.speed);
	}
}
