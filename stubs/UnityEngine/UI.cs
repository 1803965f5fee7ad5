// Plain stand-in for the Unity engine's UI and events (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems), written from the scripts' calls. Nothing is drawn: what is set is what
// is read back, and the host presses buttons, types text and moves sliders through their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction ();
	public delegate void UnityAction<T0> (T0 arg0);

	/// <summary>Listeners added at run time; like the engine's, Instantiate does not copy them.</summary>
	[Serializable]
	public abstract class UnityEventBase {
		[NonSerialized] readonly List<Delegate> listeners = new List<Delegate> ();
		protected void Add (Delegate d) { listeners.Add (d); }
		protected void Remove (Delegate d) { listeners.Remove (d); }
		public void RemoveAllListeners () { listeners.Clear (); }
		protected void InvokeAll (object[] args) {
			foreach (var d in listeners.ToArray ()) d.DynamicInvoke (args);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		public void AddListener (UnityAction call) { Add (call); }
		public void RemoveListener (UnityAction call) { Remove (call); }
		public void Invoke () { InvokeAll (new object[0]); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase {
		public void AddListener (UnityAction<T0> call) { Add (call); }
		public void Invoke (T0 arg0) { InvokeAll (new object[] { arg0 }); }
	}
}

namespace UnityEngine {
	public class Canvas : Behaviour, IRequiresRect {
		public float scaleFactor = 1;
	}
	public class CanvasGroup : Component {
		public float alpha = 1;
	}
}

namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI {
	public struct UIVertex {
		public Vector3 position;
		public Color32 color;
	}
	public class VertexHelper {
		internal readonly List<UIVertex> vertices = new List<UIVertex> ();
		readonly List<int> indices = new List<int> ();
		public int currentVertCount { get { return vertices.Count; } }
		public int currentIndexCount { get { return indices.Count; } }
		public void Clear () { vertices.Clear (); indices.Clear (); }
		public void AddVert (UIVertex v) { vertices.Add (v); }
		public void AddVert (Vector3 position, Color32 color) { vertices.Add (new UIVertex { position = position, color = color }); }
		public void AddTriangle (int idx0, int idx1, int idx2) { indices.AddRange (new [] { idx0, idx1, idx2 }); }
	}

	public class Graphic : EventSystems.UIBehaviour, IRequiresRect {
		public Color color = Color.white;
		bool dirty = true;
		/// <summary>Host-readable: the mesh of the last rebuild.</summary>
		public VertexHelper Mesh { get; } = new VertexHelper ();
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public void SetVerticesDirty () { dirty = true; }
		/// <summary>The canvas rebuild, run by the host each frame for the graphics marked dirty.</summary>
		internal void Rebuild () {
			if (!dirty) return;
			dirty = false;
			Mesh.Clear ();
			OnPopulateMesh (Mesh);
		}
		protected virtual void OnPopulateMesh (VertexHelper vh) {
			var r = rectTransform.rect;
			vh.Clear ();
			// Only the four corner vertices are added, with no triangles, so currentIndexCount
			// stays 0. Unity's default mesh also joins the corners with two triangles.
			foreach (var corner in new [] { r.min, new Vector2 (r.xMin, r.yMax), r.max, new Vector2 (r.xMax, r.yMin) })
				vh.AddVert (corner, color);
		}
	}
	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic {
		public string text = "";
	}
	public class Image : MaskableGraphic {
		public Sprite sprite;
		public bool preserveAspect;
	}
	public class RawImage : MaskableGraphic {
		public Texture texture;
	}

	public class Selectable : EventSystems.UIBehaviour {
		public bool interactable = true;
		public Graphic targetGraphic;
		/// <summary>
		/// Without an Image as target graphic, this falls back to an Image on the same object.
		/// Unity's Selectable.image gives only the target graphic as an Image, which would be null
		/// here.
		/// </summary>
		public Image image { get { return targetGraphic as Image ?? GetComponent<Image> (); } }
		public bool IsInteractable () { return interactable && enabled && gameObject.activeInHierarchy; }
	}

	public class Button : Selectable {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();
		/// <summary>A click, as the pointer gives it: only on an interactable, active button.</summary>
		public void Press () { if (IsInteractable ()) onClick.Invoke (); }
	}

	public class InputField : Selectable {
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		string textValue = "";
		public int characterLimit;
		public OnChangeEvent onValueChanged = new OnChangeEvent ();
		public SubmitEvent onEndEdit = new SubmitEvent ();
		public string text {
			get { return textValue; }
			set {
				var v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring (0, characterLimit);
				if (v == textValue) return;
				textValue = v;
				onValueChanged.Invoke (v);
			}
		}
		/// <summary>The player types text and ends editing.</summary>
		public void Type (string value) { if (!IsInteractable ()) return; text = value; onEndEdit.Invoke (text); }
	}

	public class Slider : Selectable {
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		float sliderValue;
		public float minValue, maxValue = 1;
		public SliderEvent onValueChanged = new SliderEvent ();
		public float value {
			get { return sliderValue; }
			set {
				var v = Mathf.Clamp (value, minValue, maxValue);
				if (v == sliderValue) return;
				sliderValue = v;
				onValueChanged.Invoke (v);
			}
		}
	}
}
