/*
 * Stand-in of the Unity engine, which can't run here: the frame loop and the engine's static
 * services (Application, Time, Input, Screen, PlayerPrefs, Random, Debug, Resources). Engine is
 * the stand-in's own addition for the host: RunFrame runs one frame of 0.02 s of game time times
 * Time.timeScale. The host registers the scenes in Application.scenes and sets Input.axes,
 * Input.held and GUI.click before a frame; it reads GUI.drawn and Application.quit after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Engine {
		internal static bool loading;
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>> ();

		public static void RunFrame () {
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			if (Time.timeScale > 0.0f) {
				Call ("FixedUpdate");
				Physics.Step ();
			}
			Call ("Update");
			Call ("LateUpdate");
			GUI.drawn.Clear ();
			GUI.skin = new GUISkin ();
			Call ("OnGUI");
			GUI.click = null;
			Input.last = new HashSet<string> (Input.held);
			foreach (KeyValuePair<Object, float> d in destroys.ToList ()) {
				if (d.Value <= Time.time) {
					destroys.Remove (d);
					d.Key.Kill ();
				}
			}
			Application.LoadPending ();
		}

		// Start runs before a behaviour's first update, for all those that have not started yet.
		static void Call (string message) {
			List<MonoBehaviour> behaviours = GameObject.All<MonoBehaviour> ();
			foreach (MonoBehaviour b in behaviours.Where (b => !b.started)) {
				b.started = true;
				b.Send ("Start");
			}
			foreach (MonoBehaviour b in behaviours) {
				b.Send (message);
			}
		}
	}

	public static class Application {
		public static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>> ();
		public static int loadedLevel;
		public static bool quit;
		static int pending = -1;

		public static int levelCount { get { return scenes.Count; } }

		public static void LoadLevel (int index) {
			pending = index;
		}

		public static void LoadLevel (string name) {
			pending = scenes.FindIndex (s => s.Key == name);
		}

		// Destroys every object, builds the scene, then wakes what the builder made.
		internal static void LoadPending () {
			if (pending < 0) {
				return;
			}
			foreach (GameObject g in GameObject.all.ToList ()) {
				g.Kill ();
			}
			loadedLevel = pending;
			pending = -1;
			Engine.loading = true;
			scenes[loadedLevel].Value ();
			Engine.loading = false;
			foreach (GameObject g in GameObject.all.ToList ()) {
				foreach (Component c in g.components.ToList ()) {
					c.Send ("Awake");
				}
			}
		}

		public static void Quit () {
			quit = true;
		}

		public static void CaptureScreenshot (string filename) {
			Console.WriteLine ("Screenshot: " + filename);
		}
	}

	public static class Time {
		public static float time, deltaTime;
		public static float timeScale = 1.0f;
	}

	public enum KeyCode {
		Escape, F1
	}

	public static class Input {
		public static Dictionary<string, float> axes = new Dictionary<string, float> ();
		public static HashSet<string> held = new HashSet<string> ();
		internal static HashSet<string> last = new HashSet<string> ();

		public static float GetAxis (string axisName) {
			float v;
			return axes.TryGetValue (axisName, out v) ? v : 0.0f;
		}

		public static float GetAxisRaw (string axisName) {
			return GetAxis (axisName);
		}

		public static bool GetButton (string buttonName) {
			return held.Contains (buttonName);
		}

		public static bool GetButtonDown (string buttonName) {
			return held.Contains (buttonName) && !last.Contains (buttonName);
		}

		public static bool GetButtonUp (string buttonName) {
			return !held.Contains (buttonName) && last.Contains (buttonName);
		}

		public static bool GetKeyDown (KeyCode key) {
			return GetButtonDown (key.ToString ());
		}
	}

	public static class Screen {
		public static int width = 800, height = 600;
		public static bool lockCursor;
	}

	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new Dictionary<string, int> ();

		public static void SetInt (string key, int value) {
			ints[key] = value;
		}

		public static int GetInt (string key) {
			int v;
			return ints.TryGetValue (key, out v) ? v : 0;
		}

		public static void Save () {
		}
	}

	public static class Random {
		static System.Random random = new System.Random ();

		public static int Range (int min, int max) {
			return random.Next (min, max);
		}

		public static float Range (float min, float max) {
			return min + (float)random.NextDouble () * (max - min);
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}

		public static void DrawRay (Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) {
		}
	}

	public class TextAsset : Object {
		public string text;
	}

	public static class Resources {
		// Reads src/Resources/ as copied beside the program: .txt, .png (a blank placeholder),
		// .guiskin (one custom style name a line) and .prefab (layer, tag, then one component a
		// line: its class name and field=value pairs).
		public static Object Load (string path) {
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName (path);
			if (File.Exists (file + ".txt")) {
				return new TextAsset { name = name, text = File.ReadAllText (file + ".txt") };
			}
			if (File.Exists (file + ".png")) {
				return new Texture2D (1, 1) { name = name };
			}
			if (File.Exists (file + ".guiskin")) {
				return new GUISkin { name = name, customStyles = File.ReadAllLines (file + ".guiskin").Select (s => new GUIStyle { name = s }).ToArray () };
			}
			if (!File.Exists (file + ".prefab")) {
				return null;
			}
			string[] lines = File.ReadAllLines (file + ".prefab");
			GameObject prefab = new GameObject (name, false);
			prefab.layer = LayerMask.NameToLayer (lines[0]);
			prefab.tag = lines[1];
			foreach (string line in lines.Skip (2)) {
				string[] words = line.Split (' ');
				Type type = AppDomain.CurrentDomain.GetAssemblies ().Select (a => a.GetType (words[0]) ?? a.GetType ("UnityEngine." + words[0])).First (t => t != null);
				Component c = prefab.Add (type);
				foreach (string[] pair in words.Skip (1).Select (w => w.Split ('='))) {
					System.Reflection.FieldInfo f = type.GetField (pair[0]);
					float[] v = pair[1].Split (',').Select (s => float.TryParse (s, System.Globalization.CultureInfo.InvariantCulture, out float x) ? x : 0).ToArray ();
					f.SetValue (c, f.FieldType == typeof (bool) ? bool.Parse (pair[1]) : f.FieldType == typeof (Vector3) ? new Vector3 (v[0], v[1], v[2]) : (object)v[0]);
				}
			}
			return prefab;
		}
	}
}
