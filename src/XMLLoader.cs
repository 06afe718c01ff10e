/*
 * An empty component: its Start and Update do nothing.
 */
using UnityEngine;

public class XMLLoader : MonoBehaviour {
	// Main methods
	void Start () {
	}
	
	void Update () {
	}
}
