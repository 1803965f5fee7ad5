// Plain stand-in for the Unity engine's runtime services, written from the scripts' calls: Time,
// Input (set by the host), PlayerPrefs (kept in a file between runs), Resources (assets the host
// registered), Application, Debug, SystemInfo, WWW (a real request).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine.Rendering;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime, time, realtimeSinceStartup, timeSinceLevelLoad;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		internal static void ResetClock () { deltaTime = time = realtimeSinceStartup = timeSinceLevelLoad = 0; timeScale = 1; }
	}

	public enum TouchPhase { Moved = 1 }
	public struct Touch {
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, E = 101, F = 102, H = 104, R = 114, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323 }

	/// <summary>The player's input, set by the host for the coming frame.</summary>
	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode> (), down = new HashSet<KeyCode> (), up = new HashSet<KeyCode> ();
		static Touch[] touchList = new Touch[0];
		public static Vector3 mousePosition;
		public static bool GetKeyDown (KeyCode key) { return down.Contains (key); }
		public static bool GetMouseButton (int button) { return held.Contains (KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown (int button) { return down.Contains (KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp (int button) { return up.Contains (KeyCode.Mouse0 + button); }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch (int index) { return touchList [index]; }

		/// <summary>Host: presses (true) or releases (false) a key or mouse button for the next frame.</summary>
		public static void SetKey (KeyCode key, bool pressed) {
			if (pressed && held.Add (key)) down.Add (key);
			if (!pressed && held.Remove (key)) up.Add (key);
		}
		/// <summary>Host: the touches of the next frame.</summary>
		public static void SetTouches (params Touch[] touches) { touchList = touches; }
		internal static void EndFrame () { down.Clear (); up.Clear (); }
	}

	/// <summary>Kept in a file (UNITY_PREFS_FILE or prefs.txt under persistentDataPath) between runs.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> values;
		static string FilePath { get { return Environment.GetEnvironmentVariable ("UNITY_PREFS_FILE") ?? Path.Combine (Application.persistentDataPath, "prefs.txt"); } }
		static Dictionary<string, string> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, string> ();
				if (File.Exists (FilePath))
					foreach (var line in File.ReadAllLines (FilePath)) {
						var parts = line.Split ('\t');
						if (parts.Length == 2) values [Unescape (parts [0])] = Unescape (parts [1]);
					}
				return values;
			}
		}
		static string Escape (string s) { return s.Replace ("\\", "\\\\").Replace ("\t", "\\t").Replace ("\n", "\\n"); }
		static string Unescape (string s) { return Regex.Replace (s, @"\\(.)", m => m.Value == "\\n" ? "\n" : m.Value == "\\t" ? "\t" : m.Groups [1].Value); }
		/// <summary>
		/// Every Set rewrites the whole file at once, whereas Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		static void Set (string key, string value) { Values [key] = value; Save (); }
		static string Get (string key) { return Values.TryGetValue (key, out var v) ? v : null; }

		public static void SetInt (string key, int value) { Set (key, "i" + value); }
		public static void SetFloat (string key, float value) { Set (key, "f" + value.ToString ("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString (string key, string value) { Set (key, "s" + value); }
		public static int GetInt (string key, int defaultValue = 0) { var v = Get (key); return v != null && v [0] == 'i' ? int.Parse (v.Substring (1)) : defaultValue; }
		public static float GetFloat (string key, float defaultValue = 0) { var v = Get (key); return v != null && v [0] == 'f' ? float.Parse (v.Substring (1), System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
		public static string GetString (string key, string defaultValue = "") { var v = Get (key); return v != null && v [0] == 's' ? v.Substring (1) : defaultValue; }
		public static bool HasKey (string key) { return Values.ContainsKey (key); }
		public static void DeleteAll () { Values.Clear (); Save (); }
		public static void Save () {
			Directory.CreateDirectory (Path.GetDirectoryName (Path.GetFullPath (FilePath)));
			File.WriteAllLines (FilePath, Values.Select (p => Escape (p.Key) + "\t" + Escape (p.Value)));
		}
	}

	/// <summary>Assets the host registered under their Resources path.</summary>
	public static class Resources {
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object> ();
		public static void Register (string path, Object asset) { assets [path] = asset; }
		public static Object Load (string path) { return assets.TryGetValue (path, out var a) ? a : null; }
		public static T Load<T> (string path) where T : Object { return Load (path) as T; }
	}

	public static class Application {
		public static string productName = "Car Game", bundleIdentifier = "com.example.cargame";
		public static string persistentDataPath = Environment.GetEnvironmentVariable ("UNITY_DATA_PATH") ?? Path.Combine (Path.GetTempPath (), "cargame");
		/// <summary>Host-readable: the last URL opened and whether the game asked to quit.</summary>
		public static string LastOpenedUrl { get; private set; }
		public static bool QuitRequested { get; private set; }
		public static void OpenURL (string url) { LastOpenedUrl = url; Debug.Log ("Open URL: " + url); }
		public static void Quit () { QuitRequested = true; }
		public static void LoadLevel (string name) { SceneManagement.SceneManager.LoadScene (name); }
		static readonly List<string> captures = new List<string> ();
		/// <summary>Asks for the frame's picture, written when the frame has been rendered.</summary>
		public static void CaptureScreenshot (string filename) { captures.Add (filename); }
		/// <summary>Writes each asked-for capture as a blank PNG image: there is no renderer.</summary>
		internal static void WriteCaptures () {
			foreach (var filename in captures) {
				var path = Path.IsPathRooted (filename) ? filename : Path.Combine (persistentDataPath, filename);
				Directory.CreateDirectory (Path.GetDirectoryName (path));
				File.WriteAllBytes (path, Convert.FromBase64String ("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mNgAAIAAAUAAen63NgAAAAASUVORK5CYII="));
			}
			captures.Clear ();
		}
		internal static void ResetState () { LastOpenedUrl = null; QuitRequested = false; captures.Clear (); }
	}

	public static class Debug {
		public static bool Quiet = Environment.GetEnvironmentVariable ("UNITY_QUIET_LOG") == "1";
		/// <summary>
		/// Setting UNITY_QUIET_LOG to 1 silences Log and LogFormat, which Unity's Debug does not
		/// offer; LogError and LogException always print.
		/// </summary>
		public static void Log (object message) { if (!Quiet) Console.WriteLine (message); }
		public static void LogFormat (string format, params object[] args) { Log (string.Format (format, args)); }
		public static void LogError (object message) { Console.Error.WriteLine ("Error: " + message); }
		public static void LogException (Exception e) { Console.Error.WriteLine (e); }
		/// <summary>
		/// Draws nothing, whereas Unity draws the line in the editor's Scene view.
		/// </summary>
		public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
	}

	public enum CopyTextureSupport { None = 0 }
	public static class SystemInfo {
		public static GraphicsDeviceType graphicsDeviceType = GraphicsDeviceType.Null;
		public static string graphicsDeviceVersion = "none", graphicsDeviceVendor = "none";
		public static bool supportsRenderTextures, graphicsMultiThreaded, supportsShadows, supportsInstancing;
		public static int graphicsShaderLevel, supportedRenderTargetCount = 1;
		public static CopyTextureSupport copyTextureSupport;
	}

	public static class Screen {
		/// <summary>
		/// Fixed values that nothing here updates, whereas Unity reports the actual screen or
		/// window size.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public static class AudioListener { public static bool pause; }
	public static class GL { public static bool invertCulling; }

	/// <summary>A real request; error is set when it fails.</summary>
	public class WWW : IDisposable {
		readonly Task<string> request;
		public WWW (string url) {
			request = Task.Run (() => {
				var web = (HttpWebRequest)WebRequest.Create (url);
				web.Timeout = 10000;
				using (var response = web.GetResponse ())
				using (var reader = new StreamReader (response.GetResponseStream ()))
					return reader.ReadToEnd ();
			});
		}
		public bool isDone { get { return request.IsCompleted; } }
		public string error { get { return !isDone ? null : request.IsFaulted ? request.Exception.GetBaseException ().Message : null; } }
		public void Dispose () { }
	}
}

namespace UnityEngine.Rendering {
	public enum GraphicsDeviceType { Null = 4 }
}
