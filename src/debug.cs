/*
 * Logs the attached collider's bounce settings at Start. Then each frame it moves a
 * CharacterController under gravity alone, resetting vertical speed while grounded and otherwise
 * adding Physics.gravity times the frame time.
 */
using UnityEngine;

public class debug : MonoBehaviour {
	CharacterController controller;
	Vector3 moveDirection = Vector3.zero;
	
	// Main methods
	void Start () {
		Debug.Log("Box Bounce " + collider.material.bounciness + " " + collider.material.bounceCombine);
		controller = GetComponent<CharacterController>();
	}
	
	void Update () {
		if (controller.isGrounded){
            moveDirection = new Vector3(0,0,0);
        } else {
            moveDirection = new Vector3(0, moveDirection.y, 0);
        }
        moveDirection += Physics.gravity * Time.deltaTime;
        controller.Move(moveDirection * Time.deltaTime);
	}
}
