/*
 * Guard AI. Each Update, unless asleep, the guard sees the object tagged Player when it stands
 * within viewDistance and viewAngle of the guard's forward and a ray from the guard's eyes reaches
 * it first; each time seeing begins counts once. While it sees him, the guard turns toward him and
 * shoots a sleep arrow every shootPeriod seconds. When it loses sight of him, it walks to the cell
 * where it last saw him along an A* path on a grid of 1-unit cells, then stands. SetSleepingState
 * puts it to sleep for sleepTime seconds: it sees nothing, shoots nothing and stays still.
 */
using UnityEngine;
using System.Collections.Generic;

public class ia : MonoBehaviour {
	public float viewDistance = 12.0f;
	public float viewAngle = 60.0f;
	public float eyeHeight = 1.6f;
	public float shootPeriod = 2.0f;
	public float sleepTime = 10.0f;
	public float walkSpeed = 2.0f;
	public float bodyHeight = 1.0f;
	public float bodyRadius = 0.4f;
	public int searchRadius = 12;

	private GameObject player;
	private LayerMask playerMask = (1 << 8) | (1 << 9);
	private bool seen;
	private int nbTimesSeen;
	private float wakeTime;
	private float shootTime;
	private Vector3 lastSeenPosition;
	private List<AStarNode> path;
	private AStarNode searchOrigin;

	public bool Seen () {
		return seen;
	}

	public int NbTimesSeen () {
		return nbTimesSeen;
	}

	public void SetSleepingState () {
		wakeTime = Time.time + sleepTime;
		seen = false;
		path = null;
	}

	void Start () {
		player = GameObject.FindGameObjectWithTag ("Player");
		shootTime = Time.time;
	}

	// From the guard's eyes to the thief's body.
	Vector3 ToPlayer (out Vector3 eyes) {
		eyes = transform.position + eyeHeight * Vector3.up;
		return player.transform.position + bodyHeight * Vector3.up - eyes;
	}

	bool CanSee () {
		Vector3 eyes;
		Vector3 toPlayer = ToPlayer (out eyes);
		RaycastHit hit;
		return toPlayer.magnitude <= viewDistance
			&& Vector3.Angle (transform.forward, toPlayer) <= viewAngle
			&& Physics.Raycast (eyes, toPlayer, out hit, viewDistance, ~(1 << 8))
			&& hit.collider.gameObject == player;
	}

	void Shoot () {
		Vector3 eyes;
		Vector3 direction = ToPlayer (out eyes).normalized;
		GameObject arrow = Instantiate (Resources.Load ("Prefabs/Sets/arrowRoot"), eyes, Quaternion.identity) as GameObject;
		arrow.transform.LookAt (eyes + direction);
		arrow.GetComponent<Arrow> ().v0 = direction * 30.0f;
		arrow.GetComponent<Arrow> ().origin = this.gameObject;
		shootTime = Time.time + shootPeriod;
	}

	// The 8 cells around a node that are free at body height and within searchRadius of the cell
	// where the search began.
	List<AStarNode> GetNeighbors (AStarNode node) {
		List<AStarNode> neighbors = new List<AStarNode> ();
		for (int x = node.x - 1; x <= node.x + 1; x++) {
			for (int z = node.z - 1; z <= node.z + 1; z++) {
				bool inside = Mathf.Abs (x - searchOrigin.x) <= searchRadius && Mathf.Abs (z - searchOrigin.z) <= searchRadius;
				if ((x != node.x || z != node.z) && inside
					&& !Physics.CheckSphere (new Vector3 (x, transform.position.y + bodyHeight, z), bodyRadius, ~playerMask)) {
					neighbors.Add (new AStarNode (x, 0, z));
				}
			}
		}
		return neighbors;
	}

	void FindPath () {
		searchOrigin = new AStarNode (Mathf.RoundToInt (transform.position.x), 0, Mathf.RoundToInt (transform.position.z));
		// The guard's own box must not block the cells around it.
		collider.enabled = false;
		if (!new AStar (GetNeighbors).FindPath (searchOrigin.x, 0, searchOrigin.z,
			Mathf.RoundToInt (lastSeenPosition.x), 0, Mathf.RoundToInt (lastSeenPosition.z), out path)) {
			Debug.Log ("No path to the thief");
		}
		collider.enabled = true;
	}

	void Walk () {
		Vector3 step = new Vector3 (path[0].x, transform.position.y, path[0].z) - transform.position;
		if (step.magnitude <= walkSpeed * Time.deltaTime) {
			transform.position += step;
			path.RemoveAt (0);
		} else {
			transform.rotation = Quaternion.LookRotation (step);
			transform.position += step.normalized * walkSpeed * Time.deltaTime;
		}
	}

	void Update () {
		if (Time.time < wakeTime) {
			return;
		}
		bool see = CanSee ();
		if (see) {
			if (!seen) {
				nbTimesSeen++;
			}
			lastSeenPosition = player.transform.position;
			path = null;
			Vector3 toPlayer = lastSeenPosition - transform.position;
			transform.rotation = Quaternion.LookRotation (new Vector3 (toPlayer.x, 0.0f, toPlayer.z));
			if (Time.time >= shootTime) {
				Shoot ();
			}
		} else if (seen) {
			FindPath ();
		} else if (path != null && path.Count > 0) {
			Walk ();
		}
		seen = see;
	}
}
