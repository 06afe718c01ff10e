/*
 * Records whether a goal has been reached and the game time of the first report.
 */
using UnityEngine;

public class Goal : MonoBehaviour {
	private bool
		reachedStatus;
	private float
		reachedTime;

	public void SetReached () {
		Debug.Log("GoOOOOOOOOOOOOOOOooooooaAAAAAAAALLLll");
		// Later calls leave reachedTime at the Time.time of the first call.
		if(!reachedStatus) {
			reachedTime = Time.time;
		}
		reachedStatus = true;
	}

	public bool GetReachedStatus () {
		return reachedStatus;
	}

	public float GetReachedTime () {
		return reachedTime;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
