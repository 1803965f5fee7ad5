// Plain stand-in for the Unity engine's Transform hierarchy and RectTransform, written from the
// scripts' calls: parenting, local and world position, rotation, scale, sibling order.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform parentValue;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentValue; } }
		public Transform root { get { var t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children [index]; }
		public IEnumerator GetEnumerator () { return new List<Transform> (children).GetEnumerator (); }

		public Vector3 position {
			get { return parentValue == null ? localPosition : parentValue.TransformPoint (localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint (value); }
		}
		public Quaternion rotation {
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse (parentValue.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler (value); } }
		public Vector3 lossyScale { get { return parentValue == null ? localScale : Vector3.Scale (parentValue.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint (Vector3 p) { return position + rotation * Vector3.Scale (lossyScale, p); }
		public Vector3 InverseTransformPoint (Vector3 p) {
			var s = lossyScale;
			var local = Quaternion.Inverse (rotation) * (p - position);
			return new Vector3 (s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}

		public void SetParent (Transform p, bool worldPositionStays) {
			if (p == parentValue) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentValue != null) parentValue.children.Remove (this);
			parentValue = p;
			if (p != null) {
				p.children.Add (this);
				gameObject.SetAsset (p.gameObject.isAsset);
			}
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3 (ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			Host.ActiveChanged (gameObject, wasActive);
		}

		public Transform Find (string n) {
			var parts = n.Split ('/');
			var t = this;
			foreach (var part in parts) {
				t = t.children.Find (c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		/// <summary>
		/// A transform without a parent always gives 0 here, and SetSiblingIndex does nothing for
		/// it. Unity differs: root objects keep an order among the scene's roots, and both methods
		/// read and change it.
		/// </summary>
		public int GetSiblingIndex () { return parentValue == null ? 0 : parentValue.children.IndexOf (this); }
		public void SetSiblingIndex (int index) {
			if (parentValue == null) return;
			parentValue.children.Remove (this);
			parentValue.children.Insert (Mathf.Clamp (index, 0, parentValue.children.Count), this);
		}
		public void SetAsLastSibling () { SetSiblingIndex (int.MaxValue); }

		// UI components turn the Transform into a RectTransform, keeping its place in the hierarchy.
		internal void MakeRect () {
			if (this is RectTransform) return;
			var r = new RectTransform { parentValue = parentValue, children = children, localPosition = localPosition, localRotation = localRotation, localScale = localScale };
			r.gameObjectValue = gameObject;
			gameObject.components [0] = r;
			if (parentValue != null) parentValue.children [parentValue.children.IndexOf (this)] = r;
			foreach (var c in children) c.parentValue = r;
			destroyed = true;
		}
	}

	public class RectTransform : Transform {
		public Vector2 pivot = new Vector2 (0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2 (100, 100);
		/// <summary>
		/// The rect comes from pivot and sizeDelta alone, since this stub has no anchors. In Unity
		/// the size also depends on the anchors, and it equals sizeDelta only when they meet at one
		/// point.
		/// </summary>
		public Rect rect { get { return new Rect (-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}
}
