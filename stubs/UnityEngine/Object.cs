// Plain stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject), written from the scripts' calls. The Host drives its lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int nextId = 1;
		internal int id = nextId++;
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }

		public override bool Equals (object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode () { return id; }

		// A destroyed object compares equal to null and reads as false, as in the engine.
		public static implicit operator bool (Object o) { return !ReferenceEquals (o, null) && !o.destroyed; }
		public static bool operator == (Object a, Object b) {
			bool aNull = ReferenceEquals (a, null) || a.destroyed, bNull = ReferenceEquals (b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static T Instantiate<T> (T original) where T : Object { return (T)Cloner.Clone (original, null, null, null); }
		public static T Instantiate<T> (T original, Transform parent) where T : Object { return (T)Cloner.Clone (original, parent, null, null); }
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone (original, null, position, rotation); }
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone (original, parent, position, rotation); }

		public static void Destroy (Object obj, float t = 0) { if (obj) Host.DestroyLater (obj, t); }
		public static void DestroyImmediate (Object obj) { if (obj) Host.DestroyNow (obj); }
		public static void DontDestroyOnLoad (Object target) {
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T> () where T : Object { return FindObjectsOfType<T> ().FirstOrDefault (); }
		public static Object FindObjectOfType (Type type) { return FindObjectsOfType (type).FirstOrDefault (); }
		public static T[] FindObjectsOfType<T> () where T : Object { return FindObjectsOfType (typeof (T)).Cast<T> ().ToArray (); }
		public static Object[] FindObjectsOfType (Type type) {
			var found = new List<Object> ();
			foreach (var go in Host.Objects)
				if (go.activeInHierarchy) {
					if (type.IsInstanceOfType (go)) found.Add (go);
					foreach (var c in go.components)
						if (type.IsInstanceOfType (c)) found.Add (c);
				}
			return found.ToArray ();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeSelfValue = true, keepOnLoad;
		// Assets (prefabs) live outside the scene: no lifecycle, not found by Find*.
		internal bool isAsset;
		public string tag = "Untagged";
		public int layer;

		public GameObject (string name, params Type[] components) {
			this.name = name;
			isAsset = Host.CreatingAssets;
			var t = components.Contains (typeof (RectTransform)) ? new RectTransform () : new Transform ();
			Attach (t);
			if (!isAsset) Host.Register (this);
			foreach (var c in components) if (c != typeof (RectTransform) && c != typeof (Transform)) AddComponent (c);
		}

		public Transform transform { get { return (Transform)components [0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool InScene { get { return !isAsset && !destroyed; } }

		public void SetActive (bool value) {
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			Host.ActiveChanged (this, was);
		}

		internal void Attach (Component c) { c.gameObjectValue = this; components.Add (c); }

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }
		public Component AddComponent (Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes (typeof (RequireComponent), true))
				if (!GetComponent (r.m_Type0)) AddComponent (r.m_Type0);
			if (typeof (RectTransform).IsAssignableFrom (type)) { transform.MakeRect (); return transform; }
			var c = (Component)Activator.CreateInstance (type, true);
			Cloner.FillDefaults (c);
			Attach (c);
			if (c is IRequiresRect) transform.MakeRect ();
			if (InScene && activeInHierarchy && !Host.Deferring) Host.Activate (this);
			return c;
		}

		public T GetComponent<T> () { return (T)(object)GetComponent (typeof (T)); }
		public Component GetComponent (Type type) { return components.FirstOrDefault (type.IsInstanceOfType); }
		public T[] GetComponents<T> () { return components.OfType<T> ().ToArray (); }
		public T GetComponentInChildren<T> (bool includeInactive = false) { return GetComponentsInChildren<T> (includeInactive).FirstOrDefault (); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) {
			var list = new List<T> ();
			Collect (list, includeInactive);
			return list.ToArray ();
		}
		void Collect<T> (List<T> list, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange (components.OfType<T> ());
			foreach (Transform child in transform) child.gameObject.Collect (list, includeInactive);
		}
		public T GetComponentInParent<T> () {
			for (var t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T> (); if (c != null) return c; }
			return default (T);
		}

		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (var mb in components.OfType<MonoBehaviour> ().ToArray ())
				received |= Host.Call (mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Compares the whole name only, whereas Unity follows a name containing '/' as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find (string name) { return Host.Objects.FirstOrDefault (g => g.name == name && g.activeInHierarchy); }
		/// <summary>
		/// Any tag string is accepted, and one that matches nothing gives null, whereas Unity
		/// throws when the tag is not defined in its tag manager.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) { return Host.Objects.FirstOrDefault (g => g.tag == tag && g.activeInHierarchy); }
	}

	// Marks the UI components whose game object gets a RectTransform.
	internal interface IRequiresRect { }

	public class Component : Object {
		internal GameObject gameObjectValue;
		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue.transform; } }
		public override string name { get { return gameObjectValue != null ? gameObjectValue.name : base.name; } set { if (gameObjectValue != null) gameObjectValue.name = value; else base.name = value; } }
		/// <summary>
		/// Read-only in this stub, whereas Unity's Component.tag also has a setter.
		/// </summary>
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
		public T[] GetComponents<T> () { return gameObject.GetComponents<T> (); }
		public T GetComponentInChildren<T> (bool includeInactive = false) { return gameObject.GetComponentInChildren<T> (includeInactive); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return gameObject.GetComponentsInChildren<T> (includeInactive); }
		public T GetComponentInParent<T> () { return gameObject.GetComponentInParent<T> (); }
		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage (methodName, value, options); }
	}

	public class Behaviour : Component {
		bool enabledValue = true;
		// awoken: Awake ran; live: OnEnable ran without a matching OnDisable; started: Start ran.
		internal bool awoken, live, started;
		public bool enabled {
			get { return enabledValue; }
			set {
				if (enabledValue == value) return;
				enabledValue = value;
				if (gameObject == null || !gameObject.InScene || !awoken || !gameObject.activeInHierarchy) return;
				if (value) Host.Enable (this); else Host.Disable (this);
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine (IEnumerator routine) { return Host.StartCoroutine (this, routine); }
		public Coroutine StartCoroutine (string methodName, object value = null) {
			var m = Host.FindMethod (GetType (), methodName);
			var routine = (IEnumerator)m.Invoke (this, m.GetParameters ().Length == 0 ? null : new [] { value });
			return Host.StartCoroutine (this, routine);
		}
		public void StopCoroutine (IEnumerator routine) { Host.StopCoroutines (this, c => c.routine == routine); }
		public void StopAllCoroutines () { Host.StopCoroutines (this, c => true); }
		public void Invoke (string methodName, float time) { Host.Invoke (this, methodName, time); }
		public void CancelInvoke (string methodName) { Host.CancelInvoke (this, methodName); }
		public static void print (object message) { Debug.Log (message); }
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T> () where T : ScriptableObject { return (T)CreateInstance (typeof (T)); }
		public static ScriptableObject CreateInstance (Type type) {
			var so = (ScriptableObject)Activator.CreateInstance (type, true);
			so.name = "";
			Host.Call (so, "Awake", null);
			Host.Call (so, "OnEnable", null);
			return so;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds (float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal object waitFor;
		internal float resumeTime;
		internal int yieldFrame;
		internal bool done;
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		/// <summary>
		/// Takes only one type per attribute here, whereas Unity's RequireComponent also has
		/// constructors taking two or three types.
		/// </summary>
		public RequireComponent (Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage (AttributeTargets.Field)] public class PropertyAttribute : Attribute { }
	/// <summary>
	/// These constructors drop their arguments, whereas Unity's SpaceAttribute, HeaderAttribute and
	/// RangeAttribute keep them in public fields (height, header, min and max).
	/// </summary>
	public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute () { } public SpaceAttribute (float height) { } }
	public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute (string header) { } }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute (float min, float max) { } }
	[AttributeUsage (AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage (AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
