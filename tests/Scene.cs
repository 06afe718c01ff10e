/*
 * What the tests share: the scene's objects found as the scripts find them, the texts of the last
 * frame's GUI, and the console output of a few frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each property looks its object up again on every read, by tag or through Camera.main, so after a
/// scene reload it gives the new objects and not the old ones.
/// </summary>
static class Scene {
	/// <summary>
	/// If no object has the Player tag, this gives null and Control throws a null reference.
	/// </summary>
	public static GameObject Thief { get { return GameObject.FindGameObjectWithTag ("Player"); } }
	public static MainCharacterControl Control { get { return Thief.GetComponent<MainCharacterControl> (); } }
	public static GameObject Guard { get { return GameObject.FindGameObjectWithTag ("Guard"); } }
	public static ia GuardAI { get { return Guard.GetComponent<ia> (); } }
	public static GameManager Manager { get { return GameObject.FindGameObjectWithTag ("GameManager").GetComponent<GameManager> (); } }
	public static Transform Camera { get { return UnityEngine.Camera.main.transform; } }
	/// <summary>
	/// Only the texts in GUI.drawn are listed, in the order they were drawn, so the tests can pick
	/// them by their position.
	/// </summary>
	public static string[] Texts { get { return GUI.drawn.Select (e => e.text).ToArray (); } }

	public static void Put (GameObject g, float x, float y, float z) {
		g.transform.position = new Vector3 (x, y, z);
	}

	public static GameObject Wall (float x, float z, float width, float depth) {
		GameObject wall = new GameObject ("obstacle");
		// The box is 3 high and centered at y 1.5, so it stands on the ground from y 0 to 3; width
		// runs along x and depth along z.
		wall.transform.position = new Vector3 (x, 1.5f, z);
		wall.AddComponent<BoxCollider> ().size = new Vector3 (width, 3.0f, depth);
		return wall;
	}

	public static string Output (string input) {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter ();
		// The console is sent to the string writer only while the input runs, and is then given
		// back, so the result holds only what those frames wrote.
		Console.SetOut (output);
		Program.Run (input);
		Console.SetOut (console);
		return output.ToString ();
	}
}
