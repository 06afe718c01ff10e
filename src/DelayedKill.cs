/*
 * Destroys its game object delay seconds after it starts.
 */
using UnityEngine;

public class DelayedKill : MonoBehaviour {
	public float delay;
	void Start () {
		Destroy(gameObject, delay);
	}

	void Update () {
	
	}
}
