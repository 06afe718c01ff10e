/*
 * The start: plays Unity's part for the game's scripts on the engine stand-in. It loads scene 0,
 * then reads standard input, one line a span of frames: a count N, then what is held during those
 * N frames (axes as Name=value, MouseX and MouseY for "Mouse X" and "Mouse Y", buttons and keys by
 * name, click=X,Y in GUI coordinates on the first frame). After each line it prints the GUI of the
 * last frame and where the thief and the guards stand. It ends at Application.Quit or at the end
 * of input.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	static void Main () {
		Scenes.Start (0);
		string line;
		while (!Application.quit && (line = Console.ReadLine ()) != null) {
			Run (line);
			foreach (var e in GUI.drawn) {
				Console.WriteLine (e.kind + " " + e.rect + " " + e.text);
			}
			foreach (GameObject g in GameObject.FindGameObjectsWithTag ("Player")) {
				Console.WriteLine ("thief at " + g.transform.position + " " + g.GetComponent<MainCharacterControl> ().GetState ());
			}
			foreach (GameObject g in GameObject.FindGameObjectsWithTag ("Guard")) {
				Console.WriteLine ("guard at " + g.transform.position + (g.GetComponent<ia> ().Seen () ? " seeing the thief" : ""));
			}
		}
	}

	public static void Run (string line) {
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		Input.axes.Clear ();
		Input.held.Clear ();
		for (int i = 1; i < words.Length; i++) {
			string[] pair = words[i].Split ('=');
			if (pair[0] == "click") {
				string[] xy = pair[1].Split (',');
				GUI.click = new Vector3 (float.Parse (xy[0], CultureInfo.InvariantCulture), float.Parse (xy[1], CultureInfo.InvariantCulture), 0);
			} else if (pair.Length == 2) {
				Input.axes[pair[0].Replace ("Mouse", "Mouse ")] = float.Parse (pair[1], CultureInfo.InvariantCulture);
			} else {
				Input.held.Add (pair[0]);
			}
		}
		for (int n = words.Length == 0 ? 0 : int.Parse (words[0]); n > 0 && !Application.quit; n--) {
			Engine.RunFrame ();
		}
	}
}
