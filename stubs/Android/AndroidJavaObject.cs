// Plain stand-in for the engine's Android bridge (AndroidJavaClass/AndroidJavaObject), written from the scripts' calls.
// A device stand-in: Java objects are plain records; intents keep action, type and extras, and started
// activities are kept in AndroidJavaObject.StartedActivities for the host to read back.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AndroidJavaObject {
		// Host side: every intent passed to startActivity, oldest first.
		public static readonly List<AndroidJavaObject> StartedActivities = new List<AndroidJavaObject> ();
		static readonly AndroidJavaObject currentActivity = new AndroidJavaObject ("android.app.Activity");

		public readonly string ClassName;
		public readonly object[] Args; // constructor or factory arguments (e.g. the string an android.net.Uri was parsed from)
		public string Action, Type; // intent action and MIME type
		public readonly Dictionary<string, object> Extras = new Dictionary<string, object> ();

		public AndroidJavaObject (string className, params object[] args) { ClassName = className; Args = args; }

		public void Call (string methodName, params object[] args) { Run (methodName, args); }
		public T Call<T> (string methodName, params object[] args) { return (T)Run (methodName, args); }
		public T CallStatic<T> (string methodName, params object[] args) { return (T)Run (methodName, args); }

		public T GetStatic<T> (string fieldName) {
			if (ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)(object)currentActivity;
			if (ClassName == "android.content.Intent") {
				// Platform constants: ACTION_SEND -> android.intent.action.SEND, EXTRA_TEXT -> android.intent.extra.TEXT
				int cut = fieldName.IndexOf ('_');
				if (cut > 0) return (T)(object)("android.intent." + fieldName.Substring (0, cut).ToLowerInvariant () + "." + fieldName.Substring (cut + 1));
			}
			throw new Exception ("No static field " + ClassName + "." + fieldName);
		}

		object Run (string methodName, object[] args) {
			switch (ClassName + "." + methodName) {
			case "android.content.Intent.setAction": Action = (string)args[0]; return this;
			case "android.content.Intent.setType": Type = (string)args[0]; return this;
			case "android.content.Intent.putExtra": Extras[(string)args[0]] = args[1]; return this;
			case "android.content.Intent.createChooser":
				var chooser = new AndroidJavaObject ("android.content.Intent") { Action = "android.intent.action.CHOOSER" };
				chooser.Extras["android.intent.extra.INTENT"] = args[0];
				chooser.Extras["android.intent.extra.TITLE"] = args[1];
				return chooser;
			case "android.net.Uri.parse": return new AndroidJavaObject ("android.net.Uri", args);
			case "android.app.Activity.startActivity": StartedActivities.Add ((AndroidJavaObject)args[0]); return null;
			}
			throw new Exception ("No method " + ClassName + "." + methodName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base (className) {}
	}
}
