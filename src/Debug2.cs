/*
 * Logs a fixed test message once when the object starts.
 */
using UnityEngine;

public class Debug2 : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Debug.Log("youpi");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
