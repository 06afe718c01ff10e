/*
 * The small scripts, each doing what its header says, the A* search, and the rules of the dialog
 * and localization tables.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScriptTests {
	/// <summary>
	/// Each test that calls this first runs Scenes.Start (0) and then gets a fresh object named
	/// "object" that carries the requested component.
	/// </summary>
	static T Add<T> () where T : Component {
		Scenes.Start (0);
		return new GameObject ("object").AddComponent<T> ();
	}

	[Fact]
	public void DelayedKillDestroysItsObjectAfterItsDelay () {
		DelayedKill kill = Add<DelayedKill> ();
		kill.delay = 0.5f;
		Program.Run ("24");
		// The object's implicit bool conversion in Unity is false once it has been destroyed, so
		// these two asserts show it is still alive after the first run and gone after the second.
		Assert.True (kill.gameObject);
		Program.Run ("3");
		Assert.False (kill.gameObject);
	}

	[Fact]
	public void TestReplacesPlaneChildrenWithFloorTiles () {
		Test test = Add<Test> ();
		GameObject plane = new GameObject ("Plane_1"), cube = new GameObject ("Cube_1");
		// Both objects sit under the script's object, but only the one named like a plane is
		// expected to be removed.
		plane.transform.parent = cube.transform.parent = test.transform;
		Scene.Put (plane, 3, 0, 4);
		Program.Run ("1");
		Assert.False (plane);
		Assert.True (cube);
		// The new tile is found by its name, sol1, and must take the removed plane's position.
		Assert.Equal (new Vector3 (3, 0, 4), GameObject.Find ("sol1").transform.position);
	}

	[Fact]
	public void LevelLoaderLogsEachLine () {
		Add<LevelLoader> ().levelText = new TextAsset { text = "first\nsecond" };
		// Carriage returns are stripped so the check passes whatever line ending the log uses;
		// each text line must be followed by a newline.
		Assert.Equal ("first\nsecond\n", Scene.Output ("1").Replace ("\r", ""));
	}

	[Fact]
	public void FreeCameraControlMovesAlongItsFacing () {
		FreeCameraControl free = Add<FreeCameraControl> ();
		// A 90° turn about y points the object's forward axis along +x, so forward input should
		// move it only along x, to within 0.01 of (4, 0, 0).
		free.transform.rotation = Quaternion.Euler (0, 90, 0);
		Program.Run ("10 Vertical=1");
		Assert.True (Vector3.Distance (new Vector3 (4, 0, 0), free.transform.position) < 0.01f);
	}

	[Fact]
	public void AgentSetsItsDestination () {
		Agent agent = Add<Agent> ();
		NavMeshAgent nav = agent.gameObject.AddComponent<NavMeshAgent> ();
		agent.dest = new GameObject ("dest").transform;
		Scene.Put (agent.dest.gameObject, 1, 2, 3);
		Program.Run ("1");
		Assert.Equal (new Vector3 (1, 2, 3), nav.destination);
	}

	[Theory]
	[InlineData (typeof (Bird))]
	[InlineData (typeof (RandomSoundPlay))]
	public void SoundsStartAtRandomWithAQuietVolume (System.Type script) {
		AudioSource audio = Add<AudioSource> ();
		// The component type arrives as a theory parameter, so the generic AddComponent is built
		// and invoked through reflection.
		typeof (GameObject).GetMethod ("AddComponent").MakeGenericMethod (script).Invoke (audio.gameObject, null);
		// Playback starts at a random moment, so frames run until the sound plays or 20000 frames
		// pass, and the next assert fails in the second case.
		for (int i = 0; i < 20000 && !audio.isPlaying; i++) {
			Engine.RunFrame ();
		}
		Assert.True (audio.isPlaying);
		Assert.InRange (audio.pan, -1, 1);
		Assert.InRange (audio.volume, 0, 0.2f);
	}

	[Fact]
	public void GlobalSettingsLocksTheCursorAndRestoresTime () {
		Add<GlobalSettings> ();
		Screen.lockCursor = false;
		Time.timeScale = 0;
		Program.Run ("1");
		Assert.True (Screen.lockCursor);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void MasterManagerDrawsItsLabel () {
		Add<MasterManager> ();
		Program.Run ("1");
		Assert.Contains ("Game still in development. ALT+F4 to Quit.", Scene.Texts);
	}

	[Fact]
	public void DebugBoxFallsAndStopsOnTheFloor () {
		CharacterController box = Add<CharacterController> ();
		Scene.Put (box.gameObject, 0, 5, 0);
		box.gameObject.AddComponent<debug> ();
		Scene.Wall (0, 0, 10, 10).transform.position = new Vector3 (0, -1.5f, 0);
		Program.Run ("150");
		Assert.True (box.isGrounded);
		Assert.InRange (box.transform.position.y, 0.95f, 1.0f);
	}

	[Fact]
	public void ChangeMaterialSetsItsTexture () {
		Renderer renderer = Add<Renderer> ();
		renderer.gameObject.AddComponent<changeMaterial> ();
		Program.Run ("1");
		Assert.Equal ("planches", renderer.material.GetTexture ("_MainTex").name);
	}

	[Fact]
	public void Debug2Logs () {
		Add<Debug2> ();
		Assert.Equal ("youpi", Scene.Output ("1").Trim ());
	}

	/// <summary>
	/// The grid is 3×3 over x and z with four neighbours per cell. A cell is removed when its x is
	/// listed and its z is at most the list length minus one. Grid (1) removes only (1, 0), while
	/// Grid (1, 1, 1) removes the whole column x = 1, so (2, 0) cannot be reached.
	/// </summary>
	static AStar Grid (params int[] blockedX) {
		return new AStar (n => new[] { new AStarNode (n.x + 1, 0, n.z), new AStarNode (n.x - 1, 0, n.z), new AStarNode (n.x, 0, n.z + 1), new AStarNode (n.x, 0, n.z - 1) }
			.Where (c => c.x >= 0 && c.x <= 2 && c.z >= 0 && c.z <= 2 && !(blockedX.Contains (c.x) && c.z <= blockedX.Length - 1)).ToList ());
	}

	[Fact]
	public void AStarGoesAroundABlockedCellOrFindsNoPath () {
		List<AStarNode> path;
		Assert.True (Grid (1).FindPath (0, 0, 0, 2, 0, 0, out path));
		Assert.Equal (new[] { "0 0", "0 1", "1 1", "2 1", "2 0" }, path.Select (n => n.x + " " + n.z));
		Assert.False (Grid (1, 1, 1).FindPath (0, 0, 0, 2, 0, 0, out path));
		// A failed search leaves the out path null rather than empty.
		Assert.Null (path);
		// The cell (0, 3) is first reached from (1, 0), then more cheaply from (0, 2), each time as a new object.
		AStar graph = new AStar (n => (n.x + n.y == 0 ? new[] { new AStarNode (1, 0, 0), new AStarNode (0, 2, 0) }
			: n.y == 3 ? new[] { new AStarNode (10, 0, 0) } : new[] { new AStarNode (0, 3, 0) }).ToList ());
		Assert.True (graph.FindPath (0, 0, 0, 10, 0, 0, out path));
		Assert.Equal (new[] { "0 0", "0 2", "0 3", "10 0" }, path.Select (n => n.x + " " + n.y));
	}

	[Fact]
	public void DialogAndLocalizationReadTheirTables () {
		Dialog dialog = new Dialog ();
		// The tables are tab-separated with a header row. The Next column names the following
		// row's key, and this table gives the second row a non-empty Last cell.
		dialog.LoadFromString ("Key\tCharacter\tLine\tNext\tLast\tAction\nhello\tBob\tL1\tbye\t\t\nbye\tAnn\tL2\t\tx\tQuitGame\n");
		Assert.Equal (new[] { "Bob", "Ann" }, dialog.GetAllCharacterKeys ());
		Assert.Equal ("hello", dialog.GetCurrentKey ());
		Assert.Equal ("L1", dialog.GetLineKey ());
		Assert.False (dialog.IsLastDialog ());
		Assert.True (dialog.Next ());
		Assert.Equal ("Ann", dialog.GetCharacter ());
		Assert.Equal ("QuitGame", dialog.GetAction ());
		// Next returns false on a row with no Next key, and the current key goes back to the first
		// row.
		Assert.False (dialog.Next ());
		Assert.Equal ("hello", dialog.GetCurrentKey ());
		Localization localization = new Localization ();
		localization.LoadFromString ("Key\tFR\tEN\nk1\tun\tone\nk2\tdeux\ttwo\n\n");
		Assert.Equal ("deux", localization.GetLine ("k2", 0));
		// GetNextLine keeps its own row cursor apart from the language column. The first call
		// returns k1 in EN (index 1), and the second returns k2 in FR (index 0).
		Assert.Equal ("one", localization.GetNextLine (1));
		Assert.Equal ("deux", localization.GetNextLine (0));
	}
}
