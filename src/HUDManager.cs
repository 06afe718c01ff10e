/*
 * Draws a texture-based HUD on each GUI pass from values polled from the player's
 * MainCharacterControl, which Start finds by tag. Life and climb force are drawn as a background
 * texture with a fill texture on top, sized by current over max. Inspector flags can hide the
 * force bar and the arrow count.
 */
using UnityEngine;

public class HUDManager : MonoBehaviour {
	// Stats
	public GUISkin skin;
	private MainCharacterControl playerScript;
	public Texture2D lifeTex, forceTex, backgroundTex;
	public bool enableClimbDisplay = true;
	public bool enableEquipmentDisplay = true;

	// Main methods
	void Start () {
		playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<MainCharacterControl>();
	}
	
	void Update () {
	}
	
	void OnGUI() {
		GUI.skin = skin;
		// The assigned skin must define a custom style named "Hud".
		GUIStyle hudStyle = GUI.skin.GetStyle("Hud");

		// Get stats
		float life = playerScript.GetLife();
		float lifeMax = playerScript.GetLifeMax();
		int arrow = playerScript.GetArrowNumber();
		float force = playerScript.GetClimbForce();
		float forceMax = playerScript.GetClimbForceMax();
		
		// Draw HUD
		GUI.DrawTexture(new Rect(20,20,150,12), backgroundTex);
		// For example, a life of 75 out of 100 fills 112.5 of the 150 pixels.
		GUI.DrawTexture(new Rect(20,20,150.0f*life/lifeMax,12), lifeTex);

		if (enableClimbDisplay) {
			GUI.DrawTexture(new Rect(20,40, 90 , 12), backgroundTex);
			GUI.DrawTexture(new Rect(20,40, 90 * force/forceMax, 12), forceTex);
		}
		
		if (enableEquipmentDisplay) {
			GUI.Label(new Rect(20,60,200,70), "Fleches " + arrow, hudStyle);
		}
	}
}
