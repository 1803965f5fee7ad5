using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Each test starts from empty prefs and no objects, with the example's assets and scenes.</summary>
public abstract class GameTest {
	protected GameTest () {
		Application.persistentDataPath = Path.Combine (Path.GetTempPath (), "cargame-tests");
		UnityEngine.Debug.Quiet = true;
		PhotonNetwork.Reset ();
		Host.Reset ();
		PlayerPrefs.DeleteAll ();
		PlayerInfo.IsAdmin = false;
		ChartboostSDK.Chartboost.SetAvailable (false, false);
		AdColony.SetAvailable (false, false);
		UnityEngine.Advertisements.Advertisement.SetReady (null, false);
		UnityEngine.Advertisements.Advertisement.SetReady ("rewardedVideo", false);
		ChartboostSDK.Chartboost.LastShown = null;
		AdColony.LastShownZone = UnityEngine.Advertisements.Advertisement.LastShownZone = null;
		Assets.Register ();
		Scenes.Register ();
	}

	/// <summary>Loads a scene directly and runs its first frames.</summary>
	protected static void Load (string scene, float seconds = 0.2f) {
		SceneManager.LoadScene (scene);
		Host.Step ();
		Host.Run (seconds);
	}

	/// <summary>The player's input, as the example takes it; fails when the named object is not on screen.</summary>
	protected static void Do (string line) {
		var reply = Game.Do (line);
		Assert.True (reply == null || reply.StartsWith ("["), reply);
	}

	protected static T Find<T> () where T : Object { return Object.FindObjectOfType<T> (); }
	protected static GameObject Named (string name) { return GameObject.Find (name); }
	protected static string Scene { get { return SceneManager.GetActiveScene ().name; } }
	protected static GameObject Car { get { return Find<GameController3> ().GetPlayerCar ().gameObject; } }
	protected static bool SameRotation (Quaternion a, Quaternion b) { return a * Vector3.forward == b * Vector3.forward && a * Vector3.up == b * Vector3.up; }
}
