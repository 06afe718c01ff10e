/*
 * Draws a yellow wire sphere of radius 0.25 at this object's position in the editor.
 */
using UnityEngine;

public class drawGizmo : MonoBehaviour {
	// Main methods
	void Start () {
	}
	
	void Update () {
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, 0.25f);
	}
}
