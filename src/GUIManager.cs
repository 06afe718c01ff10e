/*
 * Draws either an in-game HUD or a full-screen pause and end menu with Unity's immediate-mode GUI,
 * choosing between them by displayMenu. Start finds the player and the game manager by tag. Update
 * and OnGUI then poll MainCharacterControl and GameManager every call for life, arrows, climb
 * force, goal and exit state, and timings. Update forces the menu open on death or once the exit
 * is reached, and otherwise lets Escape toggle it. OnGUI pauses or resumes time to match the
 * screen it draws, and its buttons reload the level, load the next one or quit.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour {

	private GameObject player;
	private GameObject gameManager;

	private bool displayMenu;
	
	/// <summary>
	/// This is the fraction of screen height where the aim marker is centred. GUI y grows
	/// downwards, so 0.4 places the marker above the middle of the screen.
	/// </summary>
	private float targetHeightCoeff = 0.4f;

	// Accessor
	public void DisplayMenu() {
		displayMenu = true;
	}

	public void HideMenu() {
		displayMenu = false;
	}

	// Main methods
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
		gameManager = GameObject.FindGameObjectWithTag("GameManager");
		displayMenu = false;
	}
	
	void Update () {	
		float life = player.GetComponent<MainCharacterControl>().GetLife();
		// A dead player or a finished level sets the menu back on every frame, so Escape cannot
		// close it in those states.
		if (life == 0 || gameManager.GetComponent<GameManager>().GetExitOK()) {
			displayMenu = true;
		} else if (Input.GetKeyDown(KeyCode.Escape)) {
			displayMenu = !displayMenu;
		}
	}
	
	private void OnGUI() {
		MainCharacterControl playerControl = player.GetComponent<MainCharacterControl>();
		float life = playerControl.GetLife();
		float lifeMax = playerControl.GetLifeMax();
		int arrow = playerControl.GetArrowNumber();
		float force = playerControl.GetClimbForce();
		float forceMax = playerControl.GetClimbForceMax();

		GameManager gameManagerScript = gameManager.GetComponent<GameManager>();
		bool goal = gameManagerScript.GetGoalOK();
		bool finish = gameManagerScript.GetExitOK();
		float timeStart = gameManagerScript.GetTimeStart();
		float timeGoal = gameManagerScript.GetTimeGoal();
		float timeEnd = gameManagerScript.GetTimeEnd();
		int totalSeen = gameManagerScript.GetTotalSeen();

		// Time.timeScale is set on every GUI call, so the game stays paused exactly as long as
		// displayMenu is true and resumes on the first call after it is cleared.
		if (!displayMenu) {
			// Game infos
			Time.timeScale = 1.0f;
			
			GUI.Box(new Rect(10,10,150,180), string.Empty);
			GUI.Label(new Rect(20,10,130,60), (goal?"Tresor trouve! Va vers la sortie bleue":"Objectif : Cherche le tresor"));
			
			GUI.Label(new Rect(20,70,150,30), "Force");
			// The bar width is 90 pixels times the ratio, e.g. a force of 30 out of 60 gives a
			// 45-pixel bar.
			GUI.Box(new Rect(60,74,90.0f*force/forceMax,12), string.Empty);

			GUI.Label(new Rect(20,100,130,30), "Fleches " + arrow);
			
			GUI.Label(new Rect(20,130,150,30), "Vie");
			GUI.Box(new Rect(60,134,90.0f*life/lifeMax,12), string.Empty);

			GUI.Label(new Rect(20,160,150,30), "Echap Menu/Aide");

			// The marker is a 14-pixel square, offset by 7 to centre it; on a 1080-pixel-high
			// screen its top edge is at 432 - 7 = 425.
			GUI.Box(new Rect(Screen.width/2-7, Screen.height*targetHeightCoeff-7, 14, 14), string.Empty);

		} else {
			// Pause
			Time.timeScale = 0.0f;
			// The cursor is unlocked so the buttons can be clicked. Restart and Next Level lock it
			// again before loading.
			Screen.lockCursor = false;

			int centerWidth = Screen.width/2;
			int centerHeight = Screen.height/2;

			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
			if (goal && finish) {
				// Elapsed seconds are truncated to an integer, e.g. 125.7 s becomes 125, which /60
				// and %60 display as 2 mn 5 s.
				int totalTime = (int)(timeEnd-timeStart);
				int totalTimeGoal = (int)(timeGoal-timeStart);
				GUI.Label(new Rect(centerWidth-100, centerHeight-200, 200, 30), "Bravo");
				GUI.Label(new Rect(centerWidth-100, centerHeight-130, 200, 30), "Fini en " + (totalTime/60) + " mn " + (totalTime%60) + " s");
				GUI.Label(new Rect(centerWidth-100, centerHeight-100, 200, 30), "Tresor trouve en " + (totalTimeGoal/60) + " mn " + (totalTimeGoal%60) + " s");
				GUI.Label(new Rect(centerWidth-100, centerHeight-70, 200, 30), "Vu " + totalSeen + " fois");
			} else {
				if (life==0) GUI.Label(new Rect(centerWidth-100, centerHeight-200, 200, 30), "Echec !");
			}

			if (GUI.Button(new Rect(centerWidth-100,centerHeight-40,200,40),  "Recommencer")) {
				Screen.lockCursor = true;
				Application.LoadLevel(Application.loadedLevel);
			}

			if (goal) {
				// Thanks to the short-circuit, the Next Level button is not even drawn until the
				// exit has been reached.
				if (finish && GUI.Button(new Rect(centerWidth-100,centerHeight+20,200,40), "Niveau Suivant")) {
					Screen.lockCursor = true;
					// The modulo wraps past the last level, e.g. with 4 levels, level index 3
					// loads index 0.
					Application.LoadLevel ((Application.loadedLevel + 1) % Application.levelCount);
				}
			}
			
			if (GUI.Button(new Rect(centerWidth-100,centerHeight+80,200,40),  "Quitter")) {
				Application.Quit();
			}

			// Help display
			GUI.Label(new Rect(10, 10, 300, 30), "Aide");
			GUI.Label(new Rect(10, 70, 300, 30), "QSDZ: se deplacer (par rapport a la camera)");
			GUI.Label(new Rect(10, 100, 300, 30), "Souris: bouger la camera");
			GUI.Label(new Rect(10, 130, 300, 30), "Clic gauche: viser et tirer une fleche somnifere");
			GUI.Label(new Rect(10, 160, 300, 30), "Clic droit: assomer");
			GUI.Label(new Rect(10, 190, 300, 30), "Echap: afficher/quitter ce menu");
		}
	}
}
