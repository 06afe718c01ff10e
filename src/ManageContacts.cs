/*
 * Sword hitbox that puts a touching guard to sleep while the character's animator plays the
 * 009_sword1 clip on layer 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManageContacts : MonoBehaviour {
	
	private Animator 
		animator;
	private List<GameObject>
		touchedEnnemies;
	private GameObject
		topParent;
	
	void Start () {
		// The animator is searched for under the root object, not on this hitbox.
		topParent = transform.root.gameObject;
		animator = topParent.GetComponentInChildren<Animator>();
	}
	
	void Update () {
	}
	
	void OnTriggerStay (Collider other) {
		if(other.gameObject.tag == "Guard") {
			bool sleep = false;
			foreach(AnimationInfo clip in animator.GetCurrentAnimationClipState(0)) {
				if(clip.clip.name == "009_sword1") {
					sleep = true;
				}
			}
			if(sleep) {
				other.gameObject.GetComponent<ia>().SetSleepingState();
			}
		}
	}
}
