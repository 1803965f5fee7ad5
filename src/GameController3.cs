/*
 * Runs a driving scene either as a single-player game or as a Photon free-ride multiplayer
 * session, chosen each time from the game type stored in the scene transaction. In single player,
 * Start spawns the current car at once. In multiplayer, Start connects and shows the nickname UI,
 * and the car is spawned at a random free spawn point only after a room is joined.
 * InitializePlayer stores the spawned car, its controller and its enter/exit component in fields
 * that the many UI button handlers act on, so those handlers need a spawned car. Pausing freezes
 * time and audio only in single player, and leaving the scene disconnects first in multiplayer.
 */
using RALNEDEX;
using OG.Instruments.Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;


public class GameController3 : PhotonMatchmakerBehaviour {
	/// <summary>
	/// Key read from the scene transaction to get the single-player spawn index.
	/// </summary>
	public const string SPAWN_POSITION_TAG = "spawn_pos";

	/// <summary>
	/// Index of a child of singlePlayerSpawnPoints, used when the transaction holds no spawn entry.
	/// </summary>
	public int defaultSingplePlayerSpawnPoint;

	public Transform singlePlayerSpawnPoints;

	[Space]
	public RCC_Camera cameraController;

	public bool enableGasoline;

	[Space]
	public GPSNavigator map;

	[Space]
	public bool dynamicMass;

	/// <summary>
	/// Applied to the car's Rigidbody only when dynamicMass is set.
	/// </summary>
	public float massValue = 1500;


	[Header("Multiplayer")]
	public GameType defaultGameType;

	[Space]
	public Transform multiplayerSpawnPoints;

	[Space]
	public GameObject singlePlayerContent;

	[Space]
	public GameObject multiplayerCanvas;

	public GameObject commonCanvas;

	[Space]
	public GameObject nicknameUI;

	public GameObject preloader;

	public InputField nicknameField;

	public float resetCarDelaySeconds = 2.0f;

	[Space]
	public AudioClip[] sirenClips = new AudioClip[0];

	private bool isPause;

	private PlayerController playerController;
	private GuiController3 guiCtrl;

	private NavigationTransform navigator;

	/// <summary>
	/// Transform of the spawned car, also replaceable through SetPlayerCar. Reset, hands and the
	/// freight reward act on it, while most button handlers use carController, which SetPlayerCar
	/// does not change.
	/// </summary>
	private Transform car;

	/// <summary>
	/// Starts at 0, so the first reset is accepted only once realtimeSinceStartup exceeds the delay
	/// (2 s by default).
	/// </summary>
	private float lastResetTime;

	private ContentSettings contentSettings;

	public RCC_CarControllerV3 carController { get; internal set; }
	public RCC_EnterExitCar CarEnter { get; internal set; }

	public bool IsMultiplayer
	{
		get
		{
			// True only for MULTIPLAYER_FREE_RIDE. Any other stored type counts as single player,
			// and defaultGameType is used when the key is absent.
			return SceneTransaction.Instance.Get<GameType>("game_type", defaultGameType) == GameType.MULTIPLAYER_FREE_RIDE;
		}
	}

	void Start() {
		playerController = FindObjectOfType<PlayerController>();
		navigator = FindObjectOfType<NavigationTransform>();

		contentSettings = ContentSettings.Instance;

		// Time.timeScale outlives scene loads, so this clears any freeze left in place.
		Time.timeScale = 1;
		// An empty spawn container gets one child at its local origin, so GetChild(0) below has a
		// point to return.
		if (singlePlayerSpawnPoints && singlePlayerSpawnPoints.childCount == 0) {
			GameObject spawnPoint = new GameObject("0");
			spawnPoint.transform.SetParent(singlePlayerSpawnPoints, false);
		}

		bool isMultiplayer = IsMultiplayer;

		if (nicknameField) {
			nicknameField.text = PlayerInfo.Nickname;
		}

		if (isMultiplayer) {
			// Connecting only starts matchmaking. CONNECTED then shows the nickname UI, and the
			// car is spawned later on ROOM_JOINED.
			Connect(MultiplayerSettings.Instance.version);
		}
		else {
			int spawnPointIndex = SceneTransaction.Instance.GetInt(SPAWN_POSITION_TAG, defaultSingplePlayerSpawnPoint);
			// An index outside the children falls back to child 0. For example, a stored 3 with
			// two children uses child 0.
			Transform spawnPoint = (spawnPointIndex >= 0 && spawnPointIndex < singlePlayerSpawnPoints.childCount) ? singlePlayerSpawnPoints.GetChild(spawnPointIndex) : singlePlayerSpawnPoints.GetChild(0);
			InitializePlayer(spawnPoint.position, spawnPoint.rotation);
		}

		if (singlePlayerContent) {
			singlePlayerContent.SetActive(!isMultiplayer);
		}

		if (multiplayerCanvas) {
			multiplayerCanvas.SetActive(isMultiplayer);
		}

		if (commonCanvas) {
			commonCanvas.SetActive(!isMultiplayer);
		}

		// The preloader stays up while multiplayer connects, and is hidden by CONNECTED or by a
		// join/create failure.
		preloader.SetActive(isMultiplayer);
		nicknameUI.SetActive(false);
	}


	void OnEnable() {
		// Paired with the removal in OnDisable, so reward callbacks reach this controller only
		// while it is enabled.
		AdsManager.onRewardWatched += OnPlayerWatchedRewardVideo;
	}

	void OnDisable() {
		AdsManager.onRewardWatched -= OnPlayerWatchedRewardVideo;
	}

	/// <summary>
	/// Stores the nickname, current car id and, when that car is found in ContentSettings, its
	/// tuning in the Photon player holder before requesting a free-ride room for the active scene's
	/// name with the configured maximum player count.
	/// </summary>
	public void OnNicknameEntered() {
		PlayerInfo.Nickname = nicknameField.text;

		PhotonPlayerHolder player = PhotonMatchmaker.Player;
		player.Nickname = PlayerInfo.Nickname;
		player.Car = PlayerInfo.CurrentCar;

		ContentSettings.CarState carState = contentSettings.FindCarById(PlayerInfo.CurrentCar);
		if (carState != null) {
			player.TuningState = CarTuningController.TuningStateOf(carState);
		}

		player.Save();

		JoinRace(RoomType.FREE_RIDE, SceneManager.GetActiveScene().name, MultiplayerSettings.Instance.maxPlayersInRoom);
		preloader.SetActive(true);
	}

	/// <summary>
	/// Acts only when the on-foot player is near a car that has an enter/exit component; afterwards
	/// the map follows the car and the navigator follows the camera pivot.
	/// </summary>
	public void PlayerEnterCarNear() {
		if (playerController && playerController.IsPlayerCarNear && CarEnter) {
			CarEnter.Enter(playerController.gameObject);
			map.target = carController.transform;
			navigator.offsetTransform = cameraController.transform;
			navigator.selfTransform = cameraController.pivot.transform;
		}
	}

	/// <summary>
	/// After leaving the car, the map and navigator follow the on-foot player's FPS camera, and the
	/// navigator offset is cleared.
	/// </summary>
	public void PlayerExitcar() {
		if (CarEnter && CarEnter.isPlayerIn) {
			CarEnter.Exit();
			map.target = playerController.GetComponent<FPSController>().FPSCamera.transform;
			navigator.offsetTransform = null;
			navigator.selfTransform = map.target;
		}
	}

	/// <summary>
	/// The base handler runs first. CONNECTED and both join/create failures show the nickname UI,
	/// so entering a nickname again retries the join; ROOM_JOINED spawns the car; DISCONNECTED
	/// returns to the garage.
	/// </summary>
	protected override void OnMatchmakerEvent<T>(MatchmakerEventType e, T arg) {
		base.OnMatchmakerEvent(e, arg);
		switch (e) {
			case MatchmakerEventType.ROOM_JOINED:
				multiplayerCanvas.SetActive(false);
				commonCanvas.SetActive(true);
				InitializePhotonPlayer();
				break;
			case MatchmakerEventType.SWITCH_ROOM_STARTED:
				multiplayerCanvas.SetActive(true);
				commonCanvas.SetActive(false);
				preloader.SetActive(true);
				nicknameUI.SetActive(false);
				break;
			case MatchmakerEventType.FAIL_TO_JOIN_ROOM:
			case MatchmakerEventType.FAIL_TO_CREATE_ROOM:
			case MatchmakerEventType.CONNECTED:
				preloader.SetActive(false);
				nicknameUI.SetActive(true);
				break;
			case MatchmakerEventType.DISCONNECTED:
				SceneLoader.LoadScene(OGScene.GARAGE, true, true);
				break;
		}
	}

	void OnPlayerWatchedRewardVideo() {
		carController.GetComponent<Gasoline>().FuelReward();
	}

	/// <summary>
	/// Random.Range with ints excludes its upper bound, so draws cover every child index, and a
	/// draw is repeated while the chosen point reports it is occupied.
	/// </summary>
	void InitializePhotonPlayer() {
		Transform spawnPoint;

		do {
			spawnPoint = multiplayerSpawnPoints.GetChild(Random.Range(0, multiplayerSpawnPoints.childCount));
		}
		while (spawnPoint.GetComponent<SpawnPointController>().IsOccupied);

		InitializePlayer(spawnPoint.position, spawnPoint.rotation, true);
	}

	/// <summary>
	/// Spawns the current car, or the first car in ContentSettings when the current id is not
	/// found, using the multiplayer model when isMultiplayer is set and the game model otherwise.
	/// </summary>
	void InitializePlayer(Vector3 position, Quaternion rotation, bool isMultiplayer = false) {
		Debug.Log("Initialize player");

		if (commonCanvas) {
			commonCanvas.SetActive(true);
		}

		GameObject player = null;

		ContentSettings.CarState carState = contentSettings.FindCarById(PlayerInfo.CurrentCar);
		if (carState == null) {
			carState = contentSettings.cars[0];
		}

		if (isMultiplayer) {
			player = carState.InstantiateMultiplayerModel(position, rotation);
		}
		else {
			player = carState.InstantiateGameModel(position, rotation);
		}

		player.GetComponent<Gasoline>().enabled = enableGasoline;
		if (dynamicMass) {
			player.GetComponent<Rigidbody>().mass = massValue;
		}

		guiCtrl = GetComponent<GuiController3>();
		carController = player.GetComponent<RCC_CarControllerV3>();
		car = player.transform;
		player.GetComponent<ProfileHolder>().enabled = false;
		cameraController.playerCar = car;

		// With an enter/exit component, the on-foot player is put into the car right away. Without
		// one, the on-foot player object is deactivated instead.
		CarEnter = car.GetComponentInChildren<RCC_EnterExitCar>();
		if (CarEnter) {
			CarEnter.Enter(playerController.gameObject);
			map.target = carController.transform;
			navigator.selfTransform = cameraController.pivot.transform;
		}
		else {
			playerController.gameObject.SetActive(false);
		}

		// Hands are shown only in the FPS camera mode.
		UpdateHands();
	}

	public void SetPlayerCar(Transform car) {
		this.car = car;
	}

	void Update () {
		// guiCtrl is set only in InitializePlayer, so Escape does nothing until a car has spawned.
		if (Input.GetKeyDown(KeyCode.Escape) && guiCtrl) {
			SetPause();
		}

		if (guiCtrl) {
			// The reset button shows only while the car's speed is below 1.
			guiCtrl.resetBtn.SetActive(carController && carController.speed < 1);
		}
	}

	/// <summary>
	/// Flips the pause flag and always updates the GUI; time and audio change only in single
	/// player.
	/// </summary>
	public void SetPause() {
		isPause = !isPause;

		guiCtrl.Pause(isPause);

		if (isPause) {
			PauseTime();
		}
		else {
			UnpauseTime();
		}
	}

	void PauseTime() {
		// In multiplayer, pausing only shows the GUI, and time and audio keep running.
		if (IsMultiplayer) {
			return;
		}

		Time.timeScale = Constants.FREEZE_TIME;
		AudioListener.pause = true;
	}

	void UnpauseTime() {
		if (IsMultiplayer) {
			return;
		}

		Time.timeScale = 1;
		AudioListener.pause = false;
	}

	public void OnBtnRestart() {
		// Unpausing before loading keeps the next scene from starting frozen, and multiplayer
		// disconnects before the scene changes.
		UnpauseTime();
		if (IsMultiplayer) {
			Disconnect();
		}
		SceneLoader.LoadScene(SceneManager.GetActiveScene().buildIndex, true, true);
	}

	public void OnBtnGarage() {
		PlayerPrefs.SetInt("FirstRun", 1);
		UnpauseTime();
		if (IsMultiplayer) {
			Disconnect();
		}
		SceneLoader.LoadScene(OGScene.GARAGE, true, true);
	}

	public void OnBtnMenu() {
		PlayerPrefs.SetInt("FirstRun", 1);
		UnpauseTime();
		if (IsMultiplayer) {
			Disconnect();
		}
		SceneLoader.LoadScene(OGScene.MENU, true, true);
	}

	public void OnBtnContinue() {
		SetPause();
	}

	/// <summary>
	/// Only turning damage off has an effect; passing true leaves useDamage as it is.
	/// </summary>
	public void SetCarDamage(bool damage) {
		if (!damage && car) {
			carController.useDamage = damage;
		}
	}

	public void SetManualTransmission(bool manualTransmission) {
		RCC_Settings rccSettings = RCC_Settings.Instance;
		// Manual transmission turns off auto-reverse and shows the gear button.
		rccSettings.autoReverse = !manualTransmission;
		guiCtrl.btnGears.gameObject.SetActive(manualTransmission);
	}

	public void SetControlType(int controlType) {
		RCC_Settings rccSettings = RCC_Settings.Instance;

		// The int from the UI is cast to the enum; values matching none of the three cases leave
		// the settings unchanged.
		switch ((ControlTypeEnum)controlType) {
			case ControlTypeEnum.Accelerometr:
				rccSettings.useAccelerometerForSteering = true;
				rccSettings.useSteeringWheelForSteering = false;
				break;
			case ControlTypeEnum.Arrows:
				rccSettings.useAccelerometerForSteering = false;
				rccSettings.useSteeringWheelForSteering = false;
				break;
			case ControlTypeEnum.SteeringWheel:
				rccSettings.useAccelerometerForSteering = false;
				rccSettings.useSteeringWheelForSteering = true;
				break;
		}
	}

	public void OnBtnResetCar() {
		// Sets the car upright where it stands (its heading kept), 1 m higher and at rest. At most
		// one reset per delay window, measured in real time so a paused time scale does not stretch
		// it; with the default 2 s, a press at 10.5 s after one at 9 s is ignored.
		if (lastResetTime + resetCarDelaySeconds < Time.realtimeSinceStartup) {
			lastResetTime = Time.realtimeSinceStartup;
			car.rotation = Quaternion.Euler(0, car.eulerAngles.y, 0);
			car.position += Vector3.up;
			Rigidbody body = car.GetComponent<Rigidbody>();
			body.velocity = body.angularVelocity = Vector3.zero;
		}
	}

	public void OnBtnChangeCam() {
		cameraController.ChangeCamera();
		UpdateHands();
	}

	public void OnBtnShowHandles() {
		HighlightHandleController highlightController = carController.GetComponent<HighlightHandleController>();
		if (highlightController) {
			highlightController.Show(5f);
		}
	}

	void UpdateHands() {
		hands hands = car.GetComponentInChildren<hands>(true);
		if (hands) {
			hands.gameObject.SetActive(cameraController.cameraMode == RCC_Camera.CameraMode.FPS);
		}
	}

	/// <summary>
	/// Hazard lights toggle between All and Off. The side indicators below switch Off when already
	/// on that side, and otherwise switch to it, so pressing left while right is on switches to
	/// left.
	/// </summary>
	public void OnBtnEmergency() {
		if (carController.indicatorsOn == RCC_CarControllerV3.IndicatorsOn.All) {
			carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Off;
		}
		else {
			carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.All;
		}
	}

	public void OnBtnLeftLight() {
		if (carController.indicatorsOn == RCC_CarControllerV3.IndicatorsOn.Left) {
			carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Off;
		}
		else {
			carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Left;
		}
	}

	public void OnBtnRightLight() {
		if (carController.indicatorsOn == RCC_CarControllerV3.IndicatorsOn.Right) {
			carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Off;
		}
		else {
			carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Right;
		}
	}

	public void OnBtnFrontLight() {
		carController.highBeamHeadLightsOn = !carController.highBeamHeadLightsOn;
	}

	/// <summary>
	/// PlayHorn starts on press and OnBtnHornUp stops it on release.
	/// </summary>
	public void OnBtnHorn() {
		carController.GetComponentInChildren<Horn>().PlayHorn();
	}

	public void OnBtnHornUp() {
		carController.GetComponentInChildren<Horn>().StopHorn();
	}

	public void OnBtnHornSingle() {
		carController.GetComponentInChildren<Horn>().PlaySingleHorn(1f);
	}

	public void OnBtnSirene() {
		Siren siren = carController.GetComponentInChildren<Siren>();
		if (siren) {
			siren.SetSirenActive(!siren.Active);
		}
	}

	/// <summary>
	/// Both directions act only while currentGear is 0; other gear arguments are ignored.
	/// </summary>
	public void OnBtnChangeGear(int gear) {
		switch (gear) {
			case 1:
				if (carController.currentGear == 0) {
					carController.StartCoroutine(carController.ChangingGear(0));
				}
				break;
			case -1:
				if (carController.currentGear == 0) {
					carController.StartCoroutine(carController.ChangingGear(-1));
				}
				break;
		}
	}

	public void OnRaceStartButtonClick() {
	}
		
	/// <summary>
	/// Fetches a web page after a reward video failed to show. A request error shows the
	/// no-connection dialog; otherwise the no-video dialog is shown.
	/// </summary>
	IEnumerator CheckInternetConnection() {
		WWW www = new WWW ("http://google.com");	
		yield return www;  
		if(www.error != null) {
			guiCtrl.noConnectionDialog.SetActive(true);
		} else {
			guiCtrl.noVideoDialog.SetActive(true);
		}
		www.Dispose();
	}

	public void OnBtnRefuel() {
		// The check runs only when AdsManager exists and ShowAdsReward returns false. When the
		// reward is watched, refuelling happens through the onRewardWatched handler instead.
		if (AdsManager.Instance && !AdsManager.Instance.ShowAdsReward()) {
			StartCoroutine(CheckInternetConnection());
		}
	}

	public void RefuelWithCans() {
		guiCtrl.helpWhenFuelEnded.SetActive(false);
		guiCtrl.refuelWithCansDialog.SetActive(true);
	}

	public void OnFreightMissionComplete() {
		car.GetComponent<Gasoline>().BuyGasoline();
	}

	/// <summary>
	/// Shows the siren button, spawns the siren and may swap the horn clip. A positive time
	/// schedules SirenEnded after that many seconds of scaled time, so a single-player pause
	/// extends it.
	/// </summary>
	public void SirenTaked(float time = 0) {
		guiCtrl.sirenBtn.SetActive(true);
		carController.GetComponentInChildren<Siren>().Spawn();
		if (sirenClips.Length > 0) {
			carController.GetComponentInChildren<Horn>().SetCustomHorn(sirenClips[Random.Range(0, sirenClips.Length)]);
		}
		if (time > 0) {
			StartCoroutine(DisableSiren(time));
		}
	}

	/// <summary>
	/// Undoes SirenTaked by hiding the button, detaching the siren and restoring the horn.
	/// </summary>
	public void SirenEnded() {
		guiCtrl.sirenBtn.SetActive(false);
		carController.GetComponentInChildren<Siren>().Detach();
		carController.GetComponentInChildren<Horn>().Reset();
	}

	/// <summary>
	/// Returns the spawned car, or whatever transform SetPlayerCar last set.
	/// </summary>
	public Transform GetPlayerCar() {
		return car;
	}

	private IEnumerator DisableSiren(float delay) {
		yield return new WaitForSeconds(delay);
		SirenEnded();
	}
}
