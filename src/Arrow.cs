/*
 * Projectile launched at v0. When it hits anything except its shooter or the PlayerHelpers layer,
 * it leaves smoke and removes itself.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {
	public Vector3 v0;		// initial velocity
	private Vector3 speed;	// A a given moment
	public GameObject origin;

	void Start () {
		rigidbody.velocity = v0;
	}

	void OnTriggerEnter (Collider other) {
		if(other.gameObject != origin && other.gameObject.layer != LayerMask.NameToLayer("PlayerHelpers")) {
			// cool zenSmoke
			Instantiate(Resources.Load("Prefabs/Utils/Particles/zenSmoke"), transform.position, transform.rotation);

			// no friction
			Destroy(rigidbody);
			Destroy(collider);
			// Unity destroys the object at the end of the frame, so the damage code below still
			// runs.
			DestroyObject(gameObject);

			// deal damages
			if(other.gameObject.tag == "Player") {
				// A player hit costs one damage; any other object with an ia component is put to
				// sleep instead.
				other.gameObject.GetComponent<MainCharacterControl>().Damage(1);
			}
			else {
				// put enemy to sleep the time a sleep arrow effect
				ia IA = other.gameObject.GetComponent<ia>();
				if(IA) {
					IA.SetSleepingState();
				}
			}
		}
	}
	
	void FixedUpdate () {
	}
}
