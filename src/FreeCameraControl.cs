/*
 * Moves the object forward and back along its facing with the vertical axis, and turns it with the
 * mouse by rebuilding the rotation from Euler angles with roll held at zero.
 */
using UnityEngine;

public class FreeCameraControl : MonoBehaviour 
{
	public float speed = 20.0f;
	
	// Use this for initialization
	void Start () 
	{
	 
	}   
	
	// Update is called once per frame
	void LateUpdate () 
	{
        float rotSpeed = 2.0f;
		transform.position += Input.GetAxis("Vertical") * transform.forward * Time.deltaTime * speed;
		Vector3 rot = transform.rotation.eulerAngles;
		float yaw = Input.GetAxis("Mouse X")*rotSpeed;
		float pitch = -Input.GetAxis("Mouse Y")*rotSpeed;
		Quaternion rotation = Quaternion.Euler(rot.x+pitch,rot.y+yaw,0);
		transform.rotation = rotation;  
    } 
}
