// Plain stand-in for the Unity engine's UI and events (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems), written from the scripts' calls. Nothing is drawn: what is set is what
// is read back, and the host presses buttons, types text and moves sliders through their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction ();
	public delegate void UnityAction<T0> (T0 arg0);

	[Serializable]
	public class PersistentCall {
		public Object target;
		public string methodName;
	}

	/// <summary>Runtime listeners (AddListener) and persistent ones (wired as the inspector does,
	/// copied by Instantiate with their targets pointing at the clones).</summary>
	[Serializable]
	public abstract class UnityEventBase {
		public List<PersistentCall> persistentCalls = new List<PersistentCall> ();
		[NonSerialized] protected List<Delegate> listeners = new List<Delegate> ();
		protected void Add (Delegate d) { (listeners ?? (listeners = new List<Delegate> ())).Add (d); }
		protected void Remove (Delegate d) { listeners?.Remove (d); }
		public void RemoveAllListeners () { listeners?.Clear (); }
		public int GetPersistentEventCount () { return persistentCalls.Count; }
		/// <summary>Wires a method of a scene object or asset, as the inspector does.</summary>
		public void AddPersistentListener (Object target, string methodName) { persistentCalls.Add (new PersistentCall { target = target, methodName = methodName }); }
		protected void InvokeAll (object[] args) {
			foreach (var call in persistentCalls.ToArray ())
				if (call.target) {
					var m = Host.FindMethod (call.target.GetType (), call.methodName);
					m.Invoke (call.target, m.GetParameters ().Length == 0 ? null : args);
				}
			if (listeners != null) foreach (var d in listeners.ToArray ()) d.DynamicInvoke (args);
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
		public void RemoveListener (UnityAction<T0> call) { Remove (call); }
		public void Invoke (T0 arg0) { InvokeAll (new object[] { arg0 }); }
	}
}

namespace UnityEngine {
	public class Canvas : Behaviour, IRequiresRect {
		public int sortingOrder;
		public float scaleFactor = 1;
		public Camera worldCamera;
	}
	public class CanvasGroup : Component {
		public float alpha = 1;
		public bool interactable = true, blocksRaycasts = true;
	}
}

namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour { }
	public class EventSystem : UIBehaviour { public static EventSystem current; }
}

namespace UnityEngine.UI {
	public struct UIVertex {
		public Vector3 position, normal;
		public Color32 color;
		public Vector2 uv0;
	}
	public class VertexHelper {
		internal readonly List<UIVertex> vertices = new List<UIVertex> ();
		public int currentVertCount { get { return vertices.Count; } }
		public void Clear () { vertices.Clear (); }
		public void AddVert (UIVertex v) { vertices.Add (v); }
		public void AddVert (Vector3 position, Color32 color, Vector2 uv0) { vertices.Add (new UIVertex { position = position, color = color, uv0 = uv0 }); }
	}

	public class Graphic : EventSystems.UIBehaviour, IRequiresRect {
		public Color color = Color.white;
		public Material material;
		public bool raycastTarget = true;
		internal VertexHelper mesh = new VertexHelper ();
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas> (); } }
		public void SetVerticesDirty () { }
		public void SetAllDirty () { }
		public virtual void CrossFadeAlpha (float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
		/// <summary>The canvas rebuild, run by the host each frame.</summary>
		internal void Rebuild () { mesh.Clear (); OnPopulateMesh (mesh); }
		protected virtual void OnPopulateMesh (VertexHelper vh) {
			var r = rectTransform.rect;
			vh.Clear ();
			foreach (var corner in new [] { r.min, new Vector2 (r.xMin, r.yMax), r.max, new Vector2 (r.xMax, r.yMin) })
				vh.AddVert (corner, color, Vector2.zero);
		}
	}
	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic {
		public string text = "";
		public int fontSize = 14;
	}
	public class Image : MaskableGraphic {
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		public float fillAmount = 1;
		public bool preserveAspect;
	}
	public class RawImage : MaskableGraphic {
		public Texture texture;
		public Rect uvRect = new Rect (0, 0, 1, 1);
	}

	public class Selectable : EventSystems.UIBehaviour {
		public bool interactable = true;
		public Graphic targetGraphic;
		public Image image { get { return targetGraphic as Image ?? GetComponent<Image> (); } set { targetGraphic = value; } }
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
		public Text textComponent;
		public OnChangeEvent onValueChanged = new OnChangeEvent ();
		public SubmitEvent onEndEdit = new SubmitEvent ();
		public string text {
			get { return textValue; }
			set {
				var v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring (0, characterLimit);
				if (v == textValue) return;
				textValue = v;
				if (textComponent) textComponent.text = v;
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
		public bool wholeNumbers;
		public SliderEvent onValueChanged = new SliderEvent ();
		public float value {
			get { return sliderValue; }
			set {
				var v = Mathf.Clamp (wholeNumbers ? Mathf.Round (value) : value, minValue, maxValue);
				if (v == sliderValue) return;
				sliderValue = v;
				onValueChanged.Invoke (v);
			}
		}
	}
}
