/*
 * Keeps one music source alive across scene loads and, whenever it stops, plays a random clip from
 * myMusic.
 */
using UnityEngine;

public class musik : MonoBehaviour
{
	public AudioSource audio;
	public AudioClip[] myMusic = new AudioClip[3];

	void Start ()
	{
		DontDestroyOnLoad(this);
		audio.Play ();
	}

	void Update ()
	{
		if (!audio.isPlaying) {
			playRandomMusic();
		}
	}

	void playRandomMusic ()
	{
		audio.clip = myMusic[Random.Range(0,myMusic.Length)];
		audio.Play ();
	}
}
