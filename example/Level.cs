// The driving level: the car's spawn, camera, HUD, map and navigator, the gas station and one of
// each mission under a MissionManager. Solo by default, online when its game type says so.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	/// <summary>
	/// Assets.Model puts every car model on this layer, and the girl mission's finish mask is 1
	/// &lt;&lt; CarLayer, which is 256.
	/// </summary>
	public const int CarLayer = 8;

	public static void Level (GameType type) {
		var root = Make.Obj ("GameController");
		// Both controllers share the GameController object; the buttons below call into gc, while
		// gui is given the HUD objects and colours.
		var gc = root.AddComponent<GameController3> ();
		var gui = root.AddComponent<GuiController3> ();
		// The level is built the same for every type; only defaultGameType differs.
		gc.defaultGameType = type;
		gc.enableGasoline = true;
		gc.sirenClips = new [] { new AudioClip { name = "siren", length = 2 } };
		// Solo play has one spawn point, Spawn0; online play has three 4 by 2 by 6 zones at x 0,
		// 10 and 20, z -20, each with a SpawnPointController.
		gc.singlePlayerSpawnPoints = Make.Obj ("SpawnPoints").transform;
		Make.Obj ("Spawn0", gc.singlePlayerSpawnPoints);
		gc.multiplayerSpawnPoints = Make.Obj ("OnlineSpawnPoints").transform;
		for (int i = 0; i < 3; i++)
			Make.Zone ("OnlineSpawn" + i, gc.multiplayerSpawnPoints, new Vector3 (i * 10, 0, -20), new Vector3 (4, 2, 6)).gameObject.AddComponent<SpawnPointController> ();

		var cam = Make.Obj ("MainCamera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera> ();
		// The main camera carries the RCC_Camera the controller uses; the minimap below follows
		// this camera's transform, not the car.
		gc.cameraController = cam.AddComponent<RCC_Camera> ();

		// The player stands at (-5, 0, 0) with an FPS camera as its own child.
		var player = Make.Obj ("Player", null, true, new Vector3 (-5, 0, 0));
		player.AddComponent<PlayerController> ();
		player.AddComponent<FPSController> ().FPSCamera = Make.Add<Camera> ("FPSCamera", player.transform);

		// HUD
		var hud = Make.Add<Canvas> ("HUD").transform;
		gc.commonCanvas = hud.gameObject;
		// Pause, ResetCar and Siren are stored as GameObjects but the light buttons as their
		// Images, which pair with the colours set below: red, yellow, cyan and white.
		gui.btnPause = Make.Btn ("Pause", hud, gc.SetPause).gameObject;
		gui.pauseGui = Make.Obj ("PausePanel", hud, false);
		Make.Btn ("Continue", gui.pauseGui.transform, gc.OnBtnContinue);
		Make.Btn ("Restart", gui.pauseGui.transform, gc.OnBtnRestart);
		Make.Btn ("ToGarage", gui.pauseGui.transform, gc.OnBtnGarage);
		Make.Btn ("ToMenu", gui.pauseGui.transform, gc.OnBtnMenu);
		gui.resetBtn = Make.Btn ("ResetCar", hud, gc.OnBtnResetCar).gameObject;
		gui.sirenBtn = Make.Btn ("Siren", hud, gc.OnBtnSirene).gameObject;
		gui.emergencyBtn = Make.Btn ("Emergency", hud, gc.OnBtnEmergency).image;
		gui.leftLightBtn = Make.Btn ("LeftLight", hud, gc.OnBtnLeftLight).image;
		gui.rightLightBtn = Make.Btn ("RightLight", hud, gc.OnBtnRightLight).image;
		gui.frontLightBtn = Make.Btn ("FrontLight", hud, gc.OnBtnFrontLight).image;
		gui.emergencyBtnColor = Color.red;
		gui.turnLightBtnColor = Color.yellow;
		gui.frontLightBtnColor = Color.cyan;
		gui.inactiveBtnColor = Color.white;
		gui.btnGears = Make.Add<Image> ("Gears", hud, false);
		// Both gears call one method, with 1 for drive and -1 for reverse.
		Make.Btn ("GearDrive", gui.btnGears.transform, () => gc.OnBtnChangeGear (1));
		Make.Btn ("GearReverse", gui.btnGears.transform, () => gc.OnBtnChangeGear (-1));
		gui.driveGearSprite = new Sprite { name = "D" };
		gui.reverseGearSprite = new Sprite { name = "R" };
		gui.playersCountText = Make.Txt ("PlayersCount", hud);
		gui.selectControlGui = Make.Obj ("ControlsPanel", hud, false);
		var controls = gui.selectControlGui.transform;
		// SetControlType takes an int, so each ControlTypeEnum value is cast.
		Make.Btn ("Tilt", controls, () => gc.SetControlType ((int)ControlTypeEnum.Accelerometr));
		Make.Btn ("Arrows", controls, () => gc.SetControlType ((int)ControlTypeEnum.Arrows));
		Make.Btn ("SteeringWheel", controls, () => gc.SetControlType ((int)ControlTypeEnum.SteeringWheel));
		Make.Btn ("Manual", controls, () => gc.SetManualTransmission (true));
		Make.Btn ("Automatic", controls, () => gc.SetManualTransmission (false));
		Make.Btn ("NoDamage", controls, () => gc.SetCarDamage (false));
		Make.Btn ("CloseControls", controls, () => gui.selectControlGui.SetActive (false));
		gui.gasIndicator = Make.Obj ("GasBar", hud).transform;
		gui.gasLevel = Make.Add<Image> ("GasLevel", gui.gasIndicator);
		gui.gasLevel.gameObject.AddComponent<GuiDoScale> ().scale = new Vector3 (0.2f, 0.2f, 0);
		gui.refuelWithCansDialog = Make.Obj ("CansDialog", hud, false);
		Make.Txt ("CansText", gui.refuelWithCansDialog.transform, "Bring a can from the gas station");
		Make.Btn ("CloseCans", gui.refuelWithCansDialog.transform, () => gui.refuelWithCansDialog.SetActive (false));
		gui.noConnectionDialog = Make.Txt ("NoConnection", hud, "No connection").gameObject;
		gui.noConnectionDialog.SetActive (false);
		gui.noVideoDialog = Make.Txt ("NoVideo", hud, "No video available").gameObject;
		gui.noVideoDialog.SetActive (false);
		// FuelHelp starts hidden and offers OnBtnRefuel and RefuelWithCans; the cans dialog above
		// is a separate hidden panel with its own close button.
		gui.helpWhenFuelEnded = Make.Obj ("FuelHelp", hud, false);
		Make.Txt ("FuelHelpText", gui.helpWhenFuelEnded.transform, "Out of fuel!");
		Make.Btn ("RefuelByVideo", gui.helpWhenFuelEnded.transform, gc.OnBtnRefuel);
		Make.Btn ("RefuelWithCans", gui.helpWhenFuelEnded.transform, gc.RefuelWithCans);
		gui.popupObject = Make.Obj ("Popup", hud, false);
		gui.popupImage = Make.Add<Image> ("PopupImage", gui.popupObject.transform);
		Make.Txt ("PopupText", gui.popupObject.transform);
		Make.Btn ("ClosePopup", gui.popupObject.transform, () => gui.popupObject.SetActive (false));
		Make.Btn ("Horn", hud, gc.OnBtnHorn);
		Make.Btn ("HornUp", hud, gc.OnBtnHornUp);
		Make.Btn ("HornSingle", hud, gc.OnBtnHornSingle);
		Make.Btn ("Camera", hud, gc.OnBtnChangeCam);
		Make.Btn ("Handles", hud, gc.OnBtnShowHandles);
		Make.Btn ("EnterCar", hud, gc.PlayerEnterCarNear);
		Make.Btn ("ExitCar", hud, gc.PlayerExitcar);
		Make.Btn ("Controls", hud, () => gui.selectControlGui.SetActive (true));
		Make.Money (hud);

		// Navigation arrow, minimap and map
		var nav = Make.Add<NavigationTransform> ("Navigator", hud);
		// The arrow starts hidden, and its Image's RectTransform is given to the navigator as
		// navigatorRect, with freezeX set.
		nav.navigatorObject = Make.Obj ("NavArrow", nav.transform, false);
		nav.navigatorRect = nav.navigatorObject.AddComponent<Image> ().rectTransform;
		nav.distanceText = Make.Txt ("Distance", nav.navigatorObject.transform);
		nav.freezeX = true;
		var minimap = Make.Add<MinimapController> ("Minimap", hud);
		// A dynamic minimap that draws the path with its MinimapPathGraphic.
		minimap.mapType = MinimapController.MapType.DYNAMIC_MAP;
		minimap.target = cam.transform;
		minimap.minimapRect = Make.Add<Image> ("MinimapImage", minimap.transform).rectTransform;
		minimap.positionRect = Make.Add<Image> ("MinimapPlayer", minimap.transform).rectTransform;
		minimap.drawPath = true;
		minimap.pathGraphic = Make.Add<MinimapPathGraphic> ("MinimapPath", minimap.minimapRect);
		gc.map = Map (hud);

		// Online
		gc.multiplayerCanvas = Make.Add<Canvas> ("OnlineCanvas").gameObject;
		// The online canvas holds a Connecting text and a nickname panel whose Join button calls
		// OnNicknameEntered.
		gc.preloader = Make.Txt ("Connecting", gc.multiplayerCanvas.transform, "Connecting...").gameObject;
		gc.nicknameUI = Make.Obj ("NicknamePanel", gc.multiplayerCanvas.transform);
		gc.nicknameField = Make.Add<InputField> ("Nickname", gc.nicknameUI.transform);
		Make.Btn ("Join", gc.nicknameUI.transform, gc.OnNicknameEntered);
		Make.Obj ("Sun").AddComponent<Light> ().type = LightType.Directional;

		// Solo content: the gas station, pickups and the missions
		var solo = Make.Obj ("SoloContent");
		gc.singlePlayerContent = solo;
		// The station is a 20 by 5 by 20 zone at z 60 whose place, GasPlace, starts inactive and
		// holds the 6 by 5 by 6 GasPump zone.
		var station = Make.Zone ("GasStation", solo.transform, new Vector3 (0, 0, 60), new Vector3 (20, 5, 20)).gameObject.AddComponent<GasStationTrigger> ();
		station.place = Make.Obj ("GasPlace", station.transform, false);
		Make.Zone ("GasPump", station.place.transform, Vector3.zero, new Vector3 (6, 5, 6)).gameObject.AddComponent<GasStationPlace> ();
		var sirenPickup = Make.Zone ("SirenPickup", solo.transform, new Vector3 (-30, 0, 0), Vector3.one);
		// Interacting calls SirenTaked with 60 and then hides the pickup.
		sirenPickup.gameObject.AddComponent<InteractiveObject> ().onInteract.AddListener (() => { gc.SirenTaked (60); sirenPickup.gameObject.SetActive (false); });
		// BrushPickup is created inactive and switched on only after its spawn places and holder
		// are assigned.
		var brushes = Make.Add<BrushUnlockController> ("BrushPickup", solo.transform, false);
		brushes.spawnPointsContainer = Make.Obj ("BrushPlaces", brushes.transform).transform;
		Make.Obj ("BrushPlace", brushes.spawnPointsContainer, true, new Vector3 (30, 0, 30));
		// The holder is its own zone under SoloContent, not under BrushPickup; interacting with it
		// calls OnPickedUp.
		brushes.holder = Make.Zone ("Brush", solo.transform, Vector3.zero, Vector3.one).gameObject.AddComponent<BrushHolder> ();
		brushes.holder.image = brushes.holder.gameObject.AddComponent<RawImage> ();
		brushes.holder.gameObject.AddComponent<InteractiveObject> ().onInteract.AddListener (brushes.OnPickedUp);
		brushes.gameObject.SetActive (true);
		Missions (solo.transform, hud);
	}

	/// <summary>
	/// The full map lives on the HUD, with icons made from a template through Host.Asset, a target
	/// marker, zoom text and ZoomIn and ZoomOut buttons.
	/// </summary>
	static GPSNavigator Map (Transform hud) {
		var map = Make.Add<GPSNavigator> ("Map", hud);
		map.minimapRect = Make.Add<Image> ("MapImage", map.transform).rectTransform;
		map.positionRect = Make.Add<Image> ("MapPlayer", map.transform).rectTransform;
		map.container = Make.Obj ("MapIcons", map.minimapRect).AddComponent<RectTransform> ();
		map.objectTemplate = Host.Asset (() => Make.Add<Image> ("MapIcon").gameObject);
		map.targetTransform = Make.Add<Image> ("MapTarget", map.minimapRect).rectTransform;
		map.zoomFactorText = Make.Txt ("Zoom", map.transform);
		// The map's touch area on the HUD canvas: a fixed frame the size of the 200-unit map at the screen's top-left corner
		var frame = Make.Add<RectTransform> ("MapGestures", map.transform);
		// Screen.height is read once here, so the frame is placed for the screen size at build
		// time.
		frame.position = new Vector3 (0, Screen.height, 0);
		frame.sizeDelta = new Vector2 (200, 200);
		map.gesture = frame.gameObject.AddComponent<RALNEDEX.GestureDetector> ();
		map.gesture.touchOverlay = frame;
		// The three corners tie the world square from (-500, -500) to (500, 500) to the map.
		map.bottomLeft = Point ("BottomLeft", map, -500, -500);
		map.bottomRight = Point ("BottomRight", map, 500, -500);
		map.topRight = Point ("TopRight", map, 500, 500);
		Make.Btn ("ZoomIn", hud, map.ZoomIn);
		Make.Btn ("ZoomOut", hud, map.ZoomOut);
		return map;
	}

	/// <summary>A map corner: a world point and the map point it shows at (the map is 200 units for 1000 m).</summary>
	static GPSNavigator.GPSPoint Point (string name, GPSNavigator map, float x, float z) {
		// The 3D point is a root object at y 0; the 2D point is x / 5, z / 5 under the map image,
		// so (500, -500) shows at (100, -100).
		return new GPSNavigator.GPSPoint {
			pos3dTransform = Make.Obj (name, null, true, new Vector3 (x, 0, z)).transform,
			pos2dTransform = Make.Obj (name, map.minimapRect, true, new Vector3 (x / 5, z / 5, 0)).AddComponent<RectTransform> ()
		};
	}
}
