// Plain stand-in for the engine's advertisement package (namespace UnityEngine.Advertisements), written from the scripts' calls.
// No ad service exists: nothing is ready until a test calls Advertisement.SetReady, and only after Initialize.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static readonly HashSet<string> readyZones = new HashSet<string> ();

		// Set by Initialize; zone of the last ad actually shown ("" for the default zone).
		public static string GameId, LastShownZone;

		// Test side: makes one ad ready (or not) in a zone; null or "" is the default zone used by
		// IsReady()/Show(). Showing consumes it.
		public static void SetReady (string zoneId, bool ready) {
			if (ready) readyZones.Add (zoneId ?? ""); else readyZones.Remove (zoneId ?? "");
		}

		public static void Initialize (string gameId) { GameId = gameId; }

		public static bool IsReady () { return IsReady (null); }
		public static bool IsReady (string zoneId) { return GameId != null && readyZones.Contains (zoneId ?? ""); }

		public static void Show () { Show (null, null); }
		public static void Show (string zoneId, ShowOptions options) {
			if (!IsReady (zoneId)) {
				options?.resultCallback?.Invoke (ShowResult.Failed);
				return;
			}
			readyZones.Remove (zoneId ?? "");
			LastShownZone = zoneId ?? "";
			options?.resultCallback?.Invoke (ShowResult.Finished);
		}
	}
}
