/*
 * On start, locks the cursor and restores the normal time scale.
 */
using UnityEngine;

public class GlobalSettings : MonoBehaviour {
	
	void Start () {
		Screen.lockCursor = true;
		Time.timeScale = 1f;
	}

	void Update () {
	}
}
