/*
 * Randomly replays the attached AudioSource: on each frame while it is silent, a 1-in-1000 chance
 * starts it with a random pan and a quiet volume.
 */
using UnityEngine;

public class RandomSoundPlay : MonoBehaviour {
	AudioSource audio;
	
	// Main methods
	void Start ()
	{
		audio = GetComponent<AudioSource>();
	}
	
	void Update ()
	{
		if (!audio.isPlaying && Random.Range(0,1000)==0) {
			audio.pan = Random.Range(-1.0f, 1.0f);
			audio.volume = Random.Range(0.0f, 0.2f);
			audio.Play();
		}
	}
}
