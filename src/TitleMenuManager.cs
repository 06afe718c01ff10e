/*
 * Draws the title screen: a splash image, a title label and three buttons. Either play button
 * stores a language choice in PlayerPrefs under "Language" (1 for EN, 0 for FR) and loads the next
 * level index. Quit closes the application.
 */
using UnityEngine;

public class TitleMenuManager : MonoBehaviour {
	public Texture2D splash;
	public GUISkin skin;
	
	void Start () {
	}
	
	void Update () {
	}

	private void OnGUI() {
		GUI.skin = skin;
		
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), splash, ScaleMode.ScaleToFit);

		// customStyles[1] requires the assigned skin to define at least two custom styles.
		GUI.Label(new Rect(Screen.width/8, Screen.height/8, Screen.width/2, Screen.height/3), "World of Thieves", skin.customStyles[1]);

		if (GUI.Button(new Rect(Screen.width/2-100,Screen.height/2,200,50), "Play (EN)")) {
			PlayerPrefs.SetInt("Language", 1);
			PlayerPrefs.Save();
			Application.LoadLevel(Application.loadedLevel+1);
		}
		
		if (GUI.Button(new Rect(Screen.width/2-100,Screen.height/2+100,200,50), "Jouer (FR)")) {
			PlayerPrefs.SetInt("Language", 0);
			PlayerPrefs.Save();
			Application.LoadLevel(Application.loadedLevel+1);
		}

		if (GUI.Button(new Rect(Screen.width/2-100,Screen.height/2+200,200,50), "Quit")) {
			Application.Quit();
		}
	}
}
