/*
 * Sends the attached nav mesh agent toward dest's position once, at start.
 */
using UnityEngine;

public class Agent : MonoBehaviour {
    public Transform dest;

	// Use this for initialization
	void Start () {
	 GetComponent<UnityEngine.NavMeshAgent>().destination = dest.position;
    }
	
	// Update is called once per frame
	void Update () {
	}
}
