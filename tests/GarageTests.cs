/*
 * Exercises the garage and level-select scenes. It covers car browsing, unlocking by coins, by
 * store purchase or by hours since first launch, and body and wheel colour locks, tone, plate
 * number and painted decals. Tests set PlayerInfo.FirstLaunchDate before loading to control the
 * time-based locks, then read back the pipe-separated tuning string saved for each car. Countdown
 * changes are picked up by moving a stored timestamp and then advancing time with Host.Run.
 */
using System;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class GarageTests : GameTest {
	static string Txt (string name) { return Named (name).GetComponent<Text> ().text; }
	/// <summary>
	/// An object counts as shown only when the name lookup finds it.
	/// </summary>
	static bool Shown (string name) { return Named (name) != null; }
	static CarTuningController Tuning { get { return Find<CarTuningController> (); } }
	/// <summary>
	/// Reads the saved tuning string for a car id. Its fields are separated by "|", with the plate
	/// number last.
	/// </summary>
	static string State (string id) { return CarTuningController.TuningStateOf (ContentSettings.Instance.FindCarById (id)); }
	static Color Body (GameObject car) { return car.transform.Find ("Body").GetComponent<Renderer> ().material.GetColor ("_RedColor"); }
	static Color Wheels (GameObject car) { return car.transform.Find ("Wheels").GetComponent<Renderer> ().material.color; }
	static bool Locked (int color) { return Named ("Color" + color).transform.Find ("Lock").gameObject.activeSelf; }
	static long HoursAgo (double hours) { return DateTime.UtcNow.AddHours (-hours).Ticks; }

	/// <summary>
	/// Sets first launch the given number of hours back before loading, so tests control every lock
	/// that counts from first launch.
	/// </summary>
	static void Garage (double launchedHoursAgo = 0) {
		PlayerInfo.FirstLaunchDate = HoursAgo (launchedHoursAgo);
		Load (Constants.GARAGE_SCENE);
	}

	[Fact]
	public void BrowsingShowsEachCarWithStatsLocksAndCountdown () {
		// Twenty hours after first launch, the last car still has just under four hours left, so
		// its lock lasts 24 hours. The first car, hatch, has no Previous button and can be driven.
		Garage (20);
		Assert.Equal ("120", Txt ("Power"));
		Assert.Equal ("160", Txt ("MaxSpeed"));
		Assert.False (Shown ("Previous"));
		Assert.True (Shown ("Drive"));
		Assert.False (Shown ("Locked"));
		Do ("press Next");
		Assert.Equal ("sedan", PlayerInfo.CurrentCar);
		Assert.Equal ("180", Txt ("Power"));
		Assert.Equal ("200", Txt ("MaxSpeed"));
		Assert.True (Shown ("Locked"));
		Assert.False (Shown ("Drive"));
		// The second car costs 3000 coins. The third is sold only in the store, for $1.99.
		Assert.Equal ("3000", Txt ("Price"));
		Assert.False (Shown ("BuyInStore"));
		Do ("press Next");
		Assert.False (Shown ("BuyForCoins"));
		Assert.Equal ("$1.99", Txt ("StorePrice"));
		Do ("press Next");
		Assert.False (Shown ("Next"));
		Assert.StartsWith ("Time to unlock\n3:59:", Txt ("UnlockTimer"));
		Do ("press Previous");
		Assert.Equal ("300", Txt ("Power"));
		Assert.Equal ("", Txt ("UnlockTimer"));
		// The garage remembers the last car viewed, so it reopens on the car with power 300.
		Do ("press Exit");
		Assert.Equal (Constants.MENU_SCENE, Scene);
		Load (Constants.GARAGE_SCENE);
		Assert.Equal ("300", Txt ("Power"));
		Do ("press Previous");
		Do ("press Previous");
		Do ("press Drive");
		Assert.Equal (Constants.LOADING_SCENE, Scene);
		Host.Run (2);
		Assert.Equal (Constants.SELECT_LEVEL_SCENE, Scene);
	}

	[Fact]
	public void TimeLockedCarOpensWhenItsHoursPass () {
		PlayerInfo.CurrentCar = "truck";
		Garage (23.99);
		Assert.True (Shown ("Locked"));
		// At 23.99 hours the countdown shows under a minute. Moving first launch to 24.01 hours
		// ago unlocks the car within 0.2 seconds.
		Assert.StartsWith ("Time to unlock\n0:00:", Txt ("UnlockTimer"));
		PlayerInfo.FirstLaunchDate = HoursAgo (24.01);
		Host.Run (0.2f);
		Assert.False (Shown ("Locked"));
		Assert.True (Shown ("Drive"));
		Assert.Equal ("", Txt ("UnlockTimer"));
	}

	[Fact]
	public void BuyForCoinsNeedsEnoughCoins () {
		Garage ();
		var money = Find<PlayerMoney> ();
		// 2999 coins is one short of the 3000 price, so the first press changes nothing. With one
		// more coin the car is bought and the balance drops to 0.
		money.AddMoney (2999);
		Do ("press Next");
		Do ("press BuyForCoins");
		Assert.True (Shown ("Locked"));
		Assert.Equal (2999, money.Money);
		money.AddMoney (1);
		Do ("press BuyForCoins");
		Assert.False (Shown ("Locked"));
		Assert.True (Shown ("Drive"));
		Assert.Equal (0, money.Money);
		Assert.True (ContentSettings.Instance.FindCarById ("sedan").Available);
	}

	[Fact]
	public void StorePurchaseUnlocksTheCarAndTurnsAdsOff () {
		Garage ();
		Do ("press Next");
		Do ("press Next");
		Do ("press BuyInStore");
		Assert.True (Shown ("Locked"));
		Assert.True (AdsManager.AdsEnabled);
		// Completing the store purchase unlocks the car and turns ads off.
		Named ("BuyInStore").GetComponent<IAPButton> ().CompletePurchaseForTest ();
		Host.Run (0.2f);
		Assert.False (Shown ("Locked"));
		Assert.True (ContentSettings.Instance.FindCarById ("sport").Available);
		Assert.False (AdsManager.AdsEnabled);
	}

	[Fact]
	public void BuyAllCarsUnlocksCarsAndBodyColours () {
		Garage ();
		Do ("press Next");
		Do ("press BuyAllCars");
		Assert.True (Shown ("Locked"));
		Named ("BuyAllCars").GetComponent<IAPButton> ().CompletePurchaseForTest ();
		Host.Run (0.2f);
		Assert.False (Shown ("Locked"));
		foreach (var car in ContentSettings.Instance.cars) Assert.True (car.Available);
		Do ("press BodyColors");
		// Buying all cars also unlocks body colours 1 to 4.
		for (int i = 1; i < 5; i++) Assert.True (Tuning.colors [i].IsAvailable ());
	}

	[Fact]
	public void ColourLocksPreviewDialogsAndRewardVideo () {
		Load (Constants.MENU_SCENE);
		Load (Constants.GARAGE_SCENE);
		var car = Tuning.gameObject;
		Do ("press BodyColors");
		Assert.False (Locked (0));
		Assert.True (Locked (1) && Locked (2) && Locked (3) && Locked (4));
		// Choosing a locked colour previews it and opens the video dialog. Closing the dialog
		// restores the applied colour.
		Do ("press Color1");
		Assert.True (Shown ("VideoDialog"));
		Assert.Equal (Color.red, Body (car));
		Do ("press CloseVideo");
		Assert.Equal (Color.white, Body (car));
		Do ("press Color0");
		Assert.StartsWith ("0|", State ("hatch"));
		Chartboost.SetAvailable (false, true);
		// Chartboost is marked available before WatchVideo. The reward unlocks colour 1, applies
		// it and saves index 1 in the first field.
		Do ("press Color1");
		Do ("press WatchVideo");
		Assert.False (Shown ("VideoDialog"));
		Assert.False (Locked (1));
		Assert.Equal (Color.red, Body (car));
		Assert.StartsWith ("1|", State ("hatch"));
		Do ("press Color3");
		Assert.Equal (Color.green, Body (car));
		Assert.False (Shown ("VideoDialog") || Shown ("TimeDialog"));
		// Colour 4 unlocks 48 hours after first launch, so a fresh launch shows 47:59 remaining.
		// Closing the dialog reverts to red.
		Do ("press Color4");
		Assert.True (Shown ("TimeDialog"));
		Assert.StartsWith ("47:59:", Txt ("TimeRemaining"));
		Do ("press CloseTime");
		Assert.Equal (Color.red, Body (car));
		// The tone slider scales the colour, so red at 0.5 becomes (0.5, 0, 0), and the 0.5 is
		// saved in the third field.
		Do ("slide Tone 0.5");
		Assert.Equal (new Color (0.5f, 0, 0), Body (car));
		Do ("press ApplyTuning");
		Assert.StartsWith ("1|-1|0.5|", State ("hatch"));
		Do ("press WheelColors");
		// Wheel colours stop at index 2. Wheel colour 2 is locked, previews white and returns to
		// black when the dialog closes.
		Assert.True (Shown ("Color2"));
		Assert.False (Shown ("Color3"));
		Do ("press Color2");
		Assert.True (Shown ("VideoDialog"));
		Assert.Equal (Color.white, Wheels (car));
		Do ("press CloseVideo");
		Assert.Equal (Color.black, Wheels (car));
	}

	[Fact]
	public void TimedColourOpensForItsMinutesAfterTheReward () {
		Load (Constants.MENU_SCENE);
		Load (Constants.GARAGE_SCENE);
		Do ("press BodyColors");
		Chartboost.SetAvailable (false, true);
		Do ("press Color2");
		Do ("press WatchVideo");
		Assert.False (Locked (2));
		Assert.StartsWith ("2|", State ("hatch"));
		// A rewarded colour stays open for 30 minutes: its countdown starts at 29:5x, and a reward
		// time 31 minutes old locks it again.
		Assert.StartsWith ("29:5", Named ("Color2").transform.Find ("Time").GetComponent<Text> ().text);
		PlayerInfo.SetLastRewardTime ("hatch", 2, DateTime.UtcNow.AddMinutes (-31).Ticks);
		Host.Run (0.2f);
		Assert.True (Locked (2));
		Do ("press Color2");
		Assert.True (Shown ("VideoDialog"));
	}

	[Fact]
	public void ByTimeColourOpensLockHoursAfterFirstLaunch () {
		// 47.9 hours after launch leaves six minutes, shown as 00:0x. At 48.1 hours colour 4 opens
		// and applies without any dialog.
		Garage (47.9);
		Do ("press BodyColors");
		Assert.True (Locked (4));
		Assert.StartsWith ("00:0", Named ("Color4").transform.Find ("Time").GetComponent<Text> ().text);
		PlayerInfo.FirstLaunchDate = HoursAgo (48.1);
		Host.Run (0.2f);
		Assert.False (Locked (4));
		Do ("press Color4");
		Assert.False (Shown ("TimeDialog"));
		Assert.StartsWith ("4|", State ("hatch"));
	}

	[Fact]
	public void PlateNumberIsTypedSavedAndShownOnPlates () {
		Garage ();
		Do ("type PlateNumber AB123");
		// The typed plate goes to every plate on the car and into the last tuning field, and it
		// reappears in the input field after a reload. An empty entry clears both.
		foreach (var plate in Tuning.GetComponentsInChildren<CarNumber> ()) Assert.Equal ("AB123", plate.numberText.text);
		Assert.EndsWith ("|AB123", State ("hatch"));
		Load (Constants.GARAGE_SCENE);
		Assert.Equal ("AB123", Named ("PlateNumber").GetComponent<InputField> ().text);
		Do ("type PlateNumber");
		foreach (var plate in Tuning.GetComponentsInChildren<CarNumber> ()) Assert.Equal ("", plate.numberText.text);
		Assert.EndsWith ("|", State ("hatch"));
	}

	/// <summary>
	/// Holds the mouse button for one frame at each x position at height 360, then releases it on
	/// one more frame.
	/// </summary>
	static void Stroke (params float[] xs) {
		Input.SetKey (KeyCode.Mouse0, true);
		foreach (var x in xs) {
			Input.mousePosition = new Vector3 (x, 360, 0);
			Host.Step ();
		}
		Input.SetKey (KeyCode.Mouse0, false);
		Host.Step ();
	}

	[Fact]
	public void PaintingStampsAppliesCleansAndFinishes () {
		Garage ();
		Do ("press Paint");
		Assert.False (Shown ("MainCanvas"));
		Assert.Same (Tuning.gameObject, Find<BrushPaint> ().Target);
		// Three sample positions leave two decals, saved in the fourth field as "basic" entries
		// separated by ";".
		Stroke (640, 650, 700);
		Assert.Equal (2, Tuning.decals.Count);
		Do ("press ApplyPaint");
		Assert.True (Shown ("MainCanvas"));
		Assert.False (Shown ("PaintCanvas"));
		Assert.Contains ("|basic,0,0.5,0.5;basic,0,0.547,0.5|", State ("hatch"));
		// Outside paint mode a stroke adds nothing. A stroke followed by FinishPaint is discarded,
		// and CleanPaint empties both the decals and their field.
		Stroke (100);
		Assert.Equal (2, Tuning.decals.Count);
		Do ("press Paint");
		Stroke (100);
		Do ("press FinishPaint");
		Assert.Equal (2, Tuning.decals.Count);
		Do ("press Paint");
		Do ("press CleanPaint");
		Assert.Empty (Tuning.decals);
		Assert.Contains ("|1||", State ("hatch"));
	}

	[Fact]
	public void AppliedTuningIsKeptPerCarAndShownOnNewModels () {
		Garage ();
		Do ("press BodyColors");
		Do ("press Color0");
		Do ("type PlateNumber XY7");
		Do ("press Next");
		// Tuning is kept per car: the sedan has no saved state. The hatch's colour and plate XY7
		// show on a newly created hatch model one frame later.
		Assert.Equal ("", State ("sedan"));
		var hatch = ContentSettings.Instance.FindCarById ("hatch");
		var model = hatch.InstantiateGameModel (Vector3.zero, Quaternion.identity);
		Host.Step ();
		Assert.Equal (Color.white, Body (model));
		Assert.Equal ("XY7", model.GetComponentInChildren<CarNumber> ().numberText.text);
		// Applying a state string sets body colour 2 at tone 0.5, giving (0, 0, 0.5), sets the
		// plate, and saves the string unchanged for the hatch.
		model.GetComponent<CarTuningController> ().ApplyTuningState ("2|1|0.5||ZZ9");
		Assert.Equal (new Color (0, 0, 0.5f), Body (model));
		Assert.Equal ("ZZ9", model.GetComponentInChildren<CarNumber> ().numberText.text);
		Assert.Equal ("2|1|0.5||ZZ9", State ("hatch"));
	}

	[Fact]
	public void LevelsStayLockedUntilThePreviousIsComplete () {
		Load (Constants.SELECT_LEVEL_SCENE);
		// Level 2 ignores presses while it is locked, and Level1Complete set to 1 unlocks it.
		// Level 1 opens the level scene, while level 2 opens the free-ride scene.
		Assert.True (Named ("Level2").transform.Find ("Lock").gameObject.activeSelf);
		Do ("press Level2");
		Assert.Equal (Constants.SELECT_LEVEL_SCENE, Scene);
		Do ("press Level1");
		Assert.Equal (Constants.LOADING_SCENE, Scene);
		Host.Run (2);
		Assert.Equal (Constants.LEVEL_SCENE, Scene);
		PlayerPrefs.SetInt ("Level1Complete", 1);
		Load (Constants.SELECT_LEVEL_SCENE);
		Assert.False (Named ("Level2").transform.Find ("Lock").gameObject.activeSelf);
		Do ("press Level2");
		Host.Run (2);
		Assert.Equal (Constants.FREE_RIDE_SCENE, Scene);
	}
}
