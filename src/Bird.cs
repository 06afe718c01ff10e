/*
 * Plays the attached sound at random: each silent frame has a one-in-a-thousand chance to start it
 * with a random pan and a quiet volume.
 */
using UnityEngine;

public class Bird : MonoBehaviour {
    private AudioSource audio;

	// Use this for initialization
	void Start () {
	     audio = GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {
        if (!audio.isPlaying)
        {
            if (Random.Range(0, 1000) == 0)
            {
                audio.pan = Random.Range(-1f, 1f);
                audio.volume = Random.Range(0f, 0.2f);
                audio.Play();
            }
        }
	}
}
