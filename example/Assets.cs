// The assets the host registers in Resources: content settings with a few cars (one free, one for
// coins, one sold in the store, one unlocked by time), the multiplayer and paint settings, and the
// car prefabs. Placeholders stand for art.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register fills the content, paint and multiplayer settings and registers them by path, while the
/// helpers below build each car's game, garage and online models; Game.Start calls Register before
/// the scenes are registered.
/// </summary>
public static class Assets {
	public static void Register () {
		var paint = ScriptableObject.CreateInstance<PaintSettings> ();
		// Brushes names each texture after its category id plus index, so basic gives basic0 and
		// basic1 and stars gives stars0 to stars2; the garage names its brush buttons after these,
		// as in Brush_basic0.
		paint.categories.Add (Brushes ("basic", -1, 2));
		paint.categories.Add (Brushes ("stars", 1, 3));
		Resources.Register ("Content/Paint", paint);
		Resources.Register ("Content/Multiplayer", ScriptableObject.CreateInstance<MultiplayerSettings> ());

		var content = ScriptableObject.CreateInstance<ContentSettings> ();
		// Only hatch passes true for free, so it alone starts available; it still has the MONEY
		// lock, at cost 0.
		content.cars.Add (Car ("hatch", LockType.MONEY, 0, 120, 160, true));
		content.cars.Add (Car ("sedan", LockType.MONEY, 3000, 180, 200, false));
		// Car has no parameters for the store product, so the sport car's productId and
		// purchaseCost are set on the returned state before it is added.
		var sport = Car ("sport", LockType.DONATE, 0, 300, 260, false);
		sport.productId = "com.example.cargame.sport";
		sport.purchaseCost = 1.99f;
		content.cars.Add (sport);
		// Besides its 50000-coin price, the truck alone gets unlock hours (24) and
		// unlockByTimeIgnoreLockType set.
		var truck = Car ("truck", LockType.MONEY, 50000, 400, 140, false);
		truck.unlockByTimeIgnoreLockType = true;
		truck.unlockHours = 24;
		content.cars.Add (truck);
		// The content asset is registered after all four cars are added; each call to Car has
		// already registered that car's online model.
		Resources.Register ("Content/Content", content);
	}

	static PaintSettings.BrushCategory Brushes (string id, int lockedFrom, int count) {
		var category = new PaintSettings.BrushCategory { id = id, name = id, lockedFrom = lockedFrom, brushes = new Texture2D[count] };
		for (int i = 0; i < count; i++) category.brushes [i] = new Texture2D (8, 8) { name = id + i };
		return category;
	}

	static ContentSettings.CarState Car (string id, LockType lockType, int cost, int power, float maxSpeed, bool free) {
		// available comes straight from free; maxSpeed is not stored on the state but passed into
		// the game and online models.
		var car = new ContentSettings.CarState { id = id, available = free, lockType = lockType, cost = cost, enginePower = power };
		// The game and garage models are handed to Host.Asset as lambdas, not as built objects.
		car.gameModel = Host.Asset (() => Model (id, maxSpeed, false));
		car.garageModel = Host.Asset (() => GarageModel (id));
		// multiplayerModel holds a path, not a model: for sport it is Cars/sport_online, and the
		// next line registers Model(sport, 260, true) under that exact path.
		car.multiplayerModel = "Cars/" + id + "_online";
		Resources.Register (car.multiplayerModel, Host.Asset (() => Model (id, maxSpeed, true)));
		return car;
	}

	/// <summary>The colours every car offers: free, by ad, timed, by donate and by time.</summary>
	static CarTuningController.ColorState[] Colors (params Color[] colors) {
		// Each state takes its lock from this array by index modulo 5, so the five body colours
		// get one lock each, white None through yellow ByTime, and the three wheel colours get
		// None, ByAd and Timed; all share lockHours 48 and unlockedMinutes 30.
		var locks = new [] { CarTuningController.LockType.None, CarTuningController.LockType.ByAd, CarTuningController.LockType.Timed, CarTuningController.LockType.ByDonate, CarTuningController.LockType.ByTime };
		var states = new CarTuningController.ColorState[colors.Length];
		for (int i = 0; i < colors.Length; i++)
			states [i] = new CarTuningController.ColorState {
				lockType = locks [i % locks.Length], color = colors [i], spriteColor = colors [i], sprite = new Sprite { name = "swatch" },
				material = Make.Paint (Color.white), lockHours = 48, unlockedMinutes = 30
			};
		return states;
	}

	/// <summary>What the game and garage models share: body and wheel painters, plates and tuning.</summary>
	static GameObject Body (string name, string id) {
		var root = Make.Obj (name);
		var tuning = root.AddComponent<CarTuningController> ();
		tuning.carId = id;
		var body = Make.Model ("Body", root.transform, Color.white);
		// Only the body's shared material gets the ColorMask/Standard shader; the wheels' material
		// is left as Make.Model made it.
		body.sharedMaterial.shader = Shader.Find ("ColorMask/Standard");
		// The body painter sits on the root and is reached through a CarPainterRenderer on the
		// body model, while the wheel painter sits on the wheel model itself and lists its
		// renderer.
		var bodyPainter = root.AddComponent<CarPainterV2> ();
		body.gameObject.AddComponent<CarPainterRenderer> ().painter = bodyPainter;
		var wheels = Make.Model ("Wheels", root.transform, Color.black);
		var wheelPainter = wheels.gameObject.AddComponent<CarPainter> ();
		wheelPainter.renderers = new Renderer[] { wheels };
		tuning.bodyPainters = new [] { bodyPainter };
		tuning.wheelPainters = new [] { wheelPainter };
		tuning.colors = Colors (Color.white, Color.red, Color.blue, Color.green, Color.yellow);
		tuning.wheelColors = Colors (Color.black, Color.gray, Color.white);
		// Two plates, index 0 FrontPlate and index 1 BackPlate, each with its own PlateText, under
		// a Plates object the tuning controller holds.
		var plates = Make.Obj ("Plates", root.transform).AddComponent<CarNumberController> ();
		plates.carNumbers = new CarNumber[2];
		for (int i = 0; i < 2; i++) {
			plates.carNumbers [i] = Make.Add<CarNumber> (i == 0 ? "FrontPlate" : "BackPlate", plates.transform);
			plates.carNumbers [i].numberText = Make.Txt ("PlateText", plates.carNumbers [i].transform);
		}
		tuning.numberController = plates;
		return root;
	}

	static GameObject GarageModel (string id) {
		var root = Body ("garage_" + id, id);
		// The garage model is Body plus a CarStateHolder, with none of the driving parts Model
		// adds.
		root.AddComponent<CarStateHolder> ();
		return root;
	}

	public static GameObject Model (string id, float maxSpeed, bool online) {
		var root = Body ("car_" + id, id);
		// Every game and online model gets the Player tag and CarLayer (8); the girl mission's
		// finish masks on 1 << CarLayer.
		root.tag = "Player";
		root.layer = Scenes.CarLayer;
		root.AddComponent<RCC_CarControllerV3> ().maxspeed = maxSpeed;
		root.AddComponent<BoxCollider> ().size = new Vector3 (2, 1.5f, 4);
		var gas = root.AddComponent<Gasoline> ();
		gas.threshold = 20;
		gas.normalLevelColor = Color.green;
		gas.lowLevelColor = Color.red;
		root.AddComponent<BehaviourHolder> ();
		root.AddComponent<RCC_EnterExitCar> ();
		root.AddComponent<HighlightHandleController> ();
		root.AddComponent<SpawnPlacesHolder> ().girlSitPlace = Make.Obj ("Seat", root.transform).transform;
		var profile = root.AddComponent<ProfileHolder> ();
		profile.billboardCanvas = Make.Add<BillboardObject> ("ProfileBillboard", root.transform);
		profile.nicknameText = Make.Txt ("Nickname", profile.billboardCanvas.transform);

		var trunk = Make.Add<TrunkController> ("Trunk", root.transform);
		trunk.indicator = Make.Add<EmissiveIndicator> ("TrunkGlow", trunk.transform);
		Make.Model ("TrunkGlowModel", trunk.indicator.transform, Color.gray);
		for (int i = 1; i <= 4; i++) Make.Add<TrunkItem> ("Slot" + i, trunk.transform, false);
		Lid ("TrunkLid", root.transform, BehaviourEvents.Event.TRUNK_OPEN, BehaviourEvents.Event.TRUNK_CLOSE);
		Lid ("Hood", root.transform, BehaviourEvents.Event.HOOD_OPEN, BehaviourEvents.Event.HOOD_CLOSE);

		var horn = Make.Add<Horn> ("Horn", root.transform);
		horn.defaultHorn = new AudioClip { name = "horn", length = 1 };
		var siren = Make.Add<Siren> ("CarSiren", root.transform);
		siren.model = Make.Obj ("SirenModel", siren.transform);
		foreach (var side in new [] { "SirenLeft", "SirenRight" }) {
			// Each of the two lamps gets its own Light and Blinker, switching between blue and
			// black paint every 0.3 with intensity 2.
			var lamp = Make.Model (side, siren.model.transform, Color.blue).gameObject.AddComponent<Blinker> ();
			lamp.light = lamp.gameObject.AddComponent<Light> ();
			lamp.blinkOn = Make.Paint (Color.blue);
			lamp.blinkOff = Make.Paint (Color.black);
			lamp.sirenClip = new AudioClip { name = "siren", length = 2 };
			lamp.interval = 0.3f;
			lamp.lightIntensity = 2;
		}
		Make.Add<hands> ("Hands", root.transform, false);
		foreach (var side in new [] { "HandleLeft", "HandleRight" }) Make.Model (side, root.transform, Color.gray).gameObject.AddComponent<HighlightHandle> ().enabled = false;

		// Car passes true only for the model it registers under its multiplayerModel path; its
		// gameModel passes false.
		if (online) {
			root.AddComponent<PhotonView> ();
			var spawn = root.AddComponent<MultiplayerSpawnController> ();
			spawn.profile = profile;
			spawn.targetLayer = 9;
			// The sport car's online model carries the newer network script.
			if (id == "sport") root.AddComponent<NetworkCarV2> ();
			else root.AddComponent<NetworkCar> ();
		}
		return root;
	}

	static void Lid (string name, Transform car, BehaviourEvents.Event open, BehaviourEvents.Event close) {
		// The hood is placed 2 ahead of the origin and the trunk lid 2 behind it, both 1 up, as
		// 1.5 by 0.2 by 0.8 zones.
		var lid = Make.Zone (name, car, new Vector3 (0, 1, name == "Hood" ? 2 : -2), new Vector3 (1.5f, 0.2f, 0.8f));
		var part = lid.gameObject.AddComponent<InteractiveTransform> ();
		// The open pose is 0.5 above the start, so the hood goes from (0, 1, 2) to (0, 1.5, 2)
		// tilting 60 degrees about x, while the trunk lid tilts -60.
		part.targetLocalPosition = lid.transform.localPosition + Vector3.up * 0.5f;
		part.targetLocalEulerAngles = new Vector3 (name == "Hood" ? 60 : -60, 0, 0);
		// Reaching the target pose sends the open event and returning to default sends the close
		// event, e.g. TRUNK_OPEN and TRUNK_CLOSE for the trunk lid.
		var events = lid.gameObject.AddComponent<BehaviourEventInteractiveTransform> ();
		events.onTarget = open;
		events.onDefault = close;
	}
}
