// The scenes, as builders that create the objects and set the fields the inspector would, wiring
// buttons and events to their handlers. Art is left out: placeholders stand for it.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>Small helpers that stand for the editor's "create object" menu.</summary>
public static class Make {
	/// <summary>
	/// Parents with worldPositionStays false, so position is local to the parent, or to the world
	/// when parent is null or a destroyed object, which Unity's bool test treats as none; the
	/// active state is set last, after placement.
	/// </summary>
	public static GameObject Obj (string name, Transform parent = null, bool active = true, Vector3 position = default (Vector3)) {
		var go = new GameObject (name);
		if (parent) go.transform.SetParent (parent, false);
		go.transform.localPosition = position;
		go.SetActive (active);
		return go;
	}
	/// <summary>
	/// The object gets its active state before the component is added; on an inactive object Unity
	/// holds back Awake until the object is activated.
	/// </summary>
	public static T Add<T> (string name, Transform parent = null, bool active = true) where T : Component {
		return Obj (name, parent, active).AddComponent<T> ();
	}
	public static Text Txt (string name, Transform parent, string text = "") {
		var t = Add<Text> (name, parent);
		t.text = text;
		return t;
	}
	/// <summary>
	/// Each button gets an Image as its target graphic, which Button uses for its tint transitions;
	/// a null onClick leaves the click list empty, so a caller can add a listener after adding
	/// other components, as AddLevel does.
	/// </summary>
	public static Button Btn (string name, Transform parent, UnityAction onClick, bool active = true) {
		var b = Add<Button> (name, parent, active);
		b.targetGraphic = b.gameObject.AddComponent<Image> ();
		if (onClick != null) b.onClick.AddListener (onClick);
		return b;
	}
	/// <summary>A trigger zone of the given size.</summary>
	public static BoxCollider Zone (string name, Transform parent, Vector3 position, Vector3 size, bool active = true) {
		var c = Obj (name, parent, active, position).AddComponent<BoxCollider> ();
		c.size = size;
		c.isTrigger = true;
		return c;
	}
	/// <summary>
	/// Each call makes a new material from the built-in Standard shader, so models painted by
	/// separate calls never share one.
	/// </summary>
	public static Material Paint (Color color) { return new Material (Shader.Find ("Standard")) { color = color }; }
	public static Renderer Model (string name, Transform parent, Color color, Vector3 position = default (Vector3)) {
		var r = Obj (name, parent, true, position).AddComponent<MeshRenderer> ();
		r.sharedMaterial = Paint (color);
		return r;
	}
	/// <summary>
	/// Both UnityEvents get fresh instances here. Only the string event is wired, to a MoneyText
	/// made as a sibling of Money under the same parent; onMoneyChanged starts with no listeners.
	/// </summary>
	public static PlayerMoney Money (Transform parent) {
		var money = Obj ("Money", parent).AddComponent<PlayerMoney> ();
		var text = Txt ("MoneyText", parent);
		money.onMoneyUpdate = new PlayerMoney.StringEvent ();
		money.onMoneyUpdate.AddListener (value => text.text = value);
		money.onMoneyChanged = new PlayerMoney.IntEvent ();
		return money;
	}
}

public static partial class Scenes {
	/// <summary>
	/// Pairs each scene name with the method that builds it. The level and free-ride names share
	/// one builder and differ only in the GameType passed, and only the splash scene is named by a
	/// literal.
	/// </summary>
	public static void Register () {
		SceneManager.Register ("Splash", Splash);
		SceneManager.Register (Constants.MENU_SCENE, Menu);
		SceneManager.Register (Constants.LOADING_SCENE, Loading);
		SceneManager.Register (Constants.GARAGE_SCENE, Garage);
		SceneManager.Register (Constants.SELECT_LEVEL_SCENE, SelectLevel);
		SceneManager.Register (Constants.LEVEL_SCENE, () => Level (GameType.SINGLE_PLAYER));
		SceneManager.Register (Constants.FREE_RIDE_SCENE, () => Level (GameType.MULTIPLAYER_FREE_RIDE));
	}

	static void Splash () {
		Ads ();
		// The logo sits under the canvas and carries both the Image and the ScreenFader, whose
		// next level is the menu scene.
		var logo = Make.Obj ("Logo", Make.Add<Canvas> ("SplashCanvas").transform);
		logo.AddComponent<Image> ();
		var fader = logo.AddComponent<ScreenFader> ();
		fader.nextLevelName = Constants.MENU_SCENE;
		fader.showLogoDelay = 1;
	}

	/// <summary>The AdsManager that persists: the first scene holds one, a later copy destroys itself.</summary>
	static void Ads () {
		var ads = Make.Add<AdsManager> ("AdsManager");
		ads.profileGooglePlayUrl = "https://play.example.com/store/apps/developer?id=example";
		ads.googlePlayUrl = "https://play.example.com/store/apps/details?id=com.example.cargame";
		ads.adcolonyAppId_GP = "app-example";
		ads.adcolonyZone_GP = "zone-video";
		ads.adcolonyZoneV4VC_GP = "zone-reward";
		ads.unityadsGameId_GP = "1000000";
		ads.unityadsZoneV4VC_GP = "rewardedVideo";
		ads.adsInMainMenu = ads.adsInGarage = ads.adsInLoading = ads.adsAtPause = ads.adsAtMissionEnd = true;
		ads.delayBetweenAds = 60;
	}

	static void Menu () {
		Ads ();
		var canvas = Make.Add<Canvas> ("MenuCanvas").transform;
		Make.Add<BuildBehaviour> ("Build", canvas);
		Make.Add<Patches> ("Patches", canvas).newVersionCode = 2;
		// MainMenuController sits on the canvas object itself, and every button below is bound to
		// one of its methods, so it must exist before they are made.
		var menu = canvas.gameObject.AddComponent<MainMenuController> ();
		menu.playLevel = OGScene.SELECT_LEVEL;
		menu.freeRideLevel = OGScene.FREE_RIDE;
		menu.garageLevel = OGScene.GARAGE;
		menu.vkLink = "https://vk.example.com/cargame";
		menu.fbLink = string.Empty;
		menu.menuPanel = Make.Obj ("MenuPanel", canvas);
		var panel = menu.menuPanel.transform;
		Make.Btn ("Play", panel, menu.OnBtnPlay);
		Make.Btn ("FreeRide", panel, menu.OnBtnFreeRide);
		Make.Btn ("Garage", panel, menu.OnBtnGarage);
		Make.Btn ("MoreGames", panel, menu.OnBtnMore);
		Make.Btn ("Rate", panel, menu.OnBtnRate);
		Make.Btn ("Vk", panel, menu.OnBtnVk);
		Make.Btn ("Fb", panel, menu.OnBtnFb);
		Make.Btn ("Exit", panel, menu.OnBtnExit);
		// The exit panel starts inactive with its question and buttons inside it; ExitCancel only
		// hides the panel, through a lambda rather than a controller method.
		menu.exitPanel = Make.Obj ("ExitPanel", canvas, false);
		Make.Txt ("ExitQuestion", menu.exitPanel.transform, "Exit the game?");
		Make.Btn ("ExitOk", menu.exitPanel.transform, menu.OnBtnExitOk);
		Make.Btn ("TryOurGames", menu.exitPanel.transform, menu.OnBtnExitTryOurGames);
		Make.Btn ("ExitCancel", menu.exitPanel.transform, () => menu.exitPanel.SetActive (false));
		menu.loadingLbl = Make.Txt ("LoadingLabel", canvas, "Loading...").gameObject;
		menu.loadingLbl.SetActive (false);
		Make.Money (canvas);
	}

	static void Loading () {
		var canvas = Make.Add<Canvas> ("LoadingCanvas").transform;
		Make.Txt ("LoadingText", canvas, "Loading...");
		var loader = canvas.gameObject.AddComponent<LevelLoader> ();
		loader.readLevelFromPrefs = true;
		loader.delay = 1;
	}

	static void SelectLevel () {
		var canvas = Make.Add<Canvas> ("LevelsCanvas").transform;
		// Unity throws if the MAIN tag is not defined in the project's tag list.
		canvas.gameObject.tag = "MAIN";
		canvas.gameObject.AddComponent<LevelSelectController> ();
		// Level1 is open from the start; Level2 starts locked, waits on Level1 as its opening
		// level, and loads the free-ride scene.
		AddLevel (canvas, "Level1", Constants.LEVEL_SCENE, false, "");
		AddLevel (canvas, "Level2", Constants.FREE_RIDE_SCENE, true, "Level1");
		Make.Btn ("Back", canvas, () => SceneLoader.LoadScene (OGScene.GARAGE, false, true));
	}

	static void AddLevel (Transform canvas, string name, string scene, bool locked, string openingLevel) {
		// The button is made with no listener, because OnBtnLevel belongs to the Level component,
		// which can only be added once the button's object exists; the listener is added last.
		var button = Make.Btn (name, canvas, null);
		var level = button.gameObject.AddComponent<Level> ();
		level.levelName = scene;
		level.isLocked = locked;
		level.openingLevelName = openingLevel;
		// Every level button gets a child Text reading locked, whether or not its level is locked.
		Make.Txt ("Lock", button.transform, "locked");
		button.onClick.AddListener (level.OnBtnLevel);
	}
}
