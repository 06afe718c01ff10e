using UnityEngine;

public class Test : MonoBehaviour {
	// Main methods
	void Start () {
		foreach(Transform childTransform in transform) {

			// Get name and child name
			string name = childTransform.gameObject.name;

			// Just give the name before "_"
			string classname = name.Split('_')[0];
			Debug.Log(classname);

			// if plane, then replace with a plane with groundTile material
			if (classname == "Plane") {
				Instantiate(Resources.Load ("Prefabs/sol1"), childTransform.position, childTransform.rotation);
				Destroy(childTransform.gameObject);
			}
		}
	}
	
	void Update () {
	}
	
	void OnControllerColliderHit(ControllerColliderHit hit) {
	}
}
