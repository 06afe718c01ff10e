/*
 * Draws a fixed notice in the top-right corner on every GUI pass by right-aligning the active
 * skin's label style.
 */
using UnityEngine;

public class MasterManager : MonoBehaviour {
	// Main methods
	void Start() {
	}
	
	void Update() {
	}
	
	void OnGUI() {
		GUI.skin.label.alignment = TextAnchor.UpperRight;
        GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "Game still in development. ALT+F4 to Quit.");
	}
}
