/*
 * Drives the game through scripted scenarios covering several areas: the loading and splash
 * scenes, Photon free-ride matchmaking and state sync, ad network rotation with rewarded video,
 * and brush pickups. Each fact runs on the GameTest harness. Load switches scenes, Host.Run and
 * Host.Step advance time, Do sends a command string to the UI, and Named and Find look objects up
 * in the current scene. The Photon and ad classes used here expose setters such as SetAvailable,
 * SetReady and AddRemotePlayer, and record what was shown in fields such as LastShown. A test
 * arranges availability, calls the code under test, then reads those records. Ad state lives on
 * the static AdsManager.Instance and in PlayerPrefs, so each test arranges the state it relies on.
 */
using System;
using System.IO;
using System.Linq;
using ChartboostSDK;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class OnlineAdsTests : GameTest {
	/// <summary>
	/// Reads Instance on every access rather than caching it, so calls always reach whatever
	/// manager is current after a scene load.
	/// </summary>
	static AdsManager Ads { get { return AdsManager.Instance; } }

	/// <summary>
	/// The car set here is what the joined player later reports as its Car, so the
	/// tuning_state_hatch preference is the one that gets published.
	/// </summary>
	static void Online () {
		PlayerInfo.CurrentCar = "hatch";
		Load (Constants.FREE_RIDE_SCENE);
	}

	/// <summary>
	/// Needs the nickname panel that Online brings up; the default name is the one later asserted
	/// on PlayerInfo.Nickname.
	/// </summary>
	static void Join (string nickname = "Bob") {
		Do ("type Nickname " + nickname);
		Do ("press Join");
	}

	[Fact]
	public void LoadingScreenLoadsPrefSceneAndResumesAfterAnInterstitial () {
		Load (Constants.MENU_SCENE);
		// 13 seconds is longer than the 12.1 seconds the ad-delay test waits before a first
		// interstitial can show, so the ShowAds call below is not held back.
		Host.Run (13);
		Do ("press Garage");
		Assert.Equal (Constants.LOADING_SCENE, Scene);
		// First flag arms interstitials and second arms rewarded video, so the Loading location's
		// ad goes to Chartboost at Default.
		Chartboost.SetAvailable (true, false);
		Ads.ShowAds (AdsManager.Location.Loading);
		Assert.Equal (CBLocation.Default, Chartboost.LastShown);
		// A single step after the interstitial is enough for the loader to finish into the garage.
		Host.Step ();
		Assert.Equal (Constants.GARAGE_SCENE, Scene);
		// The loading scene picks its target from SCENE_TO_LOAD_PREF; half a second in it is still
		// showing, one more second reaches the menu.
		PlayerPrefs.SetString (Constants.SCENE_TO_LOAD_PREF, Constants.MENU_SCENE);
		Load (Constants.LOADING_SCENE, 0.5f);
		Assert.Equal (Constants.LOADING_SCENE, Scene);
		Host.Run (1);
		Assert.Equal (Constants.MENU_SCENE, Scene);
	}

	[Fact]
	public void LoadingPausedForAdsStillLoadsAfter30Seconds () {
		PlayerPrefs.SetString (Constants.SCENE_TO_LOAD_PREF, Constants.GARAGE_SCENE);
		Load (Constants.LOADING_SCENE);
		// WaitAds(true) holds the loader; 29 seconds keeps it held, and 1.5 more passes the
		// 30-second limit in the test name, so it loads anyway.
		Find<LevelLoader> ().WaitAds (true);
		Host.Run (29);
		Assert.Equal (Constants.LOADING_SCENE, Scene);
		Host.Run (1.5f);
		Assert.Equal (Constants.GARAGE_SCENE, Scene);
	}

	[Fact]
	public void SplashFadesInThenOutAndLoadsMenu () {
		Load ("Splash", 0.5f);
		Assert.True (Named ("Logo").GetComponent<Image> ().color.a > 0.99f);
		Assert.Equal ("Splash", Scene);
		Host.Run (1.5f);
		Assert.Equal (Constants.MENU_SCENE, Scene);

		// Resets the harness so a bare ScreenFader1 can be timed alone: black at start, white
		// after 1 second, Scene still the empty string at 4.5 seconds, nextLevelName loaded by
		// 5.5.
		Host.Reset ();
		var go = new GameObject ("Logo1");
		var image = go.AddComponent<Image> ();
		var fader = go.AddComponent<ScreenFader1> ();
		fader.nextLevelName = Constants.GARAGE_SCENE;
		Assert.Equal (Color.black, image.color);
		Host.Run (1);
		Assert.Equal (Color.white, image.color);
		Host.Run (3.5f);
		Assert.Equal ("", Scene);
		Host.Run (1);
		Assert.Equal (Constants.GARAGE_SCENE, Scene);
	}

	[Fact]
	public void OnlineFreeRideJoinsSpawnsSeesOthersAndLeavesToGarage () {
		// Three leading fields, twenty stars brush entries joined by semicolons, then the car
		// number BOB-1; the tuning_state_part1 check below shows it is published in parts that
		// TuningState reassembles into this exact string.
		string tuning = "1|2|1|" + string.Join (";", Enumerable.Repeat ("stars,1,0.5,0.5", 20)) + "|BOB-1";
		PlayerPrefs.SetString ("tuning_state_hatch", tuning);
		Online ();
		Assert.Null (Named ("Connecting"));
		Assert.NotNull (Named ("NicknamePanel"));
		Do ("key Escape");
		Join ();
		Assert.True (PhotonNetwork.inRoom);
		Assert.Null (Named ("OnlineCanvas"));
		// The room chosen for a free ride carries its type and map in the room_type and room_map
		// custom properties.
		Assert.Equal (new object[] { RoomType.FREE_RIDE, Constants.FREE_RIDE_SCENE }, new [] { PhotonNetwork.room.customProperties ["room_type"], PhotonNetwork.room.customProperties ["room_map"] });
		Assert.Equal ("Bob", PlayerInfo.Nickname);
		var me = PhotonMatchmaker.Player;
		Assert.Equal (new [] { "Bob", "hatch", tuning }, new [] { me.Nickname, me.Car, me.TuningState });
		Assert.True (PhotonNetwork.player.customProperties.ContainsKey ("tuning_state_part1"));
		// After Save, fetching PhotonMatchmaker.Player again returns the new colour, number and
		// tuning.
		me.CarColor = 2;
		me.CarNumber = "BOB-2";
		me.TuningState = "1|2|1||BOB-2";
		me.Save ();
		me = PhotonMatchmaker.Player;
		Assert.Equal ((2, "BOB-2", "1|2|1||BOB-2"), (me.CarColor, me.CarNumber, me.TuningState));
		Assert.Contains (Car.transform.position, Find<GameController3> ().multiplayerSpawnPoints.Cast<Transform> ().Select (t => t.position));
		Assert.True (Car.GetComponent<PhotonView> ().isMine);
		// The counter excludes the local player: 0 while alone, 1 once Ann joins.
		Assert.Equal ("players around : 0", Named ("PlayersCount").GetComponent<Text> ().text);

		// Ann's tuning arrives as part0 1|2|1||RM and part1 T-1. Joined, they read 1|2|1||RMT-1,
		// and the last field, RMT-1, is what her car's number label shows. Her sedan state is
		// never written to local PlayerPrefs.
		var ann = PhotonNetwork.AddRemotePlayer (null, "Ann", new Hashtable { { "player_car", "sedan" }, { "nickname", "Ann" }, { "tuning_state_part0", "1|2|1||RM" }, { "tuning_state_part1", "T-1" } });
		var other = PhotonNetwork.InstantiateRemote (ann, "Cars/sedan_online", new Vector3 (100, 0, 100), Quaternion.identity);
		Host.Run (0.2f);
		var profile = other.GetComponent<ProfileHolder> ();
		Assert.True (profile.enabled);
		Assert.Equal ("Ann", profile.nicknameText.text);
		// The name billboard turns toward the RCC camera.
		Assert.Equal (Find<RCC_Camera> ().transform, profile.billboardCanvas.lookTransform);
		Assert.Equal ("RMT-1", other.GetComponentInChildren<CarNumber> ().numberText.text);
		Assert.False (PlayerPrefs.HasKey ("tuning_state_sedan"));
		Assert.Equal ("players around : 1", Named ("PlayersCount").GetComponent<Text> ().text);

		Car.GetComponent<RCC_CarControllerV3> ().steerInput = 0.5f;
		var sent = Car.transform.position;
		// Transfer writes the owner's view straight into the copy; one step later the copy is
		// within 0.01 of the sent position and has the same steerInput.
		PhotonView.Transfer (Car.GetComponent<PhotonView> (), other.GetComponent<PhotonView> ());
		Host.Step ();
		Assert.True (Vector3.Distance (sent, other.transform.position) < 0.01f);
		Assert.Equal (0.5f, other.GetComponent<RCC_CarControllerV3> ().steerInput);
		// A car instantiated by the local player, with its copy created elsewhere, ends exactly on
		// the sender's position half a second after a transfer.
		var sport = PhotonNetwork.Instantiate ("Cars/sport_online", new Vector3 (30, 0, 50), Quaternion.identity, 0);
		var sportCopy = PhotonNetwork.InstantiateRemote (ann, "Cars/sport_online", new Vector3 (100, 0, 100), Quaternion.identity);
		PhotonView.Transfer (sport.GetComponent<PhotonView> (), sportCopy.GetComponent<PhotonView> ());
		Host.Run (0.5f);
		Assert.Equal (new Vector3 (30, 0, 50), sportCopy.transform.position);

		// Leaving through the pause menu disconnects at once; the garage follows within 2 seconds.
		Do ("press Pause");
		Do ("press ToGarage");
		Assert.False (PhotonNetwork.connected);
		Host.Run (2);
		Assert.Equal (Constants.GARAGE_SCENE, Scene);
	}

	[Fact]
	public void JoinCreatesRoomWhenNoneMatches () {
		// The room is for a different map, so Join must create its own room, which also gets 5 max
		// players.
		PhotonNetwork.AddRoom ("other map", new Hashtable { { "room_type", RoomType.FREE_RIDE }, { "room_map", "Elsewhere" } }, 5);
		Online ();
		Join ();
		Assert.True (PhotonNetwork.inRoom);
		Assert.NotEqual ("other map", PhotonNetwork.room.name);
		Assert.Equal (5, PhotonNetwork.room.maxPlayers);
		var holder = PhotonMatchmaker.Room;
		Assert.Equal (RoomType.FREE_RIDE, holder.Type);
		Assert.Equal (Constants.FREE_RIDE_SCENE, holder.Map);
		Assert.NotNull (Car);
	}

	class FreeRideJoiner : PhotonMatchmakerBehaviour {
		/// <summary>
		/// Exposes JoinFreeRide through a public method so a test can pass an explicit map.
		/// </summary>
		public void Join (string map) { JoinFreeRide (map); }
	}

	[Fact]
	public void FreeRideJoinAsksForItsMap () {
		// Connects and waits 0.2 seconds before joining; the created room then records Harbour as
		// its map.
		PhotonNetwork.ConnectUsingSettings ("1.0");
		var joiner = new GameObject ("Joiner").AddComponent<FreeRideJoiner> ();
		Host.Run (0.2f);
		joiner.Join ("Harbour");
		Host.Run (0.2f);
		Assert.Equal ((RoomType.FREE_RIDE, "Harbour"), (PhotonMatchmaker.Room.Type, PhotonMatchmaker.Room.Map));
	}

	[Fact]
	public void JoinEntersMatchingRoomAtAFreeSpawnPoint () {
		// Ann already occupies this matching room. Cars are placed on spawn points 0 and 1 so the
		// joining car must land on point 2.
		var room = PhotonNetwork.AddRoom ("friends", new Hashtable { { "room_type", RoomType.FREE_RIDE }, { "room_map", Constants.FREE_RIDE_SCENE } }, 5);
		PhotonNetwork.AddRemotePlayer (room, "Ann");
		Online ();
		var spawns = Find<GameController3> ().multiplayerSpawnPoints;
		foreach (var i in new [] { 0, 1 })
			UnityEngine.Object.Instantiate (ContentSettings.Instance.cars [1].gameModel, spawns.GetChild (i).position, Quaternion.identity);
		Host.Run (0.2f);
		Join ();
		Assert.Same (room, PhotonNetwork.room);
		Assert.Equal (2, room.playerCount);
		Assert.Equal (spawns.GetChild (2).position, Car.transform.position);
		Assert.Equal ("players around : 1", Named ("PlayersCount").GetComponent<Text> ().text);
	}

	[Fact]
	public void LostConnectionReturnsToGarage () {
		Online ();
		Join ();
		// A server timeout drops the room and routes through the loading scene to the garage
		// within 2 seconds.
		PhotonNetwork.LoseConnection (DisconnectCause.DisconnectByServerTimeout);
		Host.Run (0.2f);
		Assert.False (PhotonNetwork.inRoom);
		Assert.Equal (Constants.LOADING_SCENE, Scene);
		Host.Run (2);
		Assert.Equal (Constants.GARAGE_SCENE, Scene);
	}

	[Fact]
	public void SunAndTransformCopiesFollowTheirOwner () {
		Online ();
		Join ();
		var ann = PhotonNetwork.AddRemotePlayer (null, "Ann");
		// Builds a networked object whose BillboardObject is listed in componentsToDisable. After
		// a step that component stays enabled only on the locally owned sun and on the box with a
		// null owner, and both copies owned by Ann disable it.
		GameObject Net<T> (PhotonPlayer owner) where T : NetworkObject {
			var go = new GameObject (typeof (T).Name);
			go.AddComponent<PhotonView> ().owner = owner;
			go.AddComponent<T> ().componentsToDisable = new MonoBehaviour[] { go.AddComponent<BillboardObject> () };
			return go;
		}
		var sun = Net<NetworkSun> (PhotonNetwork.player);
		var sunCopy = Net<NetworkSun> (ann);
		var box = Net<NetworkTransform> (null);
		var boxCopy = Net<NetworkTransform> (ann);
		Host.Step ();
		Assert.Equal (new [] { true, false, true, false }, new [] { sun, sunCopy, box, boxCopy }.Select (g => g.GetComponent<BillboardObject> ().enabled));
		sun.transform.rotation = Quaternion.Euler (50, 30, 0);
		// Sun transfer carries rotation; box transfer carries position and rotation.
		PhotonView.Transfer (sun.GetComponent<PhotonView> (), sunCopy.GetComponent<PhotonView> ());
		Assert.True (SameRotation (sun.transform.rotation, sunCopy.transform.rotation));
		box.transform.position = new Vector3 (1, 2, 3);
		box.transform.rotation = Quaternion.Euler (0, 90, 0);
		PhotonView.Transfer (box.GetComponent<PhotonView> (), boxCopy.GetComponent<PhotonView> ());
		Assert.Equal (new Vector3 (1, 2, 3), boxCopy.transform.position);
		Assert.True (SameRotation (box.transform.rotation, boxCopy.transform.rotation));
	}

	[Fact]
	public void AdsWaitForDelayRotateNetworksAndObeyOnOff () {
		Load (Constants.MENU_SCENE);
		Chartboost.SetAvailable (true, false);
		// No ad at first because of the startup delay, none at 12.1 seconds while AdsEnabled is
		// false, then Chartboost once enabled.
		Ads.ShowAds (AdsManager.Location.Pause);
		Assert.Null (Chartboost.LastShown);
		Host.Run (12.1f);
		AdsManager.AdsEnabled = false;
		Ads.ShowAds (AdsManager.Location.Pause);
		Assert.Null (Chartboost.LastShown);
		AdsManager.AdsEnabled = true;
		Ads.ShowAds (AdsManager.Location.Pause);
		Assert.Equal (CBLocation.Default, Chartboost.LastShown);
		// 59 seconds after the last ad is too soon for another; 1.1 more lets Unity Ads show with
		// an empty zone. Each later 60.1-second wait moves the turn on, to AdColony and then back
		// to Chartboost, which is re-armed first.
		Host.Run (59);
		Advertisement.SetReady (null, true);
		AdColony.SetAvailable (true, false);
		Ads.ShowAds (AdsManager.Location.MainMenu);
		Assert.Null (Advertisement.LastShownZone);
		Host.Run (1.1f);
		Ads.ShowAds (AdsManager.Location.MainMenu);
		Assert.Equal ("", Advertisement.LastShownZone);
		Host.Run (60.1f);
		Ads.ShowAds (AdsManager.Location.Garage);
		Assert.Equal ("zone-video", AdColony.LastShownZone);
		Host.Run (60.1f);
		Chartboost.SetAvailable (true, false);
		Ads.ShowAds (AdsManager.Location.MainMenu);
		Assert.Equal (CBLocation.MainMenu, Chartboost.LastShown);

		// More games opens profileGooglePlayUrl; the market page opens googlePlayUrl.
		Ads.ShowMoreGames ();
		Assert.Equal (Ads.profileGooglePlayUrl, Application.LastOpenedUrl);
		Ads.OpenMarketPage ();
		Assert.Equal (Ads.googlePlayUrl, Application.LastOpenedUrl);
	}

	[Fact]
	public void ThreeFailedInterstitialsSwitchNetwork () {
		Load (Constants.MENU_SCENE);
		Host.Run (12.1f);
		// Three MainMenu requests with nothing available. Afterwards, with Unity Ads and AdColony
		// both ready, the next ad goes to AdColony and Unity Ads shows nothing.
		for (int i = 0; i < 3; i++) Ads.ShowAds (AdsManager.Location.MainMenu);
		Advertisement.SetReady (null, true);
		AdColony.SetAvailable (true, false);
		Ads.ShowAds (AdsManager.Location.MainMenu);
		Assert.Equal ("zone-video", AdColony.LastShownZone);
		Assert.Null (Advertisement.LastShownZone);
	}

	[Fact]
	public void RewardedVideoRotatesFallsBackAndReportsFailure () {
		Load (Constants.MENU_SCENE);
		int rewards = 0, fails = 0;
		RewardDelegate failed = () => fails++;
		// The static handler is removed in finally so a failed assertion cannot leave it attached
		// for later tests.
		AdsManager.onRewardWatchFailed += failed;
		try {
			// Rewarded calls rotate Unity Ads, then AdColony, then Chartboost, paying each
			// callback once (3 rewards). A fourth call with Chartboost re-armed pays again. The
			// fifth returns false, fires onRewardWatchFailed once and leaves a Chartboost cache
			// request for rewardedVideo at Default.
			Advertisement.SetReady ("rewardedVideo", true);
			AdColony.SetAvailable (false, true);
			Chartboost.SetAvailable (false, true);
			Assert.True (Ads.ShowAdsReward (() => rewards++));
			Assert.Equal ("rewardedVideo", Advertisement.LastShownZone);
			Assert.True (Ads.ShowAdsReward (() => rewards++));
			Assert.Equal ("zone-reward", AdColony.LastShownZone);
			Assert.True (Ads.ShowAdsReward (() => rewards++));
			Assert.Equal (CBLocation.Default, Chartboost.LastShown);
			Assert.Equal (3, rewards);
			Chartboost.SetAvailable (false, true);
			Assert.True (Ads.ShowAdsReward (() => rewards++));
			Assert.Equal (4, rewards);
			Assert.False (Ads.ShowAdsReward (() => rewards++));
			Assert.Equal (new [] { 4, 1 }, new [] { rewards, fails });
			Assert.Equal ("rewardedVideo Default", Chartboost.CacheRequests.Last ());
			// A video closed before its end reports nothing; its callback pays nothing later
			Chartboost.SetAvailable (false, true, 1, false);
			Assert.True (Ads.ShowAdsReward (() => rewards += 10));
			Chartboost.SetAvailable (false, true);
			Assert.True (Ads.ShowAdsReward (() => rewards++));
			// Only the completed video's +1 lands, 4 becomes 5; the +10 callback never pays.
			Assert.Equal (5, rewards);
		} finally {
			AdsManager.onRewardWatchFailed -= failed;
		}
	}

	[Fact]
	public void BrushPickupUnlocksLockedBrush () {
		// The pickup sits at (30,0,30) and shows a stars brush at index 1 or higher that starts
		// locked; tapping unlocks it and removes the pickup.
		Load (Constants.LEVEL_SCENE);
		var holder = Find<BrushHolder> ();
		Assert.Equal (new Vector3 (30, 0, 30), holder.transform.position);
		var stars = PaintSettings.Instance.categories.First (c => c.id == "stars");
		int index = Array.IndexOf (stars.brushes, holder.image.texture);
		Assert.True (index >= 1);
		Assert.False (stars.IsBrushAvailable (index));
		Do ("tap Brush");
		Assert.True (stars.IsBrushAvailable (index));
		Assert.Null (Named ("Brush"));

		// In the garage the unlocked brush is pressed, then Brush_stars(3 - index), for index 1
		// that is Brush_stars2. The hatch's tuning state must then contain a stars entry with the
		// unlocked index.
		Load (Constants.GARAGE_SCENE);
		Do ("press Paint");
		Do ("press Brush_" + holder.image.texture.name);
		Do ("press Brush_stars" + (3 - index));
		Do ("key Mouse0");
		Do ("press ApplyPaint");
		Assert.Contains ("|stars," + index + ",", CarTuningController.TuningStateOf (ContentSettings.Instance.FindCarById ("hatch")));
	}
}
