/*
 * Stand-in of the Unity engine, which can't run here: the object model. Game objects with name,
 * tag, layer and components, transforms with parent and children, Instantiate of a game object
 * with its children and components, and Destroy at the end of the frame or after a delay. An
 * object is false as a bool once null or destroyed. Messages (Awake, Start, Update, ...) are
 * found by name, as the engine does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name = "";
		internal bool destroyed;

		public static implicit operator bool (Object o) {
			return o != null && !o.destroyed;
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			// Only a game object can be copied here, and a component passed in fails the cast.
			// Unity also clones a component, together with its game object, and returns the copy
			// of that component.
			GameObject copy = ((GameObject)original).Clone (null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (!Engine.loading) {
				copy.SendAll ("Awake");
			}
			return copy;
		}

		public static void Destroy (Object obj, float t = 0.0f) {
			Engine.destroys.Add (new KeyValuePair<Object, float> (obj, Time.time + t));
		}

		public static void DestroyObject (Object obj) {
			Destroy (obj);
		}

		internal virtual void Kill () {
			destroyed = true;
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		internal bool inScene;
		public string tag = "Untagged";
		public int layer;
		public Transform transform;

		public GameObject (string name = "") : this (name, true) {
		}

		// A template that Resources gives is not in the scene: it gets no messages.
		internal GameObject (string name, bool inScene) {
			this.name = name;
			this.inScene = inScene;
			transform = (Transform)Add (typeof (Transform));
			if (inScene) {
				all.Add (this);
			}
		}

		public Camera camera { get { return GetComponent<Camera> (); } }

		internal Component Add (Type type) {
			Component c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		public T AddComponent<T> () where T : Component {
			T c = (T)Add (typeof (T));
			if (inScene && !Engine.loading) {
				c.Send ("Awake");
			}
			return c;
		}

		public T GetComponent<T> () where T : Component {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T GetComponentInChildren<T> () where T : Component {
			T c = GetComponent<T> ();
			foreach (Transform child in transform.children) {
				c = c ?? child.gameObject.GetComponentInChildren<T> ();
			}
			return c;
		}

		public static GameObject Find (string name) {
			// A name is matched whole, so a path such as a/b finds nothing here, while Unity's
			// GameObject.Find follows it as a hierarchy path.
			return all.Find (g => g.name == name);
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			// A tag that no object carries gives null here, and an empty array below, with no
			// check that the tag exists, unlike Unity, which throws for a tag that is not defined.
			return all.Find (g => g.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return all.FindAll (g => g.tag == tag).ToArray ();
		}

		internal static List<T> All<T> () where T : Component {
			return all.SelectMany (g => g.components.OfType<T> ()).Where (c => !c.destroyed).ToList ();
		}

		internal void Send (string message, object arg = null) {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToList ()) {
				b.Send (message, arg);
			}
		}

		internal void SendAll (string message) {
			foreach (Component c in components.ToList ()) {
				c.Send (message);
			}
			foreach (Transform child in transform.children.ToList ()) {
				child.gameObject.SendAll (message);
			}
		}

		internal GameObject Clone (Transform parent) {
			GameObject copy = new GameObject (name, true);
			copy.tag = tag;
			copy.layer = layer;
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			foreach (Component c in components.Skip (1)) {
				Component cc = c.Copy ();
				cc.gameObject = copy;
				copy.components.Add (cc);
			}
			foreach (Transform child in transform.children) {
				child.gameObject.Clone (copy.transform);
			}
			return copy;
		}

		internal override void Kill () {
			base.Kill ();
			all.Remove (this);
			transform.parent = null;
			foreach (Component c in components.ToList ()) {
				c.Kill ();
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public bool enabled = true;
		internal bool started;

		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public Collider collider { get { return GetComponent<Collider> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T> ();
		}

		public T GetComponentInChildren<T> () where T : Component {
			return gameObject.GetComponentInChildren<T> ();
		}

		internal Component Copy () {
			Component c = (Component)MemberwiseClone ();
			c.started = false;
			return c;
		}

		internal void Send (string message, object arg = null) {
			MethodInfo m = GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// Only a destroyed component is skipped, so a disabled behaviour still gets Update and
			// the other messages here, unlike Unity, which calls Update only while it is enabled.
			if (m != null && !destroyed) {
				m.Invoke (this, m.GetParameters ().Length == 0 ? null : new object[] { arg });
			}
		}

		internal override void Kill () {
			base.Kill ();
			if (this is Transform) {
				foreach (Transform child in ((Transform)this).children.ToList ()) {
					child.gameObject.Kill ();
				}
			}
			gameObject.components.Remove (this);
		}
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {
	}

	public class Transform : Component, IEnumerable {
		internal List<Transform> children = new List<Transform> ();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		// Setting the parent keeps the world position and rotation.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) {
					parentTransform.children.Remove (this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add (this);
				}
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse (parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse (parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Transform root { get { return parent == null ? this : parent.root; } }

		public void LookAt (Vector3 worldPosition) {
			rotation = Quaternion.LookRotation (worldPosition - position);
		}

		public Transform Find (string name) {
			Transform t = this;
			foreach (string part in name.Split ('/')) {
				t = t == null ? null : t.children.Find (c => c.gameObject.name == part);
			}
			return t;
		}

		public IEnumerator GetEnumerator () {
			return children.ToList ().GetEnumerator ();
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}
}
