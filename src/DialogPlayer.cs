/*
 * Plays a dialogue loaded from text assets. Awake parses the dialog and two localization tables,
 * Start loads an avatar for each character, and Play puts the game into dialog state at a start
 * key. Each Action1 press in that state runs the current line's action and moves to the next line;
 * at the end, play resumes and nbQuit goes up. OnGUI draws the box, the avatar, the speaker's name
 * and the line.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DialogPlayer : MonoBehaviour {
	public delegate void Callback(Dialog d);

	public TextAsset
		dialogFile, localizationFile;
	private Localization
		localization, globalLocalization;
	private Dialog
		dialog;
	private int
		nbQuit;
	private Dictionary<string, Texture2D>
		avatars = new Dictionary<string, Texture2D>();
	private GameManager
		gameManager;
	private ControlManager
		controlManager;
	private Callback
		callback;
	private GUISkin
		skin;

	public void Play () {
		Play(string.Empty);
	}

	public void Play (string startKey) {
		dialog.SetCurrentKey(startKey);
		gameManager.SetDialogGameState();
	}

	/// <summary>
	/// Number of times the dialog has run to its end and handed control back to play.
	/// </summary>
	public int GetNbQuit () {
		return nbQuit;
	}

	public void SetCallback (Callback c) {
		callback = c;
	}

	public Dialog GetDialog () {
		return dialog;
	}

	void Awake () {
		localization = new Localization();
		localization.LoadFromString(localizationFile.text);

		globalLocalization = new Localization();
		globalLocalization.LoadFromString(((TextAsset)Resources.Load("Texts/Localization/globalLocalization")).text);

		dialog = new Dialog();
		dialog.LoadFromString(dialogFile.text);

		// Objects tagged GameManager and ControlManager must exist when Awake runs.
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		controlManager = GameObject.FindGameObjectWithTag("ControlManager").GetComponent<ControlManager>();
	}

	// Use this for initialization
	void Start () {
		skin = (GUISkin)Resources.Load("GUISkins/basicTheme");

		List<string> chars = dialog.GetAllCharacterKeys();
		foreach (string c in chars) {
			// Avatars are loaded from Resources by character key; a missing texture is stored as
			// null, which OnGUI checks before drawing.
			avatars.Add(c, (Texture2D)Resources.Load("Textures/Avatars/" + c));
		}
	}

	private void ParseAction () {
		string act = dialog.GetAction();

		Debug.Log("action : " + act);

		// The action is split on spaces, e.g. "LoadLevel Forest" loads the scene named Forest; any
		// other first word goes to the callback if one is set.
		string[] parse = act.Split(new char[]{' '});
		if(parse[0] == "LoadLevel") {
			Application.LoadLevel(parse[1]);
		}
		else if (parse[0] == "ResetLevel") {
			Application.LoadLevel(Application.loadedLevel);
		}
		else if(parse[0] == "LoadNextLevel") {
			Application.LoadLevel(Application.loadedLevel+1);
		}
		else if (parse[0] == "QuitGame") {
			Application.Quit();
		}
		else {
			if(callback != null) {
				callback(dialog);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(gameManager.GetGameState() == GameManager.GameState.Dialog && controlManager.GetAction1ButtonDown()) {
			// The current line's action runs before Next moves on, so it belongs to the line the
			// player just read.
			ParseAction();
			if(!dialog.Next()) {
				gameManager.SetPlayGameState();
				nbQuit++;
			}
		}
	}

	private string ParseLine(string line) {
		int pos = line.IndexOf('$');
		return line;
	}

	void OnGUI () {
		if(gameManager.GetGameState() == GameManager.GameState.Dialog) {
			GUI.skin = skin;
			// the box
			Rect bgRect = new Rect(20,2*Screen.height/3,Screen.width-40,Screen.height/3-20);		
			// the whole text
			Rect txtRect = new Rect(Screen.width/4, 2*Screen.height/3+80, 3*Screen.width/4, Screen.height/3-80);
			// the sub title ^^
			Rect titleRect = new Rect(Screen.width/4,2*Screen.height/3,3*Screen.width/4,Screen.height/3);

			GUI.Box(bgRect, "");

			if(avatars[dialog.GetCharacter()] != null) {
				Rect avRect = new Rect(20,2*Screen.height/3+20, Screen.width/4-20, Screen.height/3-40);
				GUI.DrawTexture(avRect, avatars[dialog.GetCharacter()], ScaleMode.StretchToFill);
			}

			// The speaker name and the line text are both looked up by key in the language stored
			// under the Language preference.
			string title = globalLocalization.GetLine(dialog.GetCharacter(), PlayerPrefs.GetInt("Language"));
			skin.label.normal.textColor = Color.yellow;
			GUI.Label(titleRect, title);
			skin.label.normal.textColor = Color.white;

			string txt = localization.GetLine(dialog.GetLineKey(), PlayerPrefs.GetInt("Language"));
			GUI.Label(txtRect, txt);
		}
	}
}
