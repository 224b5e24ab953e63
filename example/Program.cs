// The start: does the engine's part. It builds the road scene from the game's scripts with their
// inspector values, then plays it on typed lines `FRAMES WORDS…` (see README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Words of an input line that match these are sent to the car as messages, once per line; the
	/// other words are read as keys, tilt or the frame count.
	/// </summary>
	static readonly string[] Buttons = { "PressGas", "ReleaseGas", "SteerLeft", "right", "nopovo", "tormoz", "notor" };

	// mode: "" for the keyboard, "mobile" for the on-screen buttons, "tilt" for tilt steering.
	public static control Build (string mode) {
		// Clearing first lets Build run again in the same process, as each test does, with no
		// objects, clock or input left over.
		Scene.Clear ();
		// score is static and Scene.Clear does not touch it, so the run's results are reset here
		// by hand.
		score.avar = false;
		score.maxspeedtime = score.dist = score.obgoni = score.iobgon = 0;
		// Only "tilt" picks tilt steering; "" and "mobile" both give 1, though IsMobile below is
		// true for "tilt" as well.
		vibor.uprav = mode == "tilt" ? 0 : 1;

		var car = new GameObject ("car") { tag = "Player" };
		car.AddComponent<Collider> ().size = new Vector3 (3, 1, 6);
		var c = car.AddComponent<control> ();
		c.IsMobile = mode != "";
		c.maxspeed = 190;
		c.uskor = new[] { 0.5f, 0.4f, 0.3f, 0.2f };
		c.speedcur = new float[] { 60, 100, 140, 170 };
		c.zamedl = 0.5f;
		c.speedp = 0.1f;
		c.CarBody = Child (car, "body");
		c.CarBody.AddComponent<AVARIA> ().cont = c;
		c.CarBody.AddComponent<Collider> ().size = new Vector3 (1.6f, 1, 3.5f);
		Sound (c.CarBody);
		c.SteerWheel = Child (car, "steering wheel");
		c.wheel = Enumerable.Range (0, 4).Select (i => Child (car, "wheel")).ToArray ();
		c.idle = Sound (Child (car, "idle"));
		c.pered = Sound (Child (car, "pered"));
		c.Textures = new[] { new Texture2D () };
		c.ButtonObjects = Enumerable.Range (0, 4).Select (i => new GameObject ("button " + i)).ToArray ();
		c.PopupPrefab = new GameObject ("popup");
		c.PopupPrefab.AddComponent<TextMesh> ();
		c.PopupPrefab.AddComponent<ComboPopup> ();
		Scene.objects.Remove (c.PopupPrefab); // a prefab is an asset, not in play

		var cam = new GameObject ("camera").AddComponent<CameraFollow> ();
		cam.heig = 3;
		cam.rast = 6;
		// camm is found by reflection, public or not, and is handed the car before any frame runs.
		cam.gameObject.SendMessage ("camm", car);

		// The first two cars share the lane at x=2, 4 apart, so the one behind starts close to the
		// one ahead.
		foreach (var p in new[] { new Vector3 (2, 0, 40), new Vector3 (2, 0, 44), new Vector3 (-2, 0, 80), new Vector3 (0, 0, 130) }) {
			var ai = new GameObject ("traffic") { tag = "ai" }.AddComponent<AiCar> ();
			ai.transform.position = p;
			ai.gameObject.AddComponent<Collider> ().size = new Vector3 (1.6f, 1, 3.5f);
			ai.gameObject.AddComponent<Rigidbody> ().isKinematic = true;
			ai.speed = new float[] { 30, 35, 40, 45 };
			ai.carrs = car;
		}

		var m = new GameObject ("music").AddComponent<musik> ();
		m.audio = m.gameObject.AddComponent<AudioSource> ();
		// Clip lengths are 1, 2 and 3 seconds; at 0.02 s a frame, clip 1 ends after 50 frames.
		m.myMusic = new[] { 1, 2, 3 }.Select (n => new AudioClip { name = "clip " + n, length = n }).ToArray ();
		m.audio.clip = m.myMusic [0];
		return c;
	}

	static GameObject Child (GameObject parent, string name) {
		var o = new GameObject (name);
		o.transform.parent = parent.transform;
		return o;
	}

	static AudioSource Sound (GameObject o) {
		var s = o.AddComponent<AudioSource> ();
		// Half a second, so a sound played once stops after 25 frames.
		s.clip = new AudioClip { length = 0.5f };
		return s;
	}

	public static T Find<T> () where T : Component => Scene.Live<T> ().FirstOrDefault ();

	public static void Main (string[] args) {
		var c = Build (args.FirstOrDefault () ?? "");
		string line;
		while ((line = Console.ReadLine ()) != null) {
			var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			// An empty line, or one that does not start with a whole number, prints nothing; "0"
			// prints the state without running a frame.
			if (words.Length == 0 || !int.TryParse (words [0], out int frames))
				continue;
			Input.w = words.Contains ("W");
			// A wins when both A and D are given; input missing from a line is cleared, so a held
			// key must be repeated on every line.
			Input.horizontal = words.Contains ("A") ? -1 : words.Contains ("D") ? 1 : 0;
			Input.acceleration.x = float.Parse (words.FirstOrDefault (w => w.StartsWith ("tilt="))?.Substring (5) ?? "0", CultureInfo.InvariantCulture);
			foreach (var w in words.Where (Buttons.Contains))
				c.gameObject.SendMessage (w);
			for (int i = 0; i < frames; i++)
				Scene.Step ();
			Vector3 p = c.transform.position;
			var popups = Scene.Live<TextMesh> ().Select (t => t.text);
			// The labels come from the last frame's OnGUI; invariant formatting keeps the decimal
			// point a dot.
			Console.WriteLine (FormattableString.Invariant ($"[{string.Join (" | ", GUI.labels)}] x={p.x:0.00} z={p.z:0.00} gear={c.cur} avar={score.avar} maxspeedtime={score.maxspeedtime} dist={score.dist} obgoni={score.obgoni} iobgon={score.iobgon} camera z={Find<CameraFollow> ().transform.position.z:0.00} traffic={Scene.Live<AiCar> ().Count} popups=[{string.Join (" ", popups)}] music={Find<musik> ().audio.clip.name}"));
		}
	}
}
