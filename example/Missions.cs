// One of each mission under a MissionManager: boxes, object, case, wheels, freight, passenger.
// Each has a start button shown while it is available and a first-time tutorial.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	/// <summary>
	/// Each mission sits on its own x line: boxes 20, parcel 40, case 60, wheels 80, freight 100
	/// and girl 120, with finishes at z 100, or z 200 for freight and z 150 for the girl's target.
	/// </summary>
	static void Missions (Transform parent, Transform hud) {
		var missions = Make.Obj ("Missions", parent);
		// The MissionManager sits on the Missions object, which parents every mission built here.
		missions.AddComponent<MissionManager> ();
		var m = missions.transform;

		var boxes = Mission<BoxesMission> ("Boxes", m, hud, new Vector3 (20, 0, 0));
		boxes.boxesContainerTransform = Make.Obj ("BoxesPile", boxes.transform).transform;
		for (int i = 1; i <= 3; i++) {
			// Three boxes, Box1 to Box3, at x 21 to 23 and z 3; each is wired to the boxes mission
			// and hidden once picked up.
			var box = Pickup ("Box" + i, boxes.boxesContainerTransform, new Vector3 (20 + i, 0, 3)).AddComponent<TransportableBox> ();
			box.mission = boxes;
			box.GetComponent<InteractiveObject> ().onInteract.AddListener (box.OnInteract);
			box.onPickedUp.AddListener (() => box.gameObject.SetActive (false));
		}
		boxes.endTriggerTransform = Finish ("BoxesFinish", boxes.transform, new Vector3 (20, 0, 100));
		// TrunkTexts assigns the five UI fields through out parameters, named after the mission's
		// lower-case name.
		TrunkTexts (boxes, hud, out boxes.rewardText, out boxes.timerText, out boxes.finishUI, out boxes.failUI, out boxes.openTrunkHelp);

		var parcel = Mission<ObjectTransportationMission> ("Parcel", m, hud, new Vector3 (40, 0, 0));
		parcel.targetTransform = Pickup ("ParcelObject", parcel.transform, new Vector3 (40, 0, 3)).transform;
		// Carry takes an ObjectTransportationMission and is also given the case mission below, so
		// CaseTransportationMission is assignable to it.
		Carry (parcel, parcel.targetTransform);
		parcel.endTriggerTransform = Finish ("ParcelFinish", parcel.transform, new Vector3 (40, 0, 100));
		TrunkTexts (parcel, hud, out parcel.rewardText, out parcel.timerText, out parcel.finishUI, out parcel.failUI, out parcel.openTrunkHelp);

		var suitcase = Mission<CaseTransportationMission> ("Case", m, hud, new Vector3 (60, 0, 0));
		suitcase.targetTransform = Pickup ("CaseObject", suitcase.transform, new Vector3 (60, 0, 3)).transform;
		Carry (suitcase, suitcase.targetTransform);
		suitcase.endTriggerTransform = Finish ("CaseFinish", suitcase.transform, new Vector3 (60, 0, 100));
		TrunkTexts (suitcase, hud, out suitcase.rewardText, out suitcase.timerText, out suitcase.finishUI, out suitcase.failUI, out suitcase.openTrunkHelp);

		// No start button here; the wheels mission is wired to its start zone below instead.
		var wheels = Mission<WheelsMission> ("Wheels", m, hud, new Vector3 (80, 0, 0), withStartButton: false);
		wheels.carTransform = Make.Obj ("BrokenCar", wheels.transform, true, new Vector3 (80, 0, 5)).transform;
		for (int i = 1; i <= 2; i++) {
			// Two slots under BrokenCar; each gets a wheel pickup at local x 1 or 2 and an
			// inactive WheelTaken object, with the pickup's interaction going to the slot.
			var w = Make.Obj ("WheelSlot" + i, wheels.carTransform).AddComponent<WheelMissionWheel> ();
			w.mission = wheels;
			w.wheel = Pickup ("Wheel" + i, w.transform, new Vector3 (i, 0, 0));
			w.wheel.GetComponent<InteractiveObject> ().onInteract.AddListener (w.OnInteract);
			w.capturedWheel = Make.Obj ("WheelTaken" + i, w.transform, false);
		}
		wheels.startDialog = Dialog ("WheelsStartDialog", hud, "Help: bring the wheels to the garage", "WheelsStartOk");
		wheels.endDialog = Dialog ("WheelsEndDialog", hud, "Hand over the wheels?", "WheelsEndOk");
		// The start point: the car entering its zone shows an object whose events open and close the start dialog.
		var wheelsStart = Make.Zone ("WheelsStart", Owned (wheels, MissionObject.MissionObjectType.DISABLE_OWNED, "WheelsStartPoint", new Vector3 (80, 0, 0)), Vector3.zero, new Vector3 (8, 5, 8));
		var entered = Make.Add<ObjectEvents> ("WheelsStartEntered", wheelsStart.transform, false);
		entered.onEnabled.AddListener (wheels.OnCarEnter);
		entered.onDisabled.AddListener (wheels.OnCarExit);
		// A GasStationTrigger is given the inactive ObjectEvents object as its place; that
		// object's enable and disable events call OnCarEnter and OnCarExit.
		wheelsStart.gameObject.AddComponent<GasStationTrigger> ().place = entered.gameObject;
		var wheelsEnd = Make.Zone ("WheelsFinish", wheels.transform, new Vector3 (80, 0, 100), new Vector3 (8, 5, 8));
		// At the finish the trigger's place is the end dialog itself, and the zone is also a
		// MissionObject owned by the wheels mission.
		wheelsEnd.gameObject.AddComponent<GasStationTrigger> ().place = wheels.endDialog.gameObject;
		wheelsEnd.gameObject.AddComponent<MissionObject> ().owner = wheels;
		wheels.endTriggerTransform = wheelsEnd.transform;
		TrunkTexts (wheels, hud, out wheels.rewardText, out wheels.timerText, out wheels.finishUI, out wheels.failUI, out wheels.openTrunkHelp);

		var freight = Mission<FreightMissionController> ("Freight", m, hud, new Vector3 (100, 0, 0));
		// Freight uses endTrigger instead of endTriggerTransform, and its own timer and result
		// panels instead of TrunkTexts.
		freight.endTrigger = Finish ("FreightFinish", freight.transform, new Vector3 (100, 0, 200));
		freight.endTrigger.gameObject.AddComponent<MissionObject> ().owner = freight;
		freight.timerText = Make.Txt ("FreightTimer", hud);
		freight.successUI = Make.Add<RectTransform> ("FreightDone", hud, false);
		freight.failUI = Make.Add<RectTransform> ("FreightFailed", hud, false);

		var girl = Mission<GirlMission> ("Girl", m, hud, new Vector3 (120, 0, 0));
		girl.hornButton = Make.Btn ("GirlHorn", hud, null);
		girl.girlTransform = Make.Obj ("Passenger", girl.transform).transform;
		Make.Add<Animator> ("PassengerModel", girl.girlTransform);
		// isTrigger is set false on the passenger's zone, so its collider is solid.
		Make.Zone ("PassengerBody", girl.girlTransform, Vector3.zero, Vector3.one).isTrigger = false;
		girl.startTransform = Make.Obj ("GirlStart", girl.transform).transform;
		girl.targetTransform = Make.Obj ("GirlTarget", girl.transform).transform;
		girl.startTrigger = Make.Obj ("GirlStartTrigger", girl.transform);
		// GirlFinish is an 8 by 5 by 8 zone at the mission's origin; its GirlFinishController
		// masks to the car layer.
		girl.endTrigger = Make.Zone ("GirlFinish", girl.transform, Vector3.zero, new Vector3 (8, 5, 8)).gameObject;
		girl.endTrigger.AddComponent<MissionObject> ().owner = girl;
		var stop = girl.endTrigger.AddComponent<GirlFinishController> ();
		stop.girl = girl;
		stop.mask = 1 << CarLayer;
		girl.successUI = Make.Add<RectTransform> ("GirlDone", hud, false);
		// One GirlMissionData gives the girl mission its positions: start at z 5, start trigger at
		// z 0, and both target and end trigger at z 150.
		var place = Make.Add<GirlMissionData> ("GirlPlace", girl.transform);
		place.startPosition = Make.Obj ("PlaceStart", place.transform, true, new Vector3 (120, 0, 5)).transform;
		place.targetPosition = Make.Obj ("PlaceTarget", place.transform, true, new Vector3 (120, 0, 150)).transform;
		place.startTriggerPosition = Make.Obj ("PlaceStartTrigger", place.transform, true, new Vector3 (120, 0, 0)).transform;
		place.endTriggerPosition = Make.Obj ("PlaceEndTrigger", place.transform, true, new Vector3 (120, 0, 150)).transform;
		girl.girls = new [] { place };
	}

	/// <summary>A mission with its start button (shown while available) and first-time tutorial.</summary>
	static T Mission<T> (string name, Transform parent, Transform hud, Vector3 start, bool withStartButton = true) where T : Mission {
		// missionID and missionName are both the lower-case name, so Boxes gives boxes, and
		// TrunkTexts then names boxesReward, boxesTimer and so on.
		var mission = Make.Add<T> (name + "Mission", parent);
		mission.missionID = mission.missionName = name.ToLower ();
		// Each mission gets a fresh onMissionFinish event; the tutorial panel starts hidden and
		// its OK button hides it again.
		mission.onMissionFinish = new UnityEngine.Events.UnityEvent ();
		mission.firstTimeTutorial = Make.Add<RectTransform> (name + "Tutorial", hud, false);
		Make.Txt (name + "TutorialText", mission.firstTimeTutorial, "How to play: " + name);
		var ok = Make.Btn (name + "TutorialOk", mission.firstTimeTutorial, null);
		ok.onClick.AddListener (() => mission.firstTimeTutorial.gameObject.SetActive (false));
		// The start button sits under an owned DISABLE_OWNED object at the start position and
		// calls StartMission.
		if (withStartButton) Make.Btn ("Start" + name, Owned (mission, MissionObject.MissionObjectType.DISABLE_OWNED, name + "StartPoint", start), mission.StartMission);
		return mission;
	}

	static Transform Owned (Mission mission, MissionObject.MissionObjectType type, string name, Vector3 position) {
		// A MissionObject placed under the mission at position, with owner and type set; its
		// transform is returned for children to hang on.
		var o = Make.Obj (name, mission.transform, true, position).AddComponent<MissionObject> ();
		o.owner = mission;
		o.type = type;
		return o.transform;
	}

	/// <summary>A tappable, glowing object.</summary>
	static GameObject Pickup (string name, Transform parent, Vector3 position) {
		// The model child is named name plus Model, the name Carry looks up, e.g. ParcelObject and
		// ParcelObjectModel.
		var go = Make.Zone (name, parent, position, Vector3.one).gameObject;
		Make.Model (name + "Model", go.transform, Color.yellow);
		go.AddComponent<InteractiveObject> ();
		go.AddComponent<EmissiveIndicator> ();
		return go;
	}

	static void Carry (ObjectTransportationMission mission, Transform target) {
		var carried = target.gameObject.AddComponent<TransportableObject> ();
		carried.mission = mission;
		target.GetComponent<InteractiveObject> ().onInteract.AddListener (carried.OnInteract);
		// Picking up hides only the child model found by that name, so the object itself and its
		// collider stay active.
		carried.onPickedUp.AddListener (() => target.Find (target.name + "Model").gameObject.SetActive (false));
	}

	/// <summary>The finish: a checkpoint zone under the mission, which it tells when the car arrives.</summary>
	static Transform Finish (string name, Transform mission, Vector3 position) {
		var zone = Make.Zone (name, mission, position, new Vector3 (8, 5, 8));
		zone.gameObject.AddComponent<Checkpoint> ();
		return zone.transform;
	}

	static void TrunkTexts (Mission mission, Transform hud, out Text reward, out Text timer, out RectTransform done, out RectTransform failed, out Sprite help) {
		// All names take the missionName prefix; the Done and Failed panels start hidden with
		// fixed texts, and the help is a new sprite named open the trunk.
		reward = Make.Txt (mission.missionName + "Reward", hud);
		timer = Make.Txt (mission.missionName + "Timer", hud);
		done = Make.Add<RectTransform> (mission.missionName + "Done", hud, false);
		Make.Txt (mission.missionName + "DoneText", done, "Mission complete!");
		failed = Make.Add<RectTransform> (mission.missionName + "Failed", hud, false);
		Make.Txt (mission.missionName + "FailedText", failed, "Mission failed");
		help = new Sprite { name = "open the trunk" };
	}

	static WheelMissionDialog Dialog (string name, Transform hud, string text, string ok) {
		// The dialog starts hidden and its OK button hides it again.
		var dialog = Make.Add<WheelMissionDialog> (name, hud, false);
		Make.Txt (name + "Text", dialog.transform, text);
		dialog.okButton = Make.Btn (ok, dialog.transform, null);
		dialog.okButton.onClick.AddListener (() => dialog.gameObject.SetActive (false));
		return dialog;
	}
}
