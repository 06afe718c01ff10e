/*
 * The scenes that the editor would hold, built in code when they load, in build order: 0 title,
 * 1 tutorial (See), 2 mission. Start registers them and loads one, as the player starts the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Callers can pass 0, 1 or 2 for the title, tutorial or mission scene. LoadLevel only records the
/// index. The RunFrame below builds that scene at the end of the frame and then sends Awake to
/// every component. Start and the first Update come in the next frame.
/// </summary>
public static class Scenes {
	public static void Start (int level) {
		// The list is cleared before adding, so a second call still holds exactly three entries,
		// and indices 0, 1 and 2 keep meaning title, tutorial and mission.
		Application.scenes.Clear ();
		Application.scenes.Add (new KeyValuePair<string, Action> ("title", Title));
		Application.scenes.Add (new KeyValuePair<string, Action> ("tutorial", Tutorial));
		Application.scenes.Add (new KeyValuePair<string, Action> ("mission", Mission));
		// Resets what a previous run may have left. A set quit flag would stop the host loop at
		// once. A timeScale of 0 would make every frame last no time and skip FixedUpdate and the
		// physics step.
		Application.quit = false;
		Time.timeScale = 1.0f;
		Input.axes.Clear ();
		Input.held.Clear ();
		Application.LoadLevel (level);
		Engine.RunFrame ();
	}

	// A box collider whose bottom face lies at the object's pivot.
	static GameObject Box (string name, string tag, Vector3 position, Vector3 size) {
		GameObject box = new GameObject (name);
		box.tag = tag;
		box.transform.position = position;
		BoxCollider collider = box.AddComponent<BoxCollider> ();
		// Raising the centre by half the height puts the bottom face on the pivot. For example,
		// the floor at y = -1 with height 1 spans -1 to 0, so its top face is at y = 0.
		collider.center = new Vector3 (0.0f, size.y / 2, 0.0f);
		collider.size = size;
		return box;
	}

	static Transform Child (Transform parent, string name, Vector3 localPosition) {
		Transform child = new GameObject (name).transform;
		child.parent = parent;
		child.localPosition = localPosition;
		return child;
	}

	static void Title () {
		TitleMenuManager menu = new GameObject ("title").AddComponent<TitleMenuManager> ();
		menu.skin = (GUISkin)Resources.Load ("GUISkins/basicTheme");
		menu.splash = new Texture2D (1, 1) { name = "splash" };
	}

	// The managers, the thief, the camera and a floor, as both game scenes hold them.
	static GameObject Common () {
		GameObject manager = new GameObject ("GameManager");
		manager.tag = "GameManager";
		manager.AddComponent<GameManager> ();
		GameObject control = new GameObject ("ControlManager");
		control.tag = "ControlManager";
		control.AddComponent<ControlManager> ();
		GameObject thief = new GameObject ("thief");
		thief.tag = "Player";
		thief.layer = LayerMask.NameToLayer ("Character");
		thief.AddComponent<CharacterController> ().center = new Vector3 (0.0f, 1.0f, 0.0f);
		thief.AddComponent<MainCharacterControl> ();
		Transform bone = Child (thief.transform, "perso", Vector3.zero);
		// With this table, the stub Animator reports the clip 009_sword1 as current while
		// IsSlaying is set true.
		bone.gameObject.AddComponent<Animator> ().controller["IsSlaying"] = "009_sword1";
		// Builds the chain perso, Armature, root and so on down to lowerArm_r, each bone a child
		// of the one before at zero offset. As long as no bone in the chain is turned, hand_r
		// therefore sits at 0.3, 1.2, 0.3 from the thief's pivot in the thief's own axes.
		foreach (string name in "Armature/root/spine1/spine2/shoulder_r/upperArm_r/lowerArm_r".Split ('/')) {
			bone = Child (bone, name, Vector3.zero);
		}
		Child (bone, "hand_r", new Vector3 (0.3f, 1.2f, 0.3f));
		GameObject camera = new GameObject ("camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera> ();
		camera.AddComponent<MouseCameraControl> ();
		// Spans x and z from -20 to 20 and y from -1 to 0, so characters placed at y = 0 stand on
		// its top face.
		Box ("floor", "Untagged", new Vector3 (0.0f, -1.0f, 0.0f), new Vector3 (40.0f, 1.0f, 40.0f));
		// Returning the GameManager object lets Tutorial and Mission add their own managers to
		// that same object.
		return manager;
	}

	static void Tutorial () {
		HUDManager hud = Common ().AddComponent<HUDManager> ();
		hud.skin = (GUISkin)Resources.Load ("GUISkins/basicTheme");
		hud.lifeTex = new Texture2D (1, 1) { name = "life" };
		hud.forceTex = new Texture2D (1, 1) { name = "force" };
		hud.backgroundTex = new Texture2D (1, 1) { name = "background" };
		new GameObject ("instructorRoot").transform.position = new Vector3 (2.0f, 0.0f, 3.0f);
		GameObject target = Box ("target", "Untagged", new Vector3 (8.0f, 0.0f, 0.0f), new Vector3 (1.0f, 2.0f, 1.0f));
		GameObject tutorial = new GameObject ("tutorial");
		DialogPlayer dialog = tutorial.AddComponent<DialogPlayer> ();
		dialog.dialogFile = (TextAsset)Resources.Load ("Texts/Dialogs/tutorial");
		dialog.localizationFile = (TextAsset)Resources.Load ("Texts/Localization/tutorial");
		tutorial.AddComponent<TutorialManager> ().target = target.transform;
	}

	static void Mission () {
		GameObject manager = Common ();
		manager.AddComponent<GUIManager> ();
		manager.AddComponent<GlobalSettings> ();
		manager.AddComponent<MasterManager> ();
		// A unit cube from y = 0 to 1, centred on x = 0 and z = 6.
		Box ("treasure", "Goal", new Vector3 (0.0f, 0.0f, 6.0f), Vector3.one).AddComponent<Goal> ();
		Box ("exit", "Exit", new Vector3 (-6.0f, 0.0f, 5.0f), new Vector3 (3.0f, 0.2f, 3.0f));
		GameObject guard = Box ("guard", "Guard", new Vector3 (10.0f, 0.0f, 10.0f), new Vector3 (1.0f, 2.0f, 1.0f));
		// A yaw of -90 degrees turns forward (0, 0, 1) into (-1, 0, 0), so the guard at x = 10
		// faces toward smaller x.
		guard.transform.rotation = Quaternion.Euler (0.0f, -90.0f, 0.0f);
		guard.AddComponent<ia> ();
		// Spans x -3 to 3, y 0 to 3 and z -8 to -6.
		Box ("wall", "Climbable", new Vector3 (0.0f, 0.0f, -7.0f), new Vector3 (6.0f, 3.0f, 2.0f));
		Box ("slope", "Untagged", new Vector3 (-8.0f, 2.7f, 11.0f), new Vector3 (4.0f, 0.5f, 6.0f)).transform.rotation = Quaternion.Euler (65.0f, 0.0f, 0.0f);
	}
}
