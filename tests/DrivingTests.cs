/*
 * Drives the level scene through scripted commands and checks the car, its dashboard buttons,
 * fuel, money, map and minimap against fixed expected values. Each test loads a scene and then
 * issues Do commands or button presses. It advances simulated time with Wait or Host.Run and
 * inspects components found by type or by object name. The static helpers resolve their objects
 * again on every call, so they stay valid after a test reloads a scene.
 */
using System;
using UnityEngine;
using ChartboostSDK;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class DrivingTests : GameTest {
	static GameController3 Gc { get { return Find<GameController3> (); } }
	static RCC_CarControllerV3 Rcc { get { return Car.GetComponent<RCC_CarControllerV3> (); } }
	static Gasoline Gas { get { return Car.GetComponent<Gasoline> (); } }
	static Color Col (string name) { return Named (name).GetComponent<Image> ().color; }
	/// <summary>
	/// Checks the lookup result first, so an object missing from the scene reads as not shown
	/// instead of throwing.
	/// </summary>
	static bool On (string name) { var go = Named (name); return go && go.activeInHierarchy; }
	/// <summary>
	/// Runs the given seconds in coarse 0.25-second physics steps, so long waits such as the
	/// 60-second siren wait stay cheap. It then restores the previous fixed step so later physics
	/// is unaffected.
	/// </summary>
	static void Wait (float s) { var f = Time.fixedDeltaTime; Time.fixedDeltaTime = 0.25f; Host.Run (s, 0.25f); Time.fixedDeltaTime = f; }
	static void Press (string name) { Named (name).GetComponent<Button> ().Press (); }
	/// <summary>
	/// Vectors count as equal when they lie within 0.01 units of each other, and a failure message
	/// prints both values.
	/// </summary>
	static void Near (Vector3 a, Vector3 b) { Assert.True ((a - b).magnitude < 0.01f, a + " != " + b); }

	[Fact]
	public void SoloLevelSpawnsTunedCarFollowedByCameraMapNavigatorAndPauses () {
		PlayerInfo.CurrentCar = "sedan";
		// The plate number is the last pipe-separated field of the stored tuning string, so
		// "AB123" should appear on the spawned car's plate.
		PlayerPrefs.SetString ("tuning_state_sedan", "-1|-1|1||AB123");
		Load (Constants.LEVEL_SCENE);
		Assert.StartsWith ("car_sedan", Car.name);
		// The car must spawn at the Spawn0 marker, within the 0.01 tolerance.
		Near (Named ("Spawn0").transform.position, Car.transform.position);
		Assert.Equal ("AB123", Car.GetComponentInChildren<CarNumber> ().numberText.text);
		var cam = Find<RCC_Camera> ();
		Assert.Equal (Car.transform, cam.playerCar);
		Assert.Equal (Car.transform, Find<GPSNavigator> ().target);
		// The navigation arrow measures from the camera pivot, not from the car body.
		Assert.Equal (cam.pivot.transform, Find<NavigationTransform> ().selfTransform);
		// Pausing sets the freeze time scale. Both Continue and a second Escape restore normal
		// speed.
		Do ("press Pause");
		Assert.Equal (Constants.FREEZE_TIME, Time.timeScale);
		Do ("press Continue");
		Assert.Equal (1, Time.timeScale);
		Do ("key Escape");
		Assert.True (On ("PausePanel"));
		Assert.Equal (Constants.FREEZE_TIME, Time.timeScale);
		Do ("key Escape");
		Assert.False (On ("PausePanel"));
		// Every pause-menu exit must reset time to full speed and pass through the loading scene.
		// The loading scene hands over to the target scene within two seconds.
		foreach (var (button, scene) in new [] { ("Restart", Constants.LEVEL_SCENE), ("ToGarage", Constants.GARAGE_SCENE), ("ToMenu", Constants.MENU_SCENE) }) {
			Load (Constants.LEVEL_SCENE);
			Do ("press Pause");
			Do ("press " + button);
			Assert.Equal (1, Time.timeScale);
			Assert.Equal (Constants.LOADING_SCENE, Scene);
			Host.Run (2);
			Assert.Equal (scene, Scene);
		}
	}

	[Fact]
	public void LightButtonsShowTheirColoursAndHornPlays () {
		Load (Constants.LEVEL_SCENE);
		Do ("press Emergency");
		// Emergency turns on all indicators and tints its button red. Choosing a side indicator
		// turns the previous button back to white, so only one light button is highlighted at a
		// time.
		Assert.Equal (RCC_CarControllerV3.IndicatorsOn.All, Rcc.indicatorsOn);
		Assert.Equal (Color.red, Col ("Emergency"));
		Do ("press LeftLight");
		Assert.Equal (Color.yellow, Col ("LeftLight"));
		Assert.Equal (Color.white, Col ("Emergency"));
		Do ("press RightLight");
		Assert.Equal (Color.yellow, Col ("RightLight"));
		Assert.Equal (Color.white, Col ("LeftLight"));
		// Pressing the active side indicator a second time switches all indicators off.
		Do ("press RightLight");
		Assert.Equal (RCC_CarControllerV3.IndicatorsOn.Off, Rcc.indicatorsOn);
		Do ("press FrontLight");
		Assert.True (Rcc.highBeamHeadLightsOn);
		Assert.Equal (Color.cyan, Col ("FrontLight"));
		var horn = Car.GetComponentInChildren<Horn> ().GetComponent<AudioSource> ();
		// A held horn keeps playing past two seconds until it is released. A single press plays a
		// short sound that has ended by 1.2 seconds.
		Do ("press Horn");
		Wait (2);
		Assert.True (horn.isPlaying);
		Do ("press HornUp");
		Assert.False (horn.isPlaying);
		Do ("press HornSingle");
		Assert.True (horn.isPlaying);
		Wait (1.2f);
		Assert.False (horn.isPlaying);
	}

	[Fact]
	public void SirenIsTakenToggledAndEnds () {
		Load (Constants.LEVEL_SCENE);
		var button = Find<GuiController3> ().sirenBtn;
		Assert.False (button.activeSelf);
		// Picking up the siren reveals its button and model, and the horn's audio source switches
		// to the siren clip.
		Do ("tap SirenPickup");
		Assert.True (button.activeSelf);
		var horn = Car.GetComponentInChildren<Horn> ().GetComponent<AudioSource> ();
		Assert.Equal ("siren", horn.clip.name);
		var siren = Car.GetComponentInChildren<Siren> ();
		Assert.True (siren.model.activeSelf);
		Do ("press Siren");
		Assert.True (siren.Active);
		Assert.True (siren.GetComponentInChildren<Blinker> ().enabled);
		// Each press toggles the siren's blinker. The third press starts it again so that the
		// timeout below can end it.
		Do ("press Siren");
		Assert.False (siren.GetComponentInChildren<Blinker> ().enabled);
		Do ("press Siren");
		// The siren expires within 60 seconds: the button and model are hidden and the horn clip
		// returns.
		Wait (60);
		Assert.False (button.activeSelf);
		Assert.False (siren.Active);
		Assert.False (siren.model.activeSelf);
		Assert.Equal ("horn", horn.clip.name);
	}

	[Fact]
	public void GearsControlsDamageCameraHandlesAndReset () {
		Load (Constants.LEVEL_SCENE);
		// Manual mode turns off auto-reverse and shows the gear image, whose sprite name follows
		// the selected gear.
		Do ("press Manual");
		Assert.False (RCC_Settings.Instance.autoReverse);
		Do ("press GearReverse");
		Assert.Equal (-1, Rcc.direction);
		Assert.Equal ("R", Named ("Gears").GetComponent<Image> ().sprite.name);
		Do ("press GearDrive");
		Assert.Equal ("D", Named ("Gears").GetComponent<Image> ().sprite.name);
		Do ("press Automatic");
		Assert.True (RCC_Settings.Instance.autoReverse);
		Assert.False (On ("Gears"));
		// The steering choices are exclusive: each press clears the other steering flags.
		Do ("press SteeringWheel");
		Assert.True (RCC_Settings.Instance.useSteeringWheelForSteering);
		Do ("press Tilt");
		Assert.True (RCC_Settings.Instance.useAccelerometerForSteering);
		Assert.False (RCC_Settings.Instance.useSteeringWheelForSteering);
		Do ("press Arrows");
		Assert.False (RCC_Settings.Instance.useAccelerometerForSteering);
		Do ("press NoDamage");
		Assert.False (Rcc.useDamage);
		Do ("press CloseControls");

		var hands = Car.GetComponentInChildren<hands> (true).gameObject;
		Assert.False (hands.activeSelf);
		// Camera presses move into first-person view, which shows the driver's hands, and then
		// back out of it.
		Do ("press Camera");
		Assert.Equal (RCC_Camera.CameraMode.FPS, Find<RCC_Camera> ().cameraMode);
		Assert.True (hands.activeSelf);
		Do ("press Camera");
		Assert.False (hands.activeSelf);

		var handle = Car.GetComponentInChildren<HighlightHandle> (true);
		Assert.True (handle.enabled);
		// The handle highlight switches itself off within six seconds, and the Handles button
		// turns it back on.
		Wait (6);
		Assert.False (handle.enabled);
		Do ("press Handles");
		Assert.True (handle.enabled);

		// A tilted, spinning car is reset upright, keeping its 90-degree heading, moved to (0, 1,
		// 0) and stopped. A second press straight away leaves it at (0, 1, 0), while a press after
		// a two-second wait puts it at (0, 2, 0).
		Car.transform.rotation = Quaternion.Euler (30, 90, 60);
		Car.GetComponent<Rigidbody> ().angularVelocity = Vector3.one;
		Do ("press ResetCar");
		Near (new Vector3 (0, 90, 0), Car.transform.eulerAngles);
		Near (Vector3.up, Car.transform.position);
		Assert.Equal (Vector3.zero, Car.GetComponent<Rigidbody> ().angularVelocity);
		Do ("press ResetCar");
		Near (Vector3.up, Car.transform.position);
		Wait (2);
		Do ("press ResetCar");
		Near (Vector3.up * 2, Car.transform.position);
	}

	[Fact]
	public void FuelDrainsShowsLowLevelAndRefillsAtStation () {
		// Starting from 30, ten seconds drain between 0.4 and 0.6 units. The gauge is green at
		// that level and turns red once the tank is set to 15.
		PlayerPrefs.SetFloat ("gasoline", 30);
		Load (Constants.LEVEL_SCENE);
		Wait (10);
		Assert.InRange (Gas.gasoline, 29.4f, 29.6f);
		Assert.Equal (Color.green, Col ("GasLevel"));
		Gas.gasoline = 15;
		Wait (0.1f);
		Assert.Equal (Color.red, Col ("GasLevel"));
		Assert.False (On ("GasPlace"));
		// Reaching the station position shows the fuel place. Twenty seconds there fill the tank
		// to 100, save that value and hide the place again.
		Do ("move car 0 0 60");
		Assert.True (On ("GasPlace"));
		Wait (20);
		Assert.InRange (Gas.gasoline, 99.5f, 100);
		Assert.Equal (100, PlayerPrefs.GetFloat ("gasoline"));
		Assert.False (On ("GasPlace"));
	}

	[Fact]
	public void FuelEndedStopsEngineThenVideoCansAndFreightRefuel () {
		Load (Constants.MENU_SCENE);
		Load (Constants.LEVEL_SCENE);
		Gas.gasoline = 0.01f;
		Wait (1);
		// An empty tank stops the engine, shows the fuel help panel and saves 0, and five more
		// seconds leave the level at exactly 0.
		Assert.False (Rcc.engineRunning);
		Assert.True (On ("FuelHelp"));
		Assert.Equal (0, PlayerPrefs.GetFloat ("gasoline", -1));
		Wait (5);
		Assert.Equal (0, Gas.gasoline);
		// The ad networks are set up before the press so that the rewarded video completes. The
		// reward adds 20 units, restarts the engine and hides the help.
		AdColony.SetAvailable (false, true);
		Advertisement.SetReady (AdsManager.Instance.unityadsZoneV4VC_GP, true);
		Chartboost.SetAvailable (false, true);
		Do ("press RefuelByVideo");
		Assert.InRange (Gas.gasoline, 19.9f, 20);
		Assert.True (Rcc.engineRunning);
		Assert.False (On ("FuelHelp"));
		Gas.gasoline = 0.01f;
		Wait (1);
		// Choosing cans opens the cans dialog in place of the help. Completing the freight mission
		// then fills the tank to 100, restarts the engine and saves 100.
		Do ("press RefuelWithCans");
		Assert.True (On ("CansDialog"));
		Assert.False (On ("FuelHelp"));
		Gc.OnFreightMissionComplete ();
		Assert.InRange (Gas.gasoline, 99.9f, 100);
		Assert.True (Rcc.engineRunning);
		Assert.Equal (100, PlayerPrefs.GetFloat ("gasoline"));
	}

	[Fact]
	public void NearCarIsLeftAndEnteredOnFoot () {
		Load (Constants.LEVEL_SCENE);
		var enter = Car.GetComponent<RCC_EnterExitCar> ();
		Assert.False (On ("Player"));
		// Leaving the car places the on-foot player two units to the car's left. The map target
		// switches to the first-person camera.
		Do ("press ExitCar");
		var player = Named ("Player");
		Assert.True (player.activeInHierarchy);
		Assert.False (enter.isPlayerIn);
		Near (Car.transform.position - Car.transform.right * 2, player.transform.position);
		Assert.Equal (player.GetComponent<FPSController> ().FPSCamera.transform, Find<GPSNavigator> ().target);
		// After `move Player 40 0 0` the enter button does nothing. After `move Player 3 0 0` it
		// puts the player back in the car and points the map at the car again.
		Do ("move Player 40 0 0");
		Wait (0.5f);
		Do ("press EnterCar");
		Assert.True (player.activeSelf);
		Do ("move Player 3 0 0");
		Do ("press EnterCar");
		Assert.False (player.activeSelf);
		Assert.True (enter.isPlayerIn);
		Assert.Equal (Car.transform, Find<GPSNavigator> ().target);
	}

	[Fact]
	public void MoneyIsKeptAddedSpentAndTakenWithEventsAndSound () {
		// Money is preloaded under the string form of the key's hash code, stored as the Base64 of
		// the integer's bytes, so the level opens showing 1234.
		PlayerPrefs.SetString ("player_money".GetHashCode ().ToString (), Convert.ToBase64String (BitConverter.GetBytes (1234)));
		Load (Constants.LEVEL_SCENE);
		Assert.Equal ("1234", Named ("MoneyText").GetComponent<Text> ().text);
		var money = Find<PlayerMoney> ();
		var source = money.GetComponent<AudioSource> ();
		int changed = 0;
		// The listener sums every reported change. 766 added minus 500 spent gives 266, so neither
		// the refused 1501 nor the zero add changes that sum.
		money.onMoneyChanged.AddListener (v => changed += v);
		money.withSound = true;
		// 1234 + 766 = 2000, and because withSound is set the gain plays the coin sound.
		money.AddMoney (766);
		Assert.Equal ("2000", Named ("MoneyText").GetComponent<Text> ().text);
		Assert.True (source.isPlaying);
		Assert.True (money.GetMoney (500));
		Assert.False (money.GetMoney (1501));
		money.AddMoney (0);
		Assert.Equal (1500, money.Money);
		Assert.Equal (266, changed);
		source.Stop ();
		// GetAll empties the balance without sound and updates the text to 0.
		money.GetAll ();
		Assert.Equal (0, money.Money);
		Assert.False (source.isPlaying);
		Assert.Equal ("0", Named ("MoneyText").GetComponent<Text> ().text);
		// With debug set, a spend of 5 succeeds even though the balance is 0.
		money.debug = true;
		Assert.True (money.GetMoney (5));
	}

	[Fact]
	public void MapProjectsZoomsPansShowsIconsLegendAndTarget () {
		Load (Constants.LEVEL_SCENE);
		var map = Find<GPSNavigator> ();
		// World x and z map to screen x and y at one fifth of their size, and height is dropped.
		// For example, (-250, 7, 250) gives (-50, 50, 0).
		Near (new Vector3 (-50, 50, 0), map.CalculateScreenPosition (new Vector3 (-250, 7, 250)));
		Near (new Vector3 (100, -100, 0), map.CalculateScreenPosition (new Vector3 (500, 0, -500)));
		// Zoom stays between 1 and 10: six presses end at 10, ten zoom-outs end at 1, and one
		// press from 1 gives 2. The label shows one decimal.
		for (int i = 0; i < 6; i++) Press ("ZoomIn");
		Host.Run (1);
		Assert.Equal (10, map.ZoomFactor, 3);
		Assert.Equal ("10.0x", Named ("Zoom").GetComponent<Text> ().text);
		for (int i = 0; i < 10; i++) Press ("ZoomOut");
		Host.Run (1);
		Assert.Equal (1, map.ZoomFactor, 3);
		Do ("press ZoomIn");
		Host.Run (1);
		Assert.Equal (2, map.ZoomFactor, 3);

		// Drags on the screen: one starts right of the 200-unit touch area at the top-left corner, one inside it
		var swipe = Vector2.zero;
		map.gesture.onSwipe += v => swipe = v;
		foreach (var from in new [] { new Vector3 (250, 600, 0), new Vector3 (50, 600, 0) }) {
			Input.mousePosition = from;
			Input.SetKey (KeyCode.Mouse0, true);
			Host.Step ();
			Input.mousePosition = from + new Vector3 (100, 20, 0);
			Host.Step ();
			Input.SetKey (KeyCode.Mouse0, false);
			Host.Step ();
		}
		// The asserts count the 100 by 20 motion of one drag. The swipe event and the minimap
		// rectangle get it raw, and the offset gets it halved to (50, 10) at zoom 2.
		Near (new Vector2 (50, 10), map.offset);
		Near (new Vector2 (100, 20), swipe);
		Near (new Vector3 (100, 20, 0), map.minimapRect.localPosition);

		// One frame after creation, each enabled projectable gets an icon in the container. The
		// shop at (-100, 0, 100) lands at (-20, 20) by the same one-fifth scale, and the legend
		// icon is drawn at half size. Disabling both removes their icons and empties the legend
		// list.
		var shop = new GameObject ("Shop").AddComponent<MapProjectable> ();
		shop.transform.position = new Vector3 (-100, 0, 100);
		var legend = new GameObject ("Legend").AddComponent<LegendMapProjectable> ();
		Host.Step ();
		Assert.Equal (2, map.container.childCount);
		Near (new Vector3 (-20, 20, 0), map.container.GetChild (0).localPosition);
		Near (Vector3.one * 0.5f, map.container.GetChild (1).localScale);
		shop.enabled = legend.enabled = false;
		Host.Step ();
		Assert.Equal (0, map.container.childCount);
		Assert.Empty (map.legendIcons);

		Assert.False (On ("MapTarget"));
		// The target marker is shown only while a target is set, and it sits at the target's
		// projected position.
		map.SetTarget (shop.transform);
		Assert.True (On ("MapTarget"));
		Near (new Vector3 (-20, 20, 0), map.targetTransform.localPosition);
		map.SetTarget (null);
		Assert.False (On ("MapTarget"));
	}

	[Fact]
	public void MinimapFollowsArrowShowsDistanceAndNavigatorTurns () {
		Load (Constants.LEVEL_SCENE);
		Do ("move car 100 0 200");
		var cam = Find<RCC_Camera> ().transform.position;
		var minimap = Find<MinimapController> ();
		// The minimap rectangle moves opposite to the camera, with world z on the rectangle's y
		// axis, scaled by scaleFactor.
		Near (new Vector3 (cam.x, cam.z, cam.y) * -minimap.scaleFactor, minimap.minimapRect.localPosition);
		var path = Find<MinimapPathGraphic> ().Mesh;
		Assert.Equal ((8, 6), (path.currentVertCount, path.currentIndexCount));

		var nav = Find<NavigationTransform> ();
		Assert.False (On ("NavArrow"));
		var goal = new GameObject ("Goal").transform;
		// Distances under a kilometre read in whole metres, so 320.5 shows as 320m. Larger ones
		// read in kilometres with one decimal, so 1250 shows as 1.3km.
		goal.position = cam + new Vector3 (0, 0, 320.5f);
		nav.Target = goal;
		Wait (0.1f);
		Assert.Equal ("320m", Named ("Distance").GetComponent<Text> ().text);
		goal.position = cam + new Vector3 (1250, 0, 0);
		Wait (0.1f);
		Assert.Equal ("1.3km", Named ("Distance").GetComponent<Text> ().text);
		nav.ClearTarget ();
		Assert.False (On ("NavArrow"));

		// A Navigator aimed at an object off its axis turns toward it, so its z rotation is no
		// longer zero after half a second.
		var arrow = new GameObject ("Arrow").AddComponent<Navigator> ();
		goal.position = new Vector3 (10, 10, 0);
		Host.Step ();
		arrow.SetTarget (goal.gameObject);
		Host.Run (0.5f);
		Assert.NotEqual (0, arrow.transform.rotation.z);
	}
}
