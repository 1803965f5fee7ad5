// The garage: one car model at a time, coin and store unlocks, colours with their locks and
// dialogs, the plate number and painting with a button per brush.
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static partial class Scenes {
	/// <summary>
	/// Every control here is wired to the GarageController2 on MainCanvas, and the orbit camera
	/// targets the same Cars transform the controller is given as carContainer.
	/// </summary>
	static void Garage () {
		var cam = Make.Obj ("GarageCamera");
		cam.AddComponent<Camera> ();
		var orbit = cam.AddComponent<MouseOrbitImproved> ();
		var canvas = Make.Add<Canvas> ("MainCanvas");
		var g = canvas.gameObject.AddComponent<GarageController2> ();
		var ui = canvas.transform;
		g.mainCanvas = canvas;
		g.carContainer = Make.Obj ("Cars").transform;
		orbit.target = g.carContainer;
		g.btnNext = Make.Btn ("Next", ui, g.Next).gameObject;
		g.btnPrevious = Make.Btn ("Previous", ui, g.Previous).gameObject;
		g.powerText = Make.Txt ("Power", ui);
		g.maxSpeedText = Make.Txt ("MaxSpeed", ui);
		g.updateText = Make.Txt ("DebugInfo", ui);
		g.carLockTimerText = Make.Txt ("UnlockTimer", ui);
		// Exit and RateUs are wired to the controller but not stored on it.
		Make.Btn ("Exit", ui, g.OnBtnExit);
		Make.Btn ("RateUs", ui, g.OnRateButtonClick);
		Make.Money (ui);

		// Drive, paint, plate, tone and colour controls all live under CarButtons, which the
		// controller holds as one object.
		g.availableCarButtons = Make.Obj ("CarButtons", ui);
		var car = g.availableCarButtons.transform;
		Make.Btn ("Drive", car, g.OnSelectLevelButtonClick);
		g.paintButtons = new [] {
			Make.Btn ("BodyColors", car, g.OnStartChasisPaint).gameObject,
			Make.Btn ("WheelColors", car, g.OnStartWheelPaint).gameObject,
			Make.Btn ("Paint", car, g.OnStartPainting).gameObject
		};
		g.numberField = Make.Add<InputField> ("PlateNumber", car);
		g.numberField.characterLimit = 8;
		// Every edit goes to OnCarNumberChanged and the finished edit to OnCarNumberSaved; input
		// stops at 8 characters.
		g.numberField.onValueChanged.AddListener (g.OnCarNumberChanged);
		g.numberField.onEndEdit.AddListener (g.OnCarNumberSaved);
		g.toneSlider = Make.Add<Slider> ("Tone", car);
		g.toneSlider.onValueChanged.AddListener (g.SetToneValue);
		Make.Btn ("ApplyTuning", car, g.OnApplyTuningState);
		g.colorButtons = Make.Obj ("Colors", car).transform;
		// Five colour buttons, one for each of the five body colours Assets gives every car; each
		// has its Image as target graphic, a Lock object and a Time text.
		for (int i = 0; i < 5; i++) {
			var b = Make.Add<ColorButton> ("Color" + i, g.colorButtons);
			b.button = b.gameObject.AddComponent<Button> ();
			b.image = b.gameObject.AddComponent<Image> ();
			b.button.targetGraphic = b.image;
			b.lockObject = Make.Obj ("Lock", b.transform);
			b.timeText = Make.Txt ("Time", b.transform);
		}

		g.lockObject = Make.Obj ("Locked", ui);
		Make.Txt ("LockedText", g.lockObject.transform, "Locked car");
		// Make.Btn gets null here, so no click handler is added for BuyForCoins in this builder.
		g.buyButton = Make.Btn ("BuyForCoins", g.lockObject.transform, null);
		g.priceText = Make.Txt ("Price", g.buyButton.transform);
		var store = Make.Btn ("BuyInStore", g.lockObject.transform, null);
		store.gameObject.AddComponent<IAPButton> ();
		// This IAPButton is given no productId here, unlike BuyAllCars below; a click calls
		// PurchaseProduct.
		store.onClick.AddListener (store.GetComponent<IAPButton> ().PurchaseProduct);
		g.purchasePriceText = Make.Txt ("StorePrice", store.transform);
		var all = Make.Btn ("BuyAllCars", ui, null).gameObject.AddComponent<IAPButton> ();
		all.productId = "com.example.cargame.allcars";
		all.GetComponent<Button> ().onClick.AddListener (all.PurchaseProduct);
		// The completed product is ignored; any all-cars purchase completion just calls
		// OnPurchaseAllCars.
		all.onPurchaseComplete.AddListener (product => g.OnPurchaseAllCars ());

		// Dialogs
		g.dialogShowVideo = Make.Obj ("VideoDialog", ui, false);
		var video = g.dialogShowVideo.AddComponent<DialogHolder> ();
		video.image = Make.Add<Image> ("VideoColor", video.transform);
		Make.Txt ("VideoText", video.transform, "Watch a video to unlock this colour");
		Make.Btn ("WatchVideo", video.transform, g.OnApplyWatchingRewardVideo);
		// Each close button hides its dialog first and then calls OnCloseDialog.
		Make.Btn ("CloseVideo", video.transform, () => { g.dialogShowVideo.SetActive (false); g.OnCloseDialog (); });
		g.dialogTimeRemain = Make.Obj ("TimeDialog", ui, false);
		var timed = g.dialogTimeRemain.AddComponent<TimeDialogHolder> ();
		timed.image = Make.Add<Image> ("TimeColor", timed.transform);
		timed.timeRemainingText = Make.Txt ("TimeRemaining", timed.transform);
		Make.Btn ("CloseTime", timed.transform, () => { g.dialogTimeRemain.SetActive (false); g.OnCloseDialog (); });
		// These two dialogs are plain texts, hidden at start.
		g.dialogNoConnection = Make.Txt ("NoConnection", ui, "No connection").gameObject;
		g.dialogNoConnection.SetActive (false);
		g.dialogNoVideo = Make.Txt ("NoVideo", ui, "No video available").gameObject;
		g.dialogNoVideo.SetActive (false);

		// Painting
		g.paintCanvas = Make.Add<Canvas> ("PaintCanvas");
		g.painter = Make.Add<BrushPaint> ("Painter", g.paintCanvas.transform);
		Make.Btn ("ApplyPaint", g.paintCanvas.transform, g.OnApplyPainting);
		Make.Btn ("CleanPaint", g.paintCanvas.transform, g.OnCleanPainting);
		Make.Btn ("FinishPaint", g.paintCanvas.transform, g.OnFinishPainting);
		// One BrushButton per texture in every category, named after the texture, so basic0
		// becomes Brush_basic0; each has its RawImage as target graphic and a Lock child.
		foreach (var category in PaintSettings.Instance.categories)
			foreach (var texture in category.brushes) {
				var b = Make.Add<BrushButton> ("Brush_" + texture.name, g.paintCanvas.transform);
				b.button = b.gameObject.AddComponent<Button> ();
				b.image = b.gameObject.AddComponent<RawImage> ();
				b.button.targetGraphic = b.image;
				b.lockObject = Make.Obj ("Lock", b.transform);
			}
	}
}
