/*
 * Plays the level's missions through taps, presses and car moves: boxes, parcel, case, wheels,
 * freight and passenger, plus mission cooldowns and ownership. Tests compare the player's money
 * before and after a delivery to check the reward. They check which objects are shown to follow
 * each step. A first start shows a tutorial whose OK begins the mission, and a finished boxes
 * mission stays hidden for a cooldown kept under "boxes_finished".
 */
using UnityEngine;
using Xunit;

public class MissionTests : GameTest {
	static int Money { get { return Find<PlayerMoney> ().Money; } }
	static T Mission<T> () where T : Mission { return Find<T> (); }
	static bool Shown (string name) { return Named (name) != null; }

	/// <summary>
	/// Loads the level and starts the boxes mission past its tutorial.
	/// </summary>
	static void StartBoxes () {
		Load (Constants.LEVEL_SCENE);
		Do ("press StartBoxes");
		Do ("press BoxesTutorialOk");
	}

	[Fact]
	public void BoxesMissionLoadsEveryBoxAndPaysAtTheFinish () {
		StartBoxes ();
		int money = Money;
		// The trunk lid must be opened before boxes can load. The finish point appears only once
		// the third box is in.
		Do ("tap TrunkLid");
		Do ("tap Box1");
		Do ("tap Box2");
		Assert.False (Shown ("BoxesFinish"));
		Do ("tap Box3");
		Assert.False (Shown ("Box3"));
		Assert.True (Shown ("BoxesFinish"));
		// Driving to the finish pays 5000 and ends the mission.
		Do ("move car 20 0 100");
		Assert.Equal (money + 5000, Money);
		Assert.True (Shown ("boxesDone"));
		Assert.False (Mission<BoxesMission> ().Started);
	}

	[Fact]
	public void FirstStartShowsTheTutorialWhoseOkStartsTheMission () {
		Load (Constants.LEVEL_SCENE);
		var boxes = Mission<BoxesMission> ();
		Do ("press StartBoxes");
		Assert.True (Shown ("BoxesTutorial"));
		Assert.False (boxes.Started);
		Do ("press BoxesTutorialOk");
		Assert.False (Shown ("BoxesTutorial"));
		Assert.True (boxes.Started);
		// After a reload the tutorial is skipped, and the press starts the mission at once.
		Load (Constants.LEVEL_SCENE);
		Do ("press StartBoxes");
		Assert.False (Shown ("BoxesTutorial"));
		Assert.True (Mission<BoxesMission> ().Started);
	}

	[Fact]
	public void StartingOneMissionHidesTheOthersAndFinishingLocksIt () {
		StartBoxes ();
		Assert.False (Shown ("StartBoxes"));
		Assert.False (Shown ("StartParcel"));
		Assert.False (Shown ("StartFreight"));
		Assert.False (Shown ("WheelsStartPoint"));
		// While boxes run, the other start points are hidden and the freight mission reports
		// itself finished.
		Assert.True (Mission<FreightMissionController> ().Finished);
		Mission<BoxesMission> ().FinishMission ();
		Host.Run (1);
		Assert.True (Shown ("StartParcel"));
		Assert.True (Shown ("StartFreight"));
		Assert.False (Shown ("StartBoxes"));
		// The finished mission stays hidden across a reload. A finish time moved 31 minutes back
		// clears the lock.
		Load (Constants.LEVEL_SCENE);
		Assert.False (Shown ("StartBoxes"));
		Assert.True (Shown ("StartParcel"));
		ExtendedPrefs.SetLong ("boxes_finished", System.DateTime.UtcNow.AddMinutes (-31).Ticks);
		Load (Constants.LEVEL_SCENE);
		Assert.True (Shown ("StartBoxes"));
	}

	[Fact]
	public void CooldownEndsAfterLockMinutes () {
		StartBoxes ();
		var boxes = Mission<BoxesMission> ();
		// 1/60 of a minute is one second, so the start point is hidden half a second after
		// finishing and shown again after 1.5 seconds.
		boxes.lockMinutesAfterComplete = 1 / 60f;
		boxes.FinishMission ();
		Host.Run (0.5f);
		Assert.False (Shown ("StartBoxes"));
		Host.Run (1);
		Assert.True (Shown ("StartBoxes"));
	}

	[Fact]
	public void TimerEndFailsTheMission () {
		Load (Constants.LEVEL_SCENE);
		// With a 2-second limit the mission is still running after one second and has failed after
		// three. The trunk is emptied, and the finish pays nothing.
		Mission<BoxesMission> ().missionTime = 2;
		Do ("press StartBoxes");
		Do ("press BoxesTutorialOk");
		int money = Money;
		Do ("tap TrunkLid");
		Do ("tap Box1");
		Host.Run (1);
		Assert.True (Mission<BoxesMission> ().Started);
		Host.Run (2);
		Assert.True (Shown ("boxesFailed"));
		Assert.False (Shown ("boxesDone"));
		Assert.False (Mission<BoxesMission> ().Started);
		Assert.Empty (Car.GetComponentInChildren<TrunkController> ().Items);
		Do ("move car 20 0 100");
		Assert.Equal (money, Money);
	}

	[Fact]
	public void ClosedTrunkRefusesABoxAndShowsTheHelp () {
		StartBoxes ();
		var trunk = Car.GetComponentInChildren<TrunkController> ();
		Assert.True (trunk.indicator.enabled);
		// A box tapped while the trunk is closed stays in place and shows the "open the trunk"
		// popup.
		Do ("tap Box1");
		Assert.True (Shown ("Box1"));
		Assert.True (Shown ("Popup"));
		Assert.Equal ("open the trunk", Find<GuiController3> ().popupImage.sprite.name);
		Do ("tap TrunkLid");
		Assert.False (trunk.indicator.enabled);
		Do ("tap Box1");
		Assert.False (Shown ("Box1"));
		Find<GuiController3> ().ShowPopup ("Load the boxes");
		Assert.Equal ("Load the boxes", Named ("PopupText").GetComponent<UnityEngine.UI.Text> ().text);

		// Switched off and on, the mission puts the loaded box back
		var boxes = Mission<BoxesMission> ();
		boxes.gameObject.SetActive (false);
		boxes.gameObject.SetActive (true);
		Assert.True (Shown ("Box1"));
	}

	[Fact]
	public void FullTrunkRefusesMoreBoxes () {
		StartBoxes ();
		Do ("tap TrunkLid");
		var trunk = Car.GetComponentInChildren<TrunkController> ();
		// Two PutNext calls plus two boxes fill all four places. PutNext then returns null, and
		// box 3 stays where it is.
		trunk.PutNext ();
		trunk.PutNext ();
		Do ("tap Box1");
		Do ("tap Box2");
		Assert.Equal (4, trunk.Items.Length);
		Assert.Null (trunk.PutNext ());
		Do ("tap Box3");
		Assert.True (Shown ("Box3"));
		Assert.False (Shown ("BoxesFinish"));
	}

	[Fact]
	public void ParcelNeedsTheOpenTrunkTheCaseDoesNot () {
		Load (Constants.LEVEL_SCENE);
		int money = Money;
		Do ("press StartParcel");
		Do ("press ParcelTutorialOk");
		Do ("tap ParcelObject");
		Assert.True (Shown ("ParcelObjectModel"));
		Do ("tap TrunkLid");
		// The parcel needs the open trunk, but the case is collected with the trunk closed. Each
		// delivery pays 5000, for 10000 in total.
		Do ("tap ParcelObject");
		Assert.False (Shown ("ParcelObjectModel"));
		Do ("move car 40 0 100");
		Assert.Equal (money + 5000, Money);
		Do ("tap TrunkLid");
		Host.Run (1);
		Do ("press StartCase");
		Do ("press CaseTutorialOk");
		Assert.False (Car.GetComponent<BehaviourHolder> ().TrunkOpened);
		Assert.False (Shown ("CaseFinish"));
		Do ("tap CaseObject");
		Assert.False (Shown ("CaseObjectModel"));
		Do ("move car 60 0 100");
		Assert.Equal (money + 10000, Money);
	}

	[Fact]
	public void WheelsMissionPaysPerWheelAtTheEndDialog () {
		Load (Constants.LEVEL_SCENE);
		int money = Money, starts = 0;
		Mission<WheelsMission> ().onStarted += m => starts++;
		// The start dialog shows only while the car is at the start point. Starting fires
		// onStarted once, and the two wheels taken pay 3000 on the end dialog.
		Do ("move car 80 0 0");
		Assert.True (Shown ("WheelsStartDialog"));
		Do ("move car 80 0 40");
		Assert.False (Shown ("WheelsStartDialog"));
		Do ("move car 80 0 0");
		Do ("press WheelsStartOk");
		Do ("press WheelsTutorialOk");
		Assert.Equal (1, starts);
		Do ("tap TrunkLid");
		Do ("tap Wheel1");
		Do ("tap Wheel2");
		Assert.True (Shown ("WheelTaken2"));
		Do ("move car 80 0 100");
		Assert.True (Shown ("WheelsEndDialog"));
		Do ("press WheelsEndOk");
		Assert.Equal (money + 3000, Money);
		Assert.True (Shown ("wheelsDone"));
	}

	[Fact]
	public void FreightInTimeFillsTheTank () {
		Load (Constants.LEVEL_SCENE);
		Assert.False (Shown ("FreightFinish"));
		Do ("press StartFreight");
		Do ("press FreightTutorialOk");
		Assert.True (Shown ("FreightFinish"));
		var gas = Car.GetComponent<Gasoline> ();
		gas.gasoline = 40;
		// Delivering the freight in time fills the tank from 40 to 100 and hides the finish.
		Do ("move car 100 0 200");
		Assert.True (Shown ("FreightDone"));
		Assert.Equal (100, gas.gasoline, 0);
		Assert.False (Shown ("FreightFinish"));
	}

	[Fact]
	public void PassengerSitsInAtTheHornAndPaysWhenTheCarStopsAtTheFinish () {
		Load (Constants.LEVEL_SCENE);
		int money = Money;
		var car = Car.GetComponent<RCC_CarControllerV3> ();
		// Arriving before the mission pays nothing. After the start, the engine stays off until
		// the horn seats the passenger. Stopping at the finish on PlaceEndTrigger pays 5000 and
		// moves the passenger to GirlTarget.
		Do ("move car 120 0 150");
		Host.Run (0.5f);
		Assert.Equal (money, Money);
		Do ("move car 0 0 0");
		Do ("press StartGirl");
		Do ("press GirlTutorialOk");
		Assert.False (car.engineRunning);
		Assert.False (Shown ("GirlFinish"));
		Do ("press GirlHorn");
		Assert.Equal ("Seat", Named ("Passenger").transform.parent.name);
		Assert.True (car.engineRunning);
		Assert.Equal (Named ("PlaceEndTrigger").transform.position, Named ("GirlFinish").transform.position);
		Assert.False (Shown ("GirlHorn"));
		Do ("move car 120 0 150");
		Host.Run (0.5f);
		Assert.Equal (money + 5000, Money);
		Assert.True (Shown ("GirlDone"));
		Assert.Equal ("GirlTarget", Named ("Passenger").transform.parent.name);
	}

	/// <summary>
	/// Adds MissionOwner while the object is inactive, so its ID is set before the component is
	/// enabled.
	/// </summary>
	static void Spawn (string id) {
		var owner = new GameObject (id);
		owner.SetActive (false);
		owner.AddComponent<MissionOwner> ().ID = id;
		owner.SetActive (true);
	}

	[Fact]
	public void OwnedMissionShowsOnlyForItsOwner () {
		var mission = new GameObject ("Owned");
		var owned = new GameObject ("Holder").AddComponent<OwnedMission> ();
		owned.mission = mission;
		owned.ownerId = "a";
		mission.SetActive (false);
		Spawn ("a");
		Assert.True (mission.activeSelf);
		Named ("a").SetActive (false);
		Assert.False (mission.activeSelf);
		// Once owner "b" is spawned after a second "a", the mission stays hidden.
		Spawn ("a");
		Spawn ("b");
		Assert.False (mission.activeSelf);
	}
}
