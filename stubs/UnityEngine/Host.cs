// Plain stand-in for the Unity engine's player loop, written from the scripts' calls: the host
// (the example or a test) registers scenes and assets and steps frames; this runs the scripts'
// lifecycle in Unity's order (Awake, OnEnable, Start, FixedUpdate, triggers, Update, coroutines,
// Invoke, LateUpdate, camera renders, OnGUI, end of frame, OnDisable, OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Host {
		internal static readonly List<GameObject> Objects = new List<GameObject> ();
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)> ();
		static readonly List<(Object target, float time)> pendingDestroys = new List<(Object, float)> ();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();
		static float fixedAccumulator;
		internal static int frame;
		internal static int deferDepth;
		internal static bool Deferring { get { return deferDepth > 0; } }
		/// <summary>While true, new game objects are assets (prefabs): kept out of the scene.</summary>
		public static bool CreatingAssets;

		internal static void Register (GameObject go) { if (!Objects.Contains (go)) Objects.Add (go); }

		/// <summary>Builds assets (prefabs) that live outside the scene.</summary>
		public static T Asset<T> (Func<T> build) {
			bool was = CreatingAssets;
			CreatingAssets = true;
			try { return build (); } finally { CreatingAssets = was; }
		}

		/// <summary>Builds scene objects as the loader does: Awake and OnEnable run once all are built.</summary>
		public static void Build (Action build) {
			deferDepth++;
			try { build (); } finally { deferDepth--; }
			if (!Deferring) foreach (var go in Objects.ToArray ()) if (go.transform.parent == null && go.activeInHierarchy) Activate (go);
		}

		// ---- lifecycle ----
		internal static void Activate (GameObject go) {
			if (!go.InScene || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray ())
				if (c is Behaviour b && !b.destroyed && go.activeInHierarchy) {
					if (!b.awoken) { b.awoken = true; if (b is MonoBehaviour) Call (b, "Awake", null); }
					if (b.enabled && !b.live && !b.destroyed && go.activeInHierarchy) Enable (b);
				}
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) Activate (child.gameObject);
		}
		internal static void Deactivate (GameObject go) {
			foreach (var c in go.components.ToArray ())
				if (c is Behaviour b && b.live) Disable (b);
			foreach (var mb in go.components.OfType<MonoBehaviour> ()) StopCoroutines (mb, co => true);
			foreach (Transform child in go.transform) Deactivate (child.gameObject);
		}
		/// <summary>After a change of active state or parent: OnEnable or OnDisable where it changed.</summary>
		internal static void ActiveChanged (GameObject go, bool wasActive) {
			if (!go.InScene || Deferring) return;
			if (!wasActive && go.activeInHierarchy) Activate (go);
			else if (wasActive && !go.activeInHierarchy) Deactivate (go);
		}
		internal static void Enable (Behaviour b) { b.live = true; if (b is MonoBehaviour) Call (b, "OnEnable", null); }
		internal static void Disable (Behaviour b) { b.live = false; if (b is MonoBehaviour) Call (b, "OnDisable", null); }

		internal static MethodInfo FindMethod (Type type, string name) {
			if (methods.TryGetValue ((type, name), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault (x => x.Name == name && x.GetParameters ().Length <= 1);
			return methods [(type, name)] = m;
		}
		/// <summary>Calls a message method by name, as the engine does; false when there is none.</summary>
		internal static bool Call (object target, string name, object arg) {
			var m = FindMethod (target.GetType (), name);
			if (m == null) return false;
			object result;
			try {
				result = m.Invoke (target, m.GetParameters ().Length == 0 ? null : new [] { arg });
			} catch (TargetInvocationException e) {
				Debug.LogException (e.InnerException);
				return true;
			}
			if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine (mb, routine);
			return true;
		}

		static IEnumerable<MonoBehaviour> Live () {
			foreach (var go in Objects.ToArray ())
				if (go.activeInHierarchy)
					foreach (var mb in go.components.OfType<MonoBehaviour> ().ToArray ())
						if (mb.live && !mb.destroyed) yield return mb;
		}
		static void Broadcast (string message) {
			foreach (var mb in Live ()) if (mb.live) Call (mb, message, null);
		}
		static void RunStarts () {
			foreach (var mb in Live ()) if (!mb.started) { mb.started = true; Call (mb, "Start", null); }
		}

		// ---- destroy ----
		internal static void DestroyLater (Object obj, float t) { pendingDestroys.Add ((obj, Time.time + t)); }
		internal static void DestroyNow (Object obj) {
			if (obj.destroyed) return;
			if (obj is GameObject go) {
				if (go.InScene && go.activeInHierarchy) Deactivate (go);
				DestroyTree (go);
				if (go.transform.parent != null) go.transform.parent.children.Remove (go.transform);
			} else if (obj is Component c) {
				if (c is Behaviour b) {
					if (b.live) Disable (b);
					if (b.awoken && b is MonoBehaviour mb) { StopCoroutines (mb, co => true); Call (mb, "OnDestroy", null); }
				}
				c.gameObject.components.Remove (c);
				c.destroyed = true;
			} else {
				obj.destroyed = true;
			}
		}
		static void DestroyTree (GameObject go) {
			foreach (Transform child in go.transform) DestroyTree (child.gameObject);
			foreach (var mb in go.components.OfType<MonoBehaviour> ().ToArray ())
				if (mb.awoken) { StopCoroutines (mb, co => true); CancelInvoke (mb, null); Call (mb, "OnDestroy", null); }
			foreach (var c in go.components) c.destroyed = true;
			go.destroyed = true;
			Objects.Remove (go);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine) {
			var co = new Coroutine { owner = owner, routine = routine };
			co.stack.Push (routine);
			coroutines.Add (co);
			Advance (co);
			return co;
		}
		internal static void StopCoroutines (MonoBehaviour owner, Func<Coroutine, bool> which) {
			foreach (var co in coroutines.ToArray ())
				if (co.owner == (object)owner && which (co)) End (co);
		}
		static void End (Coroutine co) { co.done = true; coroutines.Remove (co); }
		static void Advance (Coroutine co) {
			while (!co.done) {
				var top = co.stack.Peek ();
				bool more;
				// An exception ends the whole coroutine, as in the engine.
				try { more = top.MoveNext (); } catch (Exception e) { Debug.LogException (e); End (co); return; }
				if (co.done) return;
				if (!more) {
					co.stack.Pop ();
					if (co.stack.Count == 0) End (co);
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push (nested); continue; }
				co.waitFor = y;
				co.yieldFrame = frame;
				if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
				return;
			}
		}
		static bool Ready (Coroutine co, string phase) {
			switch (co.waitFor) {
			case WaitForEndOfFrame _: return phase == "end";
			case WaitForSeconds _: return phase == "update" && Time.time >= co.resumeTime;
			case Coroutine other: return phase == "update" && other.done;
			case WWW www: return phase == "update" && www.isDone;
			default: return phase == "update" && frame > co.yieldFrame;
			}
		}
		static void ResumeCoroutines (string phase) {
			foreach (var co in coroutines.ToArray ())
				if (!co.done && co.owner && Ready (co, phase)) Advance (co);
		}

		// ---- invoke ----
		internal static void Invoke (MonoBehaviour owner, string method, float time) { invokes.Add ((owner, method, Time.time + time)); }
		internal static void CancelInvoke (MonoBehaviour owner, string method) { invokes.RemoveAll (i => i.owner == (object)owner && (method == null || i.method == method)); }
		static void RunInvokes () {
			foreach (var inv in invokes.ToArray ()) {
				if (inv.time > Time.time || !invokes.Contains (inv)) continue;
				invokes.Remove (inv);
				if (!inv.owner) continue;
				Call (inv.owner, inv.method, null);
			}
		}

		// ---- frames ----
		/// <summary>Runs one frame of dt seconds (real time; scaled by Time.timeScale).</summary>
		public static void Step (float dt = 1f / 30f) {
			frame++;
			Time.realtimeSinceStartup += dt;
			// No cap is applied to deltaTime here; Unity limits it to Time.maximumDeltaTime, so
			// one long step here runs every fixed step the time covers, where the engine would run
			// fewer.
			Time.deltaTime = dt * Time.timeScale;
			RunStarts ();
			fixedAccumulator += Time.deltaTime;
			float frameTime = Time.time;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0) {
				fixedAccumulator -= Time.fixedDeltaTime;
				var keep = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast ("FixedUpdate");
				Physics.Simulate ();
				Time.deltaTime = keep;
			}
			Time.time = frameTime + Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			RunStarts ();
			Broadcast ("Update");
			ResumeCoroutines ("update");
			RunInvokes ();
			Broadcast ("LateUpdate");
			foreach (var g in Live ().OfType<UI.Graphic> ()) g.Rebuild ();
			Render ();
			Application.WriteCaptures ();
			// OnGUI is called once per frame here; Unity calls it at least twice a frame, for the
			// layout and repaint events, and again for each input event.
			Broadcast ("OnGUI");
			ResumeCoroutines ("end");
			foreach (var d in pendingDestroys.ToArray ())
				if (d.time <= Time.time) { pendingDestroys.Remove (d); DestroyNow (d.target); }
			Input.EndFrame ();
			SceneManager.LoadPending ();
		}

		/// <summary>Each enabled camera renders: the scripts on its object hear OnPreCull, OnPreRender and OnPostRender.</summary>
		static void Render () {
			foreach (var cam in Objects.ToArray ().Where (go => go.activeInHierarchy).SelectMany (go => go.components.OfType<Camera> ()).Where (c => c.live).ToArray ())
				foreach (var message in new [] { "OnPreCull", "OnPreRender", "OnPostRender" })
					foreach (var mb in cam.gameObject.components.OfType<MonoBehaviour> ().ToArray ())
						if (mb.live) Call (mb, message, null);
		}

		/// <summary>Runs frames for the given seconds of real time.</summary>
		public static void Run (float seconds, float dt = 1f / 30f) {
			for (float t = 0; t < seconds - 1e-4f; t += dt) Step (dt);
		}

		/// <summary>A tap on a world object: the engine sends OnMouseDown to its scripts.</summary>
		public static void Tap (GameObject target) {
			// Only OnMouseDown is sent, with no collider or pointer check; a real tap in Unity
			// also brings OnMouseUp and OnMouseUpAsButton.
			if (target && target.activeInHierarchy) target.SendMessage ("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Destroys every scene object and clears time, input and scenes' state (between tests).</summary>
		public static void Reset () {
			foreach (var go in Objects.ToArray ()) if (go.transform.parent == null) DestroyNow (go);
			Objects.Clear ();
			coroutines.Clear ();
			invokes.Clear ();
			pendingDestroys.Clear ();
			fixedAccumulator = 0;
			Time.ResetClock ();
			Input.EndFrame ();
			Physics.Clear ();
			SceneManager.ResetState ();
			Application.ResetState ();
		}

		internal static void SetAsset (this GameObject go, bool asset) {
			if (go.isAsset == asset) return;
			go.isAsset = asset;
			if (asset) Objects.Remove (go); else Register (go);
			foreach (Transform child in go.transform) child.gameObject.SetAsset (asset);
		}
	}
}
