/*
 * Stand-in of the Unity engine, which can't run here: the camera with real perspective maths, an
 * animator whose current clip is the one that its controller (a table from a bool parameter to a
 * clip name, set by the scene) names, and components that keep what they are given: no drawing,
 * no sound, no navmesh.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60.0f;

		public static Camera main {
			get {
				GameObject g = GameObject.FindGameObjectWithTag ("MainCamera");
				return g ? g.camera : null;
			}
		}

		// Half the height and half the width of the view at distance 1.
		void View (out float h, out float w) {
			h = Mathf.Tan (fieldOfView * Mathf.Deg2Rad / 2);
			w = h * Screen.width / Screen.height;
		}

		public Vector3 WorldToViewportPoint (Vector3 position) {
			float h, w;
			View (out h, out w);
			Vector3 p = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			return new Vector3 (0.5f + p.x / (p.z * w) / 2, 0.5f + p.y / (p.z * h) / 2, p.z);
		}

		public Ray ScreenPointToRay (Vector3 position) {
			float h, w;
			View (out h, out w);
			Vector3 d = new Vector3 ((2 * position.x / Screen.width - 1) * w, (2 * position.y / Screen.height - 1) * h, 1);
			return new Ray (transform.position, transform.rotation * d);
		}
	}

	public class AnimationClip : Object {
	}

	public struct AnimationInfo {
		public AnimationClip clip;
	}

	public class Animator : Behaviour {
		public Dictionary<string, string> controller = new Dictionary<string, string> ();
		Dictionary<string, object> parameters = new Dictionary<string, object> ();

		public void SetBool (string name, bool value) {
			parameters[name] = value;
		}

		public void SetFloat (string name, float value) {
			parameters[name] = value;
		}

		/// <summary>
		/// Returns at most one clip: the first controller entry whose parameter was last set true.
		/// It returns an empty array when none is set. This differs from Unity, which reports the
		/// clips of the state its state machine is in.
		/// </summary>
		public AnimationInfo[] GetCurrentAnimationClipState (int layerIndex) {
			return controller.Where (c => parameters.ContainsKey (c.Key) && (bool)parameters[c.Key])
				.Select (c => new AnimationInfo { clip = new AnimationClip { name = c.Value } }).Take (1).ToArray ();
		}
	}

	public class Shader : Object {
		/// <summary>
		/// Always gives a new shader with that name, unlike Unity, which returns null for a shader
		/// it cannot find.
		/// </summary>
		public static Shader Find (string name) {
			return new Shader { name = name };
		}
	}

	public class Texture2D : Object {
		public int width, height;

		public Texture2D (int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object {
		public Shader shader;
		Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D> ();

		public Material (Shader shader) {
			this.shader = shader;
		}

		public void SetTexture (string propertyName, Texture2D texture) {
			textures[propertyName] = texture;
		}

		public Texture2D GetTexture (string propertyName) {
			return textures.GetValueOrDefault (propertyName);
		}
	}

	public class Renderer : Component {
		public Material material = new Material (null);
	}

	public class LineRenderer : Renderer {
		public Vector3[] positions = new Vector3[0];
		public Color startColor, endColor;
		public float startWidth, endWidth;

		public void SetVertexCount (int count) {
			Array.Resize (ref positions, count);
		}

		public void SetPosition (int index, Vector3 position) {
			positions[index] = position;
		}

		public void SetColors (Color start, Color end) {
			startColor = start;
			endColor = end;
		}

		public void SetWidth (float start, float end) {
			startWidth = start;
			endWidth = end;
		}
	}

	public class AudioSource : Behaviour {
		public bool isPlaying;
		public float pan, volume = 1.0f;

		/// <summary>
		/// In this stub isPlaying stays true from then on; in Unity it turns false when the clip
		/// ends.
		/// </summary>
		public void Play () {
			isPlaying = true;
		}
	}

	public class NavMeshAgent : Behaviour {
		/// <summary>
		/// Only stores the destination; unlike Unity, no agent moves toward it.
		/// </summary>
		public Vector3 destination;
	}

	public static class Gizmos {
		public static Color color;

		public static void DrawWireSphere (Vector3 center, float radius) {
		}
	}

	public enum ScaleMode {
		StretchToFill, ScaleToFit
	}

	public enum TextAnchor {
		UpperLeft, UpperRight
	}

	public class GUIStyleState {
		public Color textColor;
	}

	public class GUIStyle {
		public string name = "";
		public GUIStyleState normal = new GUIStyleState ();
		public TextAnchor alignment;
	}

	public class GUISkin : Object {
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle GetStyle (string styleName) {
			return customStyles.FirstOrDefault (s => s.name == styleName);
		}
	}

	// Each call of a frame's OnGUI is kept in drawn (kind, rect, text, style); a button returns
	// true when the host's click of that frame lies inside it.
	public static class GUI {
		public static GUISkin skin;
		public static List<(string kind, Rect rect, string text, string style)> drawn = new List<(string, Rect, string, string)> ();
		public static Vector3? click;

		public static void Label (Rect position, string text, GUIStyle style = null) {
			drawn.Add (("Label", position, text, style == null ? null : style.name));
		}

		public static void Box (Rect position, string text) {
			drawn.Add (("Box", position, text, null));
		}

		public static bool Button (Rect position, string text) {
			drawn.Add (("Button", position, text, null));
			return click.HasValue && position.Contains (click.Value);
		}

		public static void DrawTexture (Rect position, Texture2D image, ScaleMode scaleMode = ScaleMode.StretchToFill) {
			drawn.Add (("DrawTexture", position, image ? image.name : null, null));
		}
	}
}
