// Plain stand-in for the Unity engine's scene management, written from the scripts' calls: scenes
// are builders the host registered, by name and build index. Loading, at the end of the frame,
// destroys every object but those kept with DontDestroyOnLoad and builds the new scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager {
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)> ();
		static int active = -1, pending = -1;

		/// <summary>Host: registers a scene's builder; its build index is the order of registration.</summary>
		public static void Register (string name, Action build) {
			int index = scenes.FindIndex (s => s.name == name);
			if (index < 0) scenes.Add ((name, build)); else scenes [index] = (name, build);
		}

		public static Scene GetActiveScene () { return active < 0 ? new Scene { name = "", buildIndex = -1 } : new Scene { name = scenes [active].name, buildIndex = active }; }
		public static void LoadScene (string name) {
			int index = scenes.FindIndex (s => s.name == name);
			if (index < 0) Debug.LogError ("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			else pending = index;
		}
		public static void LoadScene (int buildIndex) {
			if (buildIndex < 0 || buildIndex >= scenes.Count) Debug.LogError ("Cannot load scene: invalid build index " + buildIndex);
			else pending = buildIndex;
		}

		internal static void LoadPending () {
			if (pending < 0) return;
			active = pending;
			pending = -1;
			foreach (var go in Host.Objects.ToArray ())
				if (go && go.transform.parent == null && !go.keepOnLoad) Object.DestroyImmediate (go);
			Time.timeSinceLevelLoad = 0;
			Host.Build (scenes [active].build);
		}
		internal static void ResetState () { active = pending = -1; }
	}
}
