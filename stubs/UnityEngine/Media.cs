// Plain stand-in for the Unity engine's renderer, material, texture, light, camera, audio and
// animator, written from the scripts' calls. There is no renderer: these are plain data, and what
// is set can be read back.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Shader : Object {
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader> ();
		public static Shader Find (string name) {
			// An unknown name gives a new, empty shader here, unlike Unity's Shader.Find, which
			// returns null when no such shader exists.
			if (!shaders.TryGetValue (name, out var s)) shaders [name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object {
		readonly Dictionary<string, object> properties = new Dictionary<string, object> ();
		public Shader shader;
		public Material (Shader shader) { this.shader = shader; name = shader ? shader.name : ""; }
		public Material (Material source) { CopyPropertiesFromMaterial (source); shader = source.shader; name = source.name; }
		public Color color { get { return GetColor ("_Color"); } set { SetColor ("_Color", value); } }
		T Get<T> (string key) { return properties.TryGetValue (key, out var v) && v is T t ? t : default (T); }
		/// <summary>
		/// True only for properties set on this material, unlike Unity, which asks whether the
		/// shader declares the property.
		/// </summary>
		public bool HasProperty (string name) { return properties.ContainsKey (name); }
		public void SetColor (string name, Color value) { properties [name] = value; }
		public Color GetColor (string name) { return properties.ContainsKey (name) ? Get<Color> (name) : Color.white; }
		public void SetTextureOffset (string name, Vector2 value) { properties [name + "_ST"] = value; }
		public Vector2 GetTextureOffset (string name) { return Get<Vector2> (name + "_ST"); }
		public void EnableKeyword (string keyword) { properties ["#" + keyword] = true; }
		public void DisableKeyword (string keyword) { properties.Remove ("#" + keyword); }
		public void CopyPropertiesFromMaterial (Material source) {
			if (source == this) return;
			properties.Clear ();
			foreach (var p in source.properties) properties [p.Key] = p.Value;
		}
	}

	public class Renderer : Component {
		[SerializeField] Material[] shared = new Material[0];
		Material[] instances;
		public bool enabled = true;
		public Material sharedMaterial { get { return shared.FirstOrDefault (); } set { sharedMaterials = new [] { value }; } }
		public Material[] sharedMaterials { get { return shared; } set { shared = value ?? new Material[0]; instances = null; } }
		/// <summary>The renderer's own copies, made on first use as the engine does.</summary>
		public Material[] materials {
			get { return instances ?? (instances = shared.Select (m => m == null ? null : new Material (m) { name = m.name + " (Instance)" }).ToArray ()); }
			set { shared = value ?? new Material[0]; instances = shared; }
		}
		public Material material { get { return materials.FirstOrDefault (); } set { materials = new [] { value }; } }
	}
	public class MeshRenderer : Renderer { }

	public class Texture : Object { }

	public class Texture2D : Texture {
		public Texture2D (int width, int height) { }
	}

	public class Sprite : Object { }

	public enum LightType { Directional, Point }
	public class Light : Behaviour {
		public float intensity = 1;
		public LightType type = LightType.Point;
	}

	public class Camera : Behaviour {
		[SerializeField] float[] cullDistances = new float[32];
		// A copy each way, as the engine gives it: changes count only once assigned back.
		public float[] layerCullDistances { get { return (float[])cullDistances.Clone (); } set { cullDistances = (float[])value.Clone (); } }
		public Matrix4x4 projectionMatrix = Matrix4x4.identity;
		/// <summary>
		/// Resets to the identity here, unlike Unity, which goes back to the matrix computed from
		/// the camera's own settings such as field of view.
		/// </summary>
		public void ResetProjectionMatrix () { projectionMatrix = Matrix4x4.identity; }
		/// <summary>
		/// Empty in this stub; in Unity this makes the view matrix follow the camera's transform
		/// again.
		/// </summary>
		public void ResetWorldToCameraMatrix () { }
	}

	public class AudioClip : Object {
		public float length;
	}
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, playOnAwake = true;
		bool playing;
		float endTime;
		/// <summary>Playing until stopped, or until a non-looping clip's length has passed.</summary>
		public bool isPlaying { get { return playing && (loop || clip == null || clip.length <= 0 || Time.time < endTime); } }
		public void Play () { playing = true; endTime = Time.time + (clip ? clip.length : 0); }
		public void Stop () { playing = false; }
	}

	public class Animator : Behaviour {
		readonly Dictionary<string, object> parameters = new Dictionary<string, object> ();
		public void SetInteger (string name, int value) { parameters [name] = value; }
		public int GetInteger (string name) { return parameters.TryGetValue (name, out var v) && v is int i ? i : 0; }
		public void SetFloat (string name, float value) { parameters [name] = value; }
		public float GetFloat (string name) { return parameters.TryGetValue (name, out var v) && v is float f ? f : 0; }
		public void SetTrigger (string name) { parameters [name] = true; }
		public void SetTrigger (int id) { SetTrigger (names [id]); }
		static readonly Dictionary<int, string> names = new Dictionary<int, string> ();
		/// <summary>The parameter's id; the name is kept so that the id reaches the same parameter.</summary>
		public static int StringToHash (string name) {
			int hash = -2128831035;
			foreach (char c in name) hash = (hash ^ c) * 16777619;
			names [hash] = name;
			return hash;
		}
		/// <summary>Readable back: whether a trigger was set and not reset.</summary>
		public bool IsTriggerSet (string name) { return parameters.TryGetValue (name, out var v) && v is bool b && b; }
	}
}
