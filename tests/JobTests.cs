/*
 * The game's jobs, driven by typed input through the example's scenes: 0 title, 1 tutorial,
 * 2 mission. In the mission the thief starts at the origin facing +z, the treasure stands at
 * (0, 0, 6), the exit pad at (-6, 0, 5), the guard at (10, 0, 10) looking along -x, the climbable
 * wall 3 high over z -8..-6 and the steep slope at x -8, z 11..13.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests {
	/// <summary>
	/// Each read asks the thief found by its Player tag, so it follows the new thief after a
	/// reload.
	/// </summary>
	static MainCharacterControl.State State { get { return Scene.Control.GetState (); } }

	static void Mission () {
		Scenes.Start (2);
		Program.Run ("2");
	}

	/// <summary>
	/// The three clicks share x 400: at y 325 they choose language 1, at y 425 language 0, and both
	/// load level 1, while y 525 quits.
	/// </summary>
	[Fact]
	public void TitleMenuStoresTheLanguageAndLoadsTheNextLevel () {
		Scenes.Start (0);
		Program.Run ("1 click=400,325");
		Assert.Equal (1, PlayerPrefs.GetInt ("Language"));
		Assert.Equal (1, Application.loadedLevel);
		Scenes.Start (0);
		Program.Run ("1 click=400,425");
		Assert.Equal (0, PlayerPrefs.GetInt ("Language"));
		Assert.Equal (1, Application.loadedLevel);
		Assert.False (Application.quit);
		Scenes.Start (0);
		Program.Run ("1 click=400,525");
		Assert.True (Application.quit);
	}

	[Fact]
	public void TheThiefRunsRelativeToTheCamera () {
		Mission ();
		Program.Run ("22 MouseX=1");
		Program.Run ("30");
		Vector3 start = Scene.Thief.transform.position, view = Scene.Camera.forward;
		Program.Run ("25 Vertical=1");
		Vector3 run = Scene.Thief.transform.position - start;
		Assert.InRange (run.magnitude, 1.5f, 2.1f);
		Assert.True (Vector3.Dot (run.normalized, new Vector3 (view.x, 0, view.z).normalized) > 0.99f);
		Assert.Equal (MainCharacterControl.State.Run, State);
	}

	[Fact]
	public void JumpLiftsTheThiefAndHeLands () {
		Mission ();
		Program.Run ("20 Jump");
		Assert.Equal (MainCharacterControl.State.Jump, State);
		Assert.True (Scene.Thief.transform.position.y > 0.5f);
		Program.Run ("50");
		Assert.Equal (MainCharacterControl.State.Run, State);
		Assert.InRange (Scene.Thief.transform.position.y, -0.01f, 0.01f);
	}

	// The thief runs back to the climbable wall and jumps at it.
	static void JumpAtTheWall () {
		// Put at z -3 and facing +z, the thief runs toward -z with Vertical at -1 and meets the
		// wall that covers z -8..-6.
		Mission ();
		Scene.Put (Scene.Thief, 0, 0, -3);
		Program.Run ("20 Vertical=-1");
		Program.Run ("15 Vertical=-1 Jump");
	}

	[Fact]
	public void JumpingAtTheWallClimbsItAndRunningRefillsTheForce () {
		JumpAtTheWall ();
		Assert.Equal (MainCharacterControl.State.Climb, State);
		Program.Run ("10");
		// A yaw of 180 means that the camera looks along -z, at the wall the thief is holding.
		Assert.True (Scene.Control.GetClimbForce () < 20);
		Assert.InRange (Scene.Camera.eulerAngles.y, 179, 181);
		// Climbing up ends on top of the 3-high wall, so the height must lie between 2.95 and 3.25
		// once he runs again.
		Program.Run ("30 Vertical=1");
		Assert.Equal (MainCharacterControl.State.Run, State);
		Assert.InRange (Scene.Thief.transform.position.y, 2.95f, 3.25f);
		float force = Scene.Control.GetClimbForce ();
		Program.Run ("100");
		Assert.True (Scene.Control.GetClimbForce () > force);
	}

	[Fact]
	public void JumpLetsGoOfTheWall () {
		JumpAtTheWall ();
		Program.Run ("5");
		Program.Run ("3 Jump");
		Program.Run ("60");
		Assert.Equal (MainCharacterControl.State.Run, State);
		Assert.InRange (Scene.Thief.transform.position.y, -0.01f, 0.01f);
	}

	[Fact]
	public void TheThiefDropsWhenHisForceRunsOutDuringAMove () {
		JumpAtTheWall ();
		// The loop waits, frame by frame, until the climb force is 0.1 or less; then the sideways
		// move is the first move made without force.
		while (Scene.Control.GetClimbForce () > 0.1f) {
			Program.Run ("1");
		}
		Program.Run ("10 Horizontal=1");
		Program.Run ("60");
		Assert.Equal (MainCharacterControl.State.Run, State);
		Assert.InRange (Scene.Thief.transform.position.y, -0.01f, 0.01f);
	}

	[Fact]
	public void OnTheSteepSlopeTheThiefSlidesThenRuns () {
		Mission ();
		// Put 4 high above the slope at x -8, z 11..13, he slides down, and he runs again only
		// once he is past z 12.5, near the slope's far end.
		Scene.Put (Scene.Thief, -8, 4, 11);
		Program.Run ("10");
		Assert.Equal (MainCharacterControl.State.Slide, State);
		Program.Run ("40");
		Assert.Equal (MainCharacterControl.State.Run, State);
		Assert.True (Scene.Thief.transform.position.z > 12.5f);
	}

	// The guard looks along -x and doesn't see the thief south of it, until it sleeps or not.
	static void GuardSleeps (bool asleep) {
		// (4, 0, 10) lies right in front of the guard, so it sees him unless it sleeps.
		Scene.Put (Scene.Thief, 4, 0, 10);
		Program.Run ("10");
		Assert.Equal (!asleep, Scene.GuardAI.Seen ());
	}

	[Fact]
	public void ASleepArrowPutsTheGuardToSleep () {
		Mission ();
		// From (10, 0, 4), 6 units south of the guard, the thief waits 30 frames, tilts the view
		// down with MouseY and shoots with Fire1; the arrow count goes from 200 to 199.
		Scene.Put (Scene.Thief, 10, 0, 4);
		Program.Run ("30");
		Program.Run ("2 MouseY=-1");
		Program.Run ("5 Fire1");
		Program.Run ("15");
		Assert.Equal (199, Scene.Control.GetArrowNumber ());
		GuardSleeps (true);
	}

	[Fact]
	public void TheSwordPutsATouchingGuardToSleep () {
		Mission ();
		// At z 8.8 the thief stands 1.2 units from the guard, close enough for Fire2 to strike;
		// the thief's animator must be playing 009_sword1.
		Scene.Put (Scene.Thief, 10, 0, 8.8f);
		Program.Run ("5");
		Program.Run ("3 Fire2");
		Assert.Equal ("009_sword1", Scene.Thief.GetComponentInChildren<Animator> ().GetCurrentAnimationClipState (0)[0].clip.name);
		GuardSleeps (true);
	}

	[Fact]
	public void TheSwordHitboxWithoutASlashLeavesTheGuardAwake () {
		Mission ();
		// Standing at the same spot for 8 frames without Fire2 must leave the guard awake.
		Scene.Put (Scene.Thief, 10, 0, 8.8f);
		Program.Run ("8");
		GuardSleeps (false);
	}

	[Fact]
	public void TheTreasureThenTheExitFinishTheMission () {
		Mission ();
		// The exit pad at (-6, 0, 5) gives no exit while the treasure is still missing.
		Scene.Put (Scene.Thief, -6, 0.3f, 5);
		Program.Run ("20");
		Assert.False (Scene.Manager.GetExitOK ());
		Scene.Put (Scene.Thief, 0, 0, 0);
		Program.Run ("30");
		// From the origin and facing +z, 80 frames of Vertical reach the treasure at (0, 0, 6);
		// then 80 frames of Horizontal at -1 carry him toward -x to the exit pad.
		Program.Run ("80 Vertical=1");
		Assert.True (Scene.Manager.GetGoalOK ());
		Assert.Contains ("Tresor trouve! Va vers la sortie bleue", Scene.Texts);
		Program.Run ("80 Horizontal=-1");
		// Skipping the first text, the next four are the end screen, with the finish time, the
		// time the treasure was found and the one time the guard saw him; the game stops, as
		// timeScale is 0, until the click at (400, 340) loads level 0.
		Assert.Equal (new[] { "Bravo", "Fini en 0 mn 3 s", "Tresor trouve en 0 mn 2 s", "Vu 1 fois" }, Scene.Texts.Skip (1).Take (4));
		Assert.Equal (0, Time.timeScale);
		Program.Run ("1 click=400,340");
		Assert.Equal (0, Application.loadedLevel);
	}

	[Fact]
	public void EscapePausesAndLifeZeroFails () {
		Mission ();
		Assert.Contains ("Objectif : Cherche le tresor", Scene.Texts);
		Assert.Contains ("Fleches 200", Scene.Texts);
		Program.Run ("1 Escape");
		Assert.Equal (0, Time.timeScale);
		Assert.Contains ("Echap: afficher/quitter ce menu", Scene.Texts);
		// A frame without Escape comes between the two presses of Escape; the second one leaves
		// the menu, and timeScale is back at 1.
		Program.Run ("1");
		Program.Run ("1 Escape");
		Assert.Equal (1, Time.timeScale);
		GameObject thief = Scene.Thief;
		// The life starts at 10 (one arrow leaves 9), so 10 damage ends the mission; the click at
		// (400, 280) reloads level 2 with a new thief object.
		Scene.Control.Damage (10);
		Program.Run ("2");
		Assert.Contains ("Echec !", Scene.Texts);
		Program.Run ("1 click=400,280");
		Assert.NotSame (thief, Scene.Thief);
		Assert.Equal (2, Application.loadedLevel);
	}

	[Fact]
	public void HUDManagerDrawsItsPartsWhenSwitchedOn () {
		Scenes.Start (1);
		Program.Run ("2");
		Assert.Contains (GUI.drawn, e => e.text == "Fleches 200" && e.style == "Hud");
		Scene.Control.Damage (5);
		HUDManager hud = Scene.Manager.GetComponent<HUDManager> ();
		// With the climb and equipment parts switched off, only the life bar stays: it is 75 wide
		// after 5 damage, and the force text and the arrow text are gone.
		hud.enableClimbDisplay = hud.enableEquipmentDisplay = false;
		Program.Run ("1");
		Assert.Equal (75, GUI.drawn.Single (e => e.text == "life").rect.width);
		Assert.DoesNotContain ("force", Scene.Texts);
		Assert.DoesNotContain ("Fleches 200", Scene.Texts);
	}

	[Fact]
	public void TheCameraOrbitsClampsItsPitchAndStaysBeforeWalls () {
		Mission ();
		Program.Run ("30");
		Program.Run ("10 MouseX=1");
		Program.Run ("30");
		// 10 frames of MouseX give a yaw of 39..41 degrees; 50 frames of MouseY downward are
		// clamped to a pitch of 75..80.5 degrees.
		Assert.InRange (Scene.Camera.eulerAngles.y, 39, 41);
		Program.Run ("50 MouseY=-1");
		Program.Run ("30");
		Assert.InRange (Scene.Camera.eulerAngles.x, 75, 80.5f);
		// F1 writes the path of a screenshot, named by date and time, to the console.
		Assert.Matches (@"Screenshot: D:\\tmp\\screenshots\\\d{8}_\d{6}\.png", Scene.Output ("1 F1"));
		// At z -4.5 the thief stands 1.5 units in front of the wall that ends at z -6, so the
		// camera, tilted the other way, must stay in front of that face.
		Scene.Put (Scene.Thief, 0, 0, -4.5f);
		Program.Run ("50 MouseY=1");
		Assert.True (Scene.Camera.position.z > -6);
	}

	[Fact]
	public void TheTutorialDialogSpeaksTheChosenLanguage () {
		PlayerPrefs.SetInt ("Language", 0);
		Scenes.Start (1);
		Program.Run ("1");
		Assert.Equal (GameManager.GameState.Dialog, Scene.Manager.GetGameState ());
		Assert.Equal (new[] { "", "Instructor", "Maitre", "Bienvenue, jeune voleur. Appuie sur le bouton d action pour continuer." }, Scene.Texts.Skip (5));
		// The language is read again for each page: the first page is French and the second, after
		// the switch to 1, is English.
		PlayerPrefs.SetInt ("Language", 1);
		Program.Run ("1 Fire1");
		Program.Run ("1");
		Assert.Equal (new[] { "Master", "Look at the target for three seconds with the mouse." }, Scene.Texts.Skip (7));
		Program.Run ("1 Fire1");
		Assert.Equal (GameManager.GameState.Play, Scene.Manager.GetGameState ());
		// When the dialog ends, play begins, the instructor moves to (-15, 0, 22.5) and zenSmoke
		// is there.
		Assert.Equal (new Vector3 (-15, 0, 22.5f), GameObject.Find ("instructorRoot").transform.position);
		Assert.NotNull (GameObject.Find ("zenSmoke"));
	}

	static TutorialManager Tutorial (TutorialManager.TutorialState state) {
		PlayerPrefs.SetInt ("Language", 1);
		Scenes.Start (1);
		TutorialManager tutorial = GameObject.Find ("tutorial").GetComponent<TutorialManager> ();
		// The state is set before any frame runs, so the tutorial starts at that step.
		tutorial.tutorialState = state;
		return tutorial;
	}

	static void EndDialog () {
		// Fire1 ends the first page, an empty frame comes between the presses, and the second
		// Fire1 ends the second page.
		Program.Run ("1 Fire1");
		Program.Run ("1");
		Program.Run ("1 Fire1");
	}

	[Fact]
	public void LookingAtTheTargetThreeSecondsLeadsToTheMission () {
		Tutorial (TutorialManager.TutorialState.See);
		EndDialog ();
		Program.Run ("22 MouseX=1");
		// After 22 frames of turning toward the target, 100 frames are not enough and 200 are.
		Program.Run ("100");
		Assert.DoesNotContain ("Well done! On to the mission.", Scene.Texts);
		Program.Run ("100");
		Assert.Contains ("Well done! On to the mission.", Scene.Texts);
		Program.Run ("1 Fire1");
		Assert.Equal (2, Application.loadedLevel);
	}

	[Fact]
	public void RunAndSeeFailsWhenTheTargetLeavesTheView () {
		TutorialManager tutorial = Tutorial (TutorialManager.TutorialState.RunAndSee);
		Scene.Put (tutorial.target.gameObject, 0, 0, 8);
		EndDialog ();
		Program.Run ("20");
		Assert.Equal (GameManager.GameState.Play, Scene.Manager.GetGameState ());
		// With the target put at (0, 0, 8), 20 frames of MouseX turn it out of view and the step
		// fails; Fire1 restarts the scene, so tutorial finds a new TutorialManager.
		Program.Run ("20 MouseX=1");
		Assert.Contains ("Failed! Try again.", Scene.Texts);
		Program.Run ("1 Fire1");
		Assert.NotSame (tutorial, GameObject.Find ("tutorial").GetComponent<TutorialManager> ());
	}

	[Theory]
	[InlineData (TutorialManager.TutorialState.RunStraight)]
	[InlineData (TutorialManager.TutorialState.Jump)]
	[InlineData (TutorialManager.TutorialState.Climb)]
	public void ReachingTheTargetPlaysWellDone (TutorialManager.TutorialState state) {
		TutorialManager tutorial = Tutorial (state);
		EndDialog ();
		Program.Run ("5");
		Assert.DoesNotContain ("Well done! On to the mission.", Scene.Texts);
		// The target's collider is switched off before the thief is put at (8, 0, 0.5), and 2
		// frames must then be enough for the well done text.
		tutorial.target.collider.enabled = false;
		Scene.Put (Scene.Thief, 8, 0, 0.5f);
		Program.Run ("2");
		Assert.Contains ("Well done! On to the mission.", Scene.Texts);
	}
}
