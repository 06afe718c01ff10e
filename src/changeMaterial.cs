/*
 * On Start, loads the "planches" texture from Resources and sets it as this renderer's main
 * texture.
 */
using UnityEngine;

public class changeMaterial : MonoBehaviour {
	// Main methods
	void Start () {
		Texture2D newTex = (Texture2D)Resources.Load ("Textures/planches");
		if (!newTex)
			Debug.Log ("Pb Texture!");

		renderer.material.SetTexture ("_MainTex", newTex);
	}
	
	void Update () {
	}
}
