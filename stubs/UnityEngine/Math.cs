/*
 * Stand-in of the Unity engine, which can't run here: the maths types (Vector3, Quaternion,
 * Mathf, Color, Rect, Ray, LayerMask) with the members that the game calls, giving real results.
 * Rotations follow the engine's conventions: Euler applies z, then x, then y, and a positive x
 * angle pitches forward down.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }

		/// <summary>
		/// Any index other than 0 or 1 reads or writes z here. Unity instead throws
		/// IndexOutOfRangeException for any index outside 0 to 2.
		/// </summary>
		public float this [int i] {
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt (sqrMagnitude); } }
		public Vector3 normalized { get { Vector3 v = this; v.Normalize (); return v; } }

		public void Normalize () {
			float m = magnitude;
			this = m > 1e-5f ? this / m : zero;
		}

		public void Set (float x, float y, float z) {
			this = new Vector3 (x, y, z);
		}

		public static float Dot (Vector3 a, Vector3 b) {
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Cross (Vector3 a, Vector3 b) {
			return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static float Distance (Vector3 a, Vector3 b) {
			return (a - b).magnitude;
		}

		/// <summary>
		/// With a zero vector, normalized gives zero, the dot is 0 and the result is 90 degrees.
		/// Unity instead returns 0 when either vector is near zero.
		/// </summary>
		public static float Angle (Vector3 from, Vector3 to) {
			float d = Dot (from.normalized, to.normalized);
			return (float)Math.Acos (Math.Clamp (d, -1.0f, 1.0f)) * Mathf.Rad2Deg;
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			return a + (b - a) * Mathf.Clamp (t, 0.0f, 1.0f);
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return a * d; }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals (object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode () { return x.GetHashCode () ^ y.GetHashCode () ^ z.GetHashCode (); }

		public override string ToString () { return ToString ("F1"); }
		public string ToString (string format) {
			return "(" + x.ToString (format) + ", " + y.ToString (format) + ", " + z.ToString (format) + ")";
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static Quaternion Euler (float x, float y, float z) {
			return Axis (1, y) * Axis (0, x) * Axis (2, z);
		}

		static Quaternion Axis (int axis, float degrees) {
			float a = degrees * Mathf.Deg2Rad / 2;
			Quaternion q = new Quaternion (0, 0, 0, (float)Math.Cos (a));
			if (axis == 0) q.x = (float)Math.Sin (a); else if (axis == 1) q.y = (float)Math.Sin (a); else q.z = (float)Math.Sin (a);
			return q;
		}

		public Vector3 eulerAngles {
			get {
				// Rows of the rotation matrix R = Ry Rx Rz give pitch from R12, yaw and roll from the rest.
				float r12 = 2 * (y * z - w * x), r02 = 2 * (x * z + w * y), r22 = 1 - 2 * (x * x + y * y);
				float r10 = 2 * (x * y + w * z), r11 = 1 - 2 * (x * x + z * z);
				float r20 = 2 * (x * z - w * y), r00 = 1 - 2 * (y * y + z * z);
				float pitch = (float)Math.Asin (Math.Clamp (-r12, -1.0f, 1.0f));
				float yaw, roll = 0;
				if (Math.Abs (r12) < 0.99999f) {
					yaw = (float)Math.Atan2 (r02, r22);
					roll = (float)Math.Atan2 (r10, r11);
				} else {
					yaw = (float)Math.Atan2 (-r20, r00);
				}
				return new Vector3 (Wrap (pitch), Wrap (yaw), Wrap (roll));
			}
		}

		static float Wrap (float radians) {
			return (radians * Mathf.Rad2Deg % 360 + 360) % 360;
		}

		public static Quaternion LookRotation (Vector3 forward, Vector3 upwards) {
			Vector3 f = forward.normalized;
			if (f == Vector3.zero) {
				return identity;
			}
			Vector3 r = Vector3.Cross (upwards, f).normalized;
			if (r == Vector3.zero) {
				r = Vector3.Cross (Vector3.forward, f).normalized;
			}
			Vector3 u = Vector3.Cross (f, r);
			// The matrix with columns r, u, f turned into a quaternion.
			float trace = r.x + u.y + f.z;
			Quaternion q;
			if (trace > 0) {
				float s = (float)Math.Sqrt (trace + 1) * 2;
				q = new Quaternion ((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
			} else if (r.x > u.y && r.x > f.z) {
				float s = (float)Math.Sqrt (1 + r.x - u.y - f.z) * 2;
				q = new Quaternion (s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			} else if (u.y > f.z) {
				float s = (float)Math.Sqrt (1 + u.y - r.x - f.z) * 2;
				q = new Quaternion ((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
			} else {
				float s = (float)Math.Sqrt (1 + f.z - r.x - u.y) * 2;
				q = new Quaternion ((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
			}
			return q;
		}

		public static Quaternion LookRotation (Vector3 forward) {
			return LookRotation (forward, Vector3.up);
		}

		public void SetLookRotation (Vector3 view) {
			this = LookRotation (view);
		}

		public static Quaternion Inverse (Quaternion q) {
			return new Quaternion (-q.x, -q.y, -q.z, q.w);
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp (t, 0.0f, 1.0f);
			float cos = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (cos < 0) {
				cos = -cos;
				b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
			}
			float ka = 1 - t, kb = t;
			if (cos < 0.9995f) {
				float angle = (float)Math.Acos (cos), sin = (float)Math.Sin (angle);
				ka = (float)Math.Sin (ka * angle) / sin;
				kb = (float)Math.Sin (kb * angle) / sin;
			}
			Quaternion q = new Quaternion (ka * a.x + kb * b.x, ka * a.y + kb * b.y, ka * a.z + kb * b.z, ka * a.w + kb * b.w);
			float n = (float)Math.Sqrt (q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion (q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion (a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = 2 * Vector3.Cross (u, v);
			return v + q.w * t + Vector3.Cross (u, t);
		}
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180;
		public const float Rad2Deg = 180 / PI;

		public static float Tan (float f) { return (float)Math.Tan (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static float Abs (float f) { return Math.Abs (f); }
		public static float Sign (float f) { return f >= 0 ? 1 : -1; }
		public static int RoundToInt (float f) { return (int)Math.Round (f); }
		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color (1, 0, 0); } }
		public static Color green { get { return new Color (0, 1, 0); } }
		public static Color white { get { return new Color (1, 1, 1); } }
		public static Color yellow { get { return new Color (1, 0.92f, 0.016f); } }
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains (Vector3 point) {
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}

		/// <summary>
		/// Prints each value in the default float format, unlike Unity, which prints two decimals.
		/// </summary>
		public override string ToString () {
			return "(x:" + x + ", y:" + y + ", width:" + width + ", height:" + height + ")";
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct LayerMask {
		public int value;

		public static implicit operator int (LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask (int value) { return new LayerMask { value = value }; }

		// Reads the layer names from ProjectSettings/TagManager.asset beside the program.
		public static int NameToLayer (string layerName) {
			string file = Path.Combine (AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset");
			Match m = Regex.Match (File.ReadAllText (file), @"Layer (\d+): " + Regex.Escape (layerName) + @"\s*$", RegexOptions.Multiline);
			return m.Success ? int.Parse (m.Groups[1].Value) : -1;
		}
	}
}
