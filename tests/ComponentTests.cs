/*
 * Exercises the game's small components against the engine classes under stubs. Each test builds
 * objects with the Make helpers, adds components and sets their fields, activates them, advances
 * time with Host.Step or Host.Run, then asserts on materials, transforms, UI fields, prefs or
 * started activities. Objects made with Off start inactive, so fields set after AddComponent are
 * already in place when activation starts the components. Some state is static and outlives a
 * test, such as PlayerPrefs, Time, Input, GL.invertCulling and
 * AndroidJavaObject.StartedActivities; tests clear or overwrite it first where a leftover would
 * change the result.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : GameTest {
	static Material Mat (string shader) { return new Material (Shader.Find (shader)); }
	/// <summary>
	/// Make.Obj with false creates the object inactive, so its components start only at the test's
	/// own SetActive (true), after their fields are set.
	/// </summary>
	static GameObject Off (string name, Transform parent = null) { return Make.Obj (name, parent, false); }
	/// <summary>
	/// World yaw in degrees, read through eulerAngles. Two readings can differ by 360 when the yaw
	/// crosses zero, which the last garage camera check allows for.
	/// </summary>
	static float Yaw (Component c) { return c.transform.eulerAngles.y; }

	[Fact]
	public void ColourChangersTintThePropertiesOfTheirShader () {
		var car = Make.Obj ("Car");
		var body = Make.Model ("Body", car.transform, Color.white);
		body.sharedMaterial = Mat ("ColorMask/Standard");
		var glass = Make.Model ("Glass", car.transform, Color.white);
		var changer = body.gameObject.AddComponent<CarColorChanger> ();
		glass.gameObject.AddComponent<CarColorChanger> ();
		// The randomizer gets a single colour, so whatever it picks is red. Turning it off and on
		// runs its enable step again now that randomColors is set, and both colour changers under
		// the car are expected to take red.
		var randomizer = car.AddComponent<CarColorRandomizer> ();
		randomizer.randomColors = new [] { Color.red };
		randomizer.enabled = false;
		randomizer.enabled = true;
		// Body uses a colour mask shader: all four mask properties take the colour, and its
		// material is expected to have no _Color property.
		foreach (var p in new [] { "_RedColor", "_GreenColor", "_BlueColor", "_AlphaColor" })
			Assert.Equal (Color.red, body.material.GetColor (p));
		Assert.False (body.material.HasProperty ("_Color"));
		// Glass has a plain material, so the colour goes to color. Reading material gives a
		// per-renderer copy, which is why sharedMaterial still reads white.
		Assert.Equal (Color.red, glass.material.color);
		Assert.Equal (Color.white, glass.sharedMaterial.color);
		// After a shader swap, the same changer is expected to write _MaskColor instead, so the
		// property used follows the shader at the time of the call.
		body.sharedMaterial = Mat ("RALNEDEX/MaskedStandart(Specular setup)");
		changer.SetColor (Color.blue);
		Assert.Equal (Color.blue, body.material.GetColor ("_MaskColor"));
	}

	[Fact]
	public void PaintersColourTheirRenderersSlots () {
		var shared = Mat ("Standard");
		var r = Make.Model ("Body", null, Color.white);
		r.sharedMaterial = shared;
		var painter = r.gameObject.AddComponent<CarPainter> ();
		// With useClone off, the painter changes the shared material itself, so shared.color turns
		// green too. With useClone on, it paints a copy of the state's material and leaves the
		// source without the property. materialIndex then picks slot 1, leaving slot 0 at its
		// earlier green.
		painter.renderers = new Renderer[] { r };
		painter.SetColor (Color.green);
		Assert.Equal (Color.green, r.materials[0].color);
		Assert.Equal (Color.green, shared.color);
		var source = Mat ("OG/MaskedStandart(Specular setup)");
		painter.useClone = true;
		painter.SetColor (new CarTuningController.ColorState { material = source, color = Color.red });
		Assert.Equal (Color.red, r.materials[0].GetColor ("_MaskColor"));
		Assert.False (source.HasProperty ("_MaskColor"));
		r.sharedMaterials = new [] { shared, Mat ("Standard") };
		painter.useClone = false;
		painter.materialIndex = 1;
		painter.SetColor (Color.yellow);
		Assert.Equal ((Color.green, Color.yellow), (r.materials[0].color, r.materials[1].color));

		// CarPainterV2 reaches only the CarPainterRenderer components whose painter field points
		// at it; Other has none set and so keeps white.
		var car = Off ("Car");
		var v2 = car.AddComponent<CarPainterV2> ();
		var mine = Make.Model ("Mine", car.transform, Color.white).gameObject.AddComponent<CarPainterRenderer> ();
		mine.painter = v2;
		var other = Make.Model ("Other", car.transform, Color.white).gameObject.AddComponent<CarPainterRenderer> ();
		car.SetActive (true);
		v2.SetColor (Color.blue);
		Assert.Equal (Color.blue, mine.paintMaterial.color);
		Assert.Equal (Color.white, other.paintMaterial.color);
		source = Mat ("ColorMask/Standard");
		// With a colour mask material in the state, the colour lands in _GreenColor of mine's
		// paint material, while the source material gets no such property.
		v2.SetColor (new CarTuningController.ColorState { material = source, color = Color.red });
		Assert.Equal (Color.red, mine.paintMaterial.GetColor ("_GreenColor"));
		Assert.False (source.HasProperty ("_GreenColor"));
	}

	[Fact]
	public void BlinkerAlternatesLightAndMaterialWithSound () {
		var go = Off ("Blinker");
		var r = go.AddComponent<MeshRenderer> ();
		var b = go.AddComponent<Blinker> ();
		b.light = go.AddComponent<Light> ();
		b.blinkOn = Mat ("On");
		b.blinkOff = Mat ("Off");
		b.interval = 0.5f;
		b.lightIntensity = 3;
		b.sirenClip = new AudioClip ();
		go.SetActive (true);
		// The test adds no AudioSource; after activation one is expected to be playing the siren
		// clip on loop, with the light enabled.
		var audio = go.GetComponent<AudioSource> ();
		Assert.True (audio.isPlaying && audio.loop);
		Assert.Same (b.sirenClip, audio.clip);
		Assert.True (b.light.enabled);
		// With an interval of 0.5 and lightIntensity 3, the on material and full intensity are
		// expected at 0.6 seconds, and the off material and 0 at 1.1.
		Host.Run (0.6f);
		Assert.Same (b.blinkOn, r.sharedMaterial);
		Assert.Equal (3, b.light.intensity);
		Host.Run (0.5f);
		Assert.Same (b.blinkOff, r.sharedMaterial);
		Assert.Equal (0, b.light.intensity);
		Host.Run (0.5f);
		// The third run ends at 1.6 seconds, one interval after the off check and so in the same
		// phase as the 0.6 check. The off look, stopped sound and disabled light asserted next
		// therefore have to come from deactivation, not from the timer.
		go.SetActive (false);
		Assert.False (audio.isPlaying || b.light.enabled);
		Assert.Same (b.blinkOff, r.sharedMaterial);
		Assert.Equal (0, b.light.intensity);
	}

	[Fact]
	public void BlinkerZonesSetIndicatorsOfCarsInTheirMask () {
		var zone = Make.Zone ("Zone", null, Vector3.zero, new Vector3 (4, 4, 4));
		var enabler = zone.gameObject.AddComponent<BlinkerEnabler> ();
		// The zone is a 4-unit box at the origin, and the enabler reacts only to colliders on
		// layer 8 (mask 1 << 8 = 256).
		enabler.collisionMask = 1 << 8;
		// Two cars start 20 units away, outside the zone, with all indicators on; only the first
		// has its body collider on layer 8.
		var cars = new [] { 8, 0 }.Select (layer => {
			var car = Make.Add<RCC_CarControllerV3> ("Car", null);
			car.transform.position = new Vector3 (20, 0, 0);
			var body = Make.Obj ("Body", car.transform);
			body.layer = layer;
			body.AddComponent<BoxCollider> ();
			car.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.All;
			return car;
		}).ToArray ();
		foreach (var dir in new [] { BlinkerDirection.LEFT, BlinkerDirection.RIGHT }) {
			enabler.direction = dir;
			// Moving both cars into the zone should set the first car's indicators to the
			// enabler's direction, while the second car, on layer 0, keeps All.
			foreach (var c in cars) c.transform.position = Vector3.zero;
			Host.Run (0.1f);
			Assert.Equal (dir == BlinkerDirection.LEFT ? RCC_CarControllerV3.IndicatorsOn.Left : RCC_CarControllerV3.IndicatorsOn.Right, cars[0].indicatorsOn);
			Assert.Equal (RCC_CarControllerV3.IndicatorsOn.All, cars[1].indicatorsOn);
			// Leaving the zone turns the first car's indicators Off rather than back to All.
			foreach (var c in cars) c.transform.position = new Vector3 (20, 0, 0);
			Host.Run (0.1f);
			Assert.Equal (RCC_CarControllerV3.IndicatorsOn.Off, cars[0].indicatorsOn);
		}
	}

	[Fact]
	public void BlinkerSpawnerMovesToOneOfItsPositions () {
		// P1 sits at (1, 0, 0) unrotated and P2 at (0, 0, 5) turned 90 degrees. Each activation
		// must land exactly on one of them, in both position and rotation.
		var places = new [] { Make.Obj ("P1", null, true, new Vector3 (1, 0, 0)).transform, Make.Obj ("P2", null, true, new Vector3 (0, 0, 5)).transform };
		places[1].rotation = Quaternion.Euler (0, 90, 0);
		var go = Off ("Blinker");
		go.AddComponent<BlinkerSpawner> ().positions = places;
		var seen = new bool[2];
		// If the spawner picks evenly, thirty activations miss one of the two places with a chance
		// of 2 in 2^30, so requiring both to be seen holds in practice.
		for (int i = 0; i < 30; i++) {
			go.SetActive (true);
			var at = System.Array.FindIndex (places, p => p.position == go.transform.position && SameRotation (p.rotation, go.transform.rotation));
			Assert.True (at >= 0);
			seen[at] = true;
			go.SetActive (false);
		}
		Assert.True (seen[0] && seen[1]);
	}

	[Fact]
	public void BrokenLampBlinksAndTextureScrollsWithTime () {
		var lamp = Make.Obj ("Lamp");
		var bulb = Make.Obj ("Bulb", lamp.transform);
		lamp.AddComponent<BrokenLamp> ();
		var road = Make.Model ("Road", null, Color.white);
		road.gameObject.AddComponent<MovingTexture> ().scrollSpeed = 0.5f;
		// Over 300 frames, this counts how often Bulb changes active state and how many frames it
		// is off. The lamp must flicker at least 4 times, and be off for at least one frame but
		// fewer than half of them.
		int switches = 0, off = 0;
		bool was = true;
		for (int i = 0; i < 300; i++) {
			Host.Step ();
			if (bulb.activeSelf != was) switches++;
			was = bulb.activeSelf;
			if (!was) off++;
		}
		Assert.True (switches >= 4 && off > 0 && off < 150, switches + " " + off);
		// With scrollSpeed 0.5, the y offset is expected to track -0.5 times Time.time.
		Assert.Equal (-Time.time * 0.5f, road.material.GetTextureOffset ("_MainTex").y, 4);
		road.enabled = false;
		Host.Run (1);
		// After one second with the renderer disabled, the offset is expected to lag by that
		// second (0.5 units), so the texture does not scroll while the renderer is off.
		Assert.Equal (-(Time.time - 1) * 0.5f, road.material.GetTextureOffset ("_MainTex").y, 3);
	}

	[Fact]
	public void FadersEaseTheGroupAlpha () {
		var fadeIn = Off ("In");
		var fader = fadeIn.AddComponent<CanvasGroupFader> ();
		fader.delayTime = 0.5f;
		var fadeOut = Off ("Out");
		fadeOut.AddComponent<CanvasGroupFader> ().type = CanvasGroupFader.FadeType.FADE_OUT;
		var shower = Off ("Shower").AddComponent<CanvasGroupShower> ();
		shower.durationTime = 0.2f;
		// The test adds no CanvasGroup. Activation is expected to add one to each object, starting
		// the fade-in and the shower at 0 and the fade-out at 1.
		foreach (var go in new [] { fadeIn, fadeOut, shower.gameObject }) go.SetActive (true);
		var groups = new [] { fadeIn, fadeOut, shower.gameObject }.Select (g => g.GetComponent<CanvasGroup> ()).ToArray ();
		Assert.Equal (new [] { 0f, 1f, 0f }, groups.Select (g => g.alpha));
		Host.Run (0.4f);
		// At 0.4 seconds the fade-in is still inside its 0.5 delay, so it stays at 0, while the
		// fade-out is partway down.
		Assert.Equal (0, groups[0].alpha);
		Assert.InRange (groups[1].alpha, 0.3f, 0.8f);
		Host.Run (1.5f);
		// By 1.9 seconds both fades are complete; the shower, with a 0.2 duration, only has to be
		// within 0.01 of 1.
		Assert.Equal (new [] { 1f, 0f }, groups.Take (2).Select (g => g.alpha));
		Assert.InRange (groups[2].alpha, 0.99f, 1f);
		// Re-activating the fade-in starts it again from 0, and disabling the shower is expected
		// to drop its group back to 0.
		fadeIn.SetActive (false);
		shower.enabled = false;
		fadeIn.SetActive (true);
		Assert.Equal (0, groups[0].alpha);
		Assert.Equal (0, groups[2].alpha);
	}

	[Fact]
	public void BillboardsTurnToTheirTarget () {
		var target = Make.Obj ("Camera", null, true, new Vector3 (10, 0, 0));
		var board = Make.Obj ("Board", null, true, Vector3.zero).AddComponent<BillboardObject> ();
		board.lookTransform = target.transform;
		var canvas = Off ("Canvas").AddComponent<CanvasBillboard> ();
		canvas.useCustomTransform = true;
		canvas.customTransform = Make.Obj ("Origin", null, true, new Vector3 (0, 0, -20)).transform;
		canvas.lookTransform = target.transform;
		canvas.gameObject.AddComponent<RectTransform> ();
		canvas.gameObject.SetActive (true);
		Host.Run (0.1f);
		// The board at the origin looks at a target at (10, 0, 0), so its forward becomes the
		// world right axis.
		Assert.True (board.transform.forward == Vector3.right);
		// The canvas faces from its custom transform at (0, 0, -20) toward the target: (10, 0, 0)
		// - (0, 0, -20) = (10, 0, 20). It has no parent, so localRotation is its world rotation.
		Assert.True (SameRotation (canvas.transform.localRotation, Quaternion.LookRotation (new Vector3 (10, 0, 20))));
	}

	[Fact]
	public void ProfileHolderShowsTheCanvasItFinds () {
		var holder = Off ("Player").AddComponent<ProfileHolderV2> ();
		var canvas = Make.Obj ("Profile", holder.transform).AddComponent<ProfileCanvas> ();
		canvas.nickname = Make.Txt ("Nick", canvas.transform);
		canvas.icon = Make.Add<Image> ("Icon", canvas.transform);
		// Activation is expected to find the ProfileCanvas among the holder's children and take
		// its nickname text and icon. Disabling and enabling the holder then hides and shows that
		// canvas object.
		holder.gameObject.SetActive (true);
		Assert.Same (canvas, holder.billboardCanvas);
		Assert.Same (canvas.nickname, holder.nicknameText);
		Assert.Same (canvas.icon, holder.avatarImage);
		holder.enabled = false;
		Assert.False (canvas.gameObject.activeSelf);
		holder.enabled = true;
		Assert.True (canvas.gameObject.activeSelf);
	}

	[Fact]
	public void UiHelpersFollowEnablesAndClicks () {
		var panel = Make.Obj ("Panel");
		var top = Make.Obj ("Top", panel.transform);
		Make.Obj ("Other", panel.transform);
		top.AddComponent<BringToTop> ();
		var events = top.AddComponent<ObjectEvents> ();
		int on = 0, off = 0, clicks = 0, ends = 0;
		// Listeners are added only after AddComponent, so any enable event raised while adding
		// goes unheard. The expected (1, 1) comes from the deactivation and activation below.
		events.onEnabled.AddListener (() => on++);
		events.onDisabled.AddListener (() => off++);
		top.SetActive (false);
		top.SetActive (true);
		// BringToTop moves Top after Other on re-activation, making it the last of Panel's two
		// children, at index 1.
		Assert.Equal (1, top.transform.GetSiblingIndex ());
		Assert.Equal ((1, 1), (on, off));

		var button = Make.Add<ButtonEvent> ("Button");
		button.onClick.AddListener (() => clicks++);
		button.enabled = false;
		// After a disable and enable cycle, one press still gives exactly one click, so
		// re-enabling must not register the click listener twice.
		button.enabled = true;
		button.GetComponent<Button> ().Press ();
		Assert.Equal (1, clicks);

		var list = Off ("Tutorial").AddComponent<ImageList> ();
		list.spriteList = new [] { new Sprite (), new Sprite () };
		list.onEnd.AddListener (() => ends++);
		list.gameObject.SetActive (true);
		var image = list.GetComponent<Image> ();
		Assert.Same (list.spriteList[0], image.sprite);
		list.Next ();
		Assert.Same (list.spriteList[1], image.sprite);
		Assert.Equal (0, ends);
		// A Next on the last sprite raises onEnd once, instead of moving on.
		list.Next ();
		Assert.Equal (1, ends);
		list.gameObject.SetActive (false);
		// Re-activation shows the first sprite again.
		list.gameObject.SetActive (true);
		Assert.Same (list.spriteList[0], image.sprite);
	}

	[Fact]
	public void ScalePulsesUntilPaused () {
		var pulse = Make.Add<Image> ("Pulse").gameObject.AddComponent<GuiDoScale> ();
		pulse.scale = Vector3.one;
		Host.Run (0.5f);
		// Half a second of pulsing is expected to take the x scale above 1.2 from the base of 1;
		// after Pause the scale must not change over the next half second.
		pulse.Pause ();
		var paused = pulse.transform.localScale;
		Host.Run (0.5f);
		Assert.True (paused == pulse.transform.localScale && paused.x > 1.2f);
	}

	[Fact]
	public void PlayerSlotClearsToItsEmptyLook () {
		var slot = Make.Add<PlayerInfoHolder> ("Slot");
		slot.mainPanel = Make.Obj ("Main");
		slot.placeholderObject = Make.Obj ("Empty", null, false);
		slot.readyObject = Make.Obj ("Ready");
		slot.NameText = Make.Txt ("Name", null, "Bob");
		slot.wins = Make.Txt ("Wins", null, "9");
		slot.winLooseRate = Make.Txt ("Rate", null, "0.9");
		slot.CarIcon = Make.Add<Image> ("Car");
		slot.CarIcon.sprite = new Sprite ();
		// Clear is expected to do four things: show the placeholder, which starts inactive; hide
		// the main panel and ready mark; reset the texts to "", "0" and "0.0"; and drop the car
		// icon's sprite.
		slot.Clear ();
		Assert.True (slot.placeholderObject.activeSelf);
		Assert.False (slot.mainPanel.activeSelf || slot.readyObject.activeSelf);
		Assert.Equal (("", "0", "0.0"), (slot.NameText.text, slot.wins.text, slot.winLooseRate.text));
		Assert.Null (slot.CarIcon.sprite);
	}

	[Fact]
	public void MarketObjectsShowOnlyForTheirMarkets () {
		Make.Add<AdsManager> ("Ads").market = AdsManager.Market.Amazon;
		// Select is lazy, so each object is made and activated only when Assert.Equal enumerates
		// shown, after the ads manager's market is set. Only the object whose target list holds
		// that market stays active.
		var shown = new [] { AdsManager.Market.GooglePlay, AdsManager.Market.Amazon }.Select (m => {
			var go = Off (m.ToString ());
			go.AddComponent<MarketObject> ().targetMarkets.Add (m);
			go.SetActive (true);
			return go.activeSelf;
		});
		Assert.Equal (new [] { false, true }, shown);
	}

	[Fact]
	public void GarageLabelsFollowLockSelectionAndMoney () {
		var gui = Make.Add<GarageGUIController> ("Gui");
		var names = new [] { "selectBtn", "selectLbl", "priceLbl", "buyBtn", "lockIcon", "partPriceLbl", "partBuyBtn", "partInstalledLbl" };
		var objs = names.ToDictionary (n => n, n => Make.Txt (n, null).gameObject);
		// Each named field of the controller is set by reflection to its own Text object. GetField
		// gives null for a name that is not a public field, and the SetValue call then throws.
		foreach (var n in names) typeof (GarageGUIController).GetField (n).SetValue (gui, objs[n]);
		gui.moneyTxt = Make.Txt ("Money", null);
		System.Func<string, bool> on = n => objs[n].activeSelf;
		// Locked shows the price, buy button and lock icon and hides both select items; selected
		// after unlocking shows only the select label.
		gui.CarLocked (true);
		Assert.True (on ("priceLbl") && on ("buyBtn") && on ("lockIcon") && !on ("selectBtn") && !on ("selectLbl"));
		gui.SetPrice (500);
		Assert.Equal ("price : 500", objs["priceLbl"].GetComponent<Text> ().text);
		gui.CarLocked (false);
		gui.CarSelected (true);
		Assert.True (on ("selectLbl") && !on ("selectBtn") && !on ("buyBtn") && !on ("lockIcon"));
		gui.ShowPartPrice ("30");
		Assert.Equal ("price : 30", objs["partPriceLbl"].GetComponent<Text> ().text);
		Assert.True (on ("partBuyBtn") && !on ("partInstalledLbl"));
		gui.ShowInstalled ();
		Assert.True (on ("partInstalledLbl") && !on ("partBuyBtn") && !on ("partPriceLbl"));
		gui.ShowMoney ("-100", Color.red);
		Assert.Equal (("-100", Color.red), (gui.moneyTxt.text, gui.moneyTxt.color));
		// The money text keeps the given colour for a while and is back to white after 1.1
		// seconds.
		Host.Run (1.1f);
		Assert.Equal (Color.white, gui.moneyTxt.color);
	}

	[Fact]
	public void BehaviourEventsReachOnlyTheSendersCar () {
		var holders = new [] { "A", "B" }.Select (n => Make.Add<BehaviourHolder> (n)).ToArray ();
		// The trunk button sits under holder A, so its events must change A only; TRUNK_CLOSE
		// clears the trunk and leaves the hood open.
		var trunk = Make.Obj ("TrunkButton", holders[0].transform).AddComponent<BehaviourEvents> ();
		trunk.OnShareEvent ("TRUNK_OPEN");
		trunk.OnShareEvent ("HOOD_OPEN");
		Assert.True (holders[0].TrunkOpened && holders[0].HoodOpened);
		Assert.False (holders[1].TrunkOpened || holders[1].HoodOpened);
		trunk.OnShareEvent ("TRUNK_CLOSE");
		Assert.False (holders[0].TrunkOpened);
		Assert.True (holders[0].HoodOpened);
	}

	[Fact]
	public void GarageCameraSpinsUntilTouchedAndResumes () {
		Load (Constants.GARAGE_SCENE);
		var orbit = Find<MouseOrbitImproved> ();
		var y0 = Yaw (orbit);
		// Left alone, the orbit camera is expected to spin 5 to 20 degrees in one second while
		// staying at its distance from the target.
		Host.Run (1);
		Assert.InRange (Yaw (orbit) - y0, 5, 20);
		Assert.Equal (orbit.distance, Vector3.Distance (orbit.transform.position, orbit.target.position), 3);
		y0 = Yaw (orbit);
		// A single moved touch of 10 pixels, handled once and then lifted, is expected to turn the
		// camera 30 to 40 degrees over the next second.
		Input.SetTouches (new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2 (10, 0) });
		orbit.UpdateCameraPosition ();
		Input.SetTouches ();
		Host.Run (1);
		var y1 = Yaw (orbit);
		Assert.InRange (y1 - y0, 30, 40);
		// After the touch the spin waits. Two more seconds (3 since the touch) give no turn to one
		// decimal, while 4 more (7 since) show it running again.
		Host.Run (2);
		Assert.Equal (y1, Yaw (orbit), 1);
		Host.Run (4);
		Assert.True (Yaw (orbit) - y1 > 5);

		// Fingers spread for a while stop at the longest distance; a turn given two turns off goes the short way
		orbit.pinchSpeed = 1;
		for (int i = 0; i < 20; i++) {
			// The second touch stays at its default while the first moves 10 pixels further out
			// each step.
			Input.SetTouches (new Touch { phase = TouchPhase.Moved, position = new Vector2 (100 + 10 * i, 0), deltaPosition = new Vector2 (10, 0) }, new Touch ());
			orbit.UpdateCameraPosition ();
		}
		Input.SetTouches ();
		Assert.Equal (orbit.maxDistance, orbit.distance);
		var yaw = Yaw (orbit);
		// yaw - 740 is two full turns plus 20 degrees below the current yaw. The check wraps the
		// change into -180..180, so a value from -10 to 0 means the first step moved partway
		// toward those 20 degrees.
		orbit.SetAngle (new Vector2 (yaw - 740, 20));
		Host.Step ();
		Assert.InRange ((Yaw (orbit) - yaw + 540) % 360 - 180, -10, 0);
	}

	[Fact]
	public void MirrorCameraFlipsAndLayersGetCullDistances () {
		var cam = Make.Add<Camera> ("Mirror");
		cam.projectionMatrix = Matrix4x4.Scale (new Vector3 (2, 3, 4));
		var culling = cam.gameObject.AddComponent<CullingProbe> ();
		cam.gameObject.AddComponent<CameraInverter> ();
		Host.Run (0.1f);
		// The projection scale (2, 3, 4) gives m00 = 2 and m11 = 3; the inverter is expected to
		// negate only m00.
		Assert.Equal ((-2f, 3f), (cam.projectionMatrix.m00, cam.projectionMatrix.m11));
		// The probe, added before the inverter, reads culling as inverted during the render; after
		// the frame it is expected to be back off.
		Assert.True (culling.inverted);
		Assert.False (GL.invertCulling);

		var far = Off ("Far");
		// Layer 5 is in both masks and ends at 50, so a later entry overrides an earlier one.
		// Layer 3 keeps 100, and layer 0, named by no mask, stays 0. The test adds no Camera; the
		// component is expected to provide one.
		far.AddComponent<LayerCullDistances> ().layerDistances.AddRange (new [] {
			new LayerCullDistances.LayerDistance { mask = (1 << 3) | (1 << 5), distance = 100 },
			new LayerCullDistances.LayerDistance { mask = 1 << 5, distance = 50 } });
		far.SetActive (true);
		var d = far.GetComponent<Camera> ().layerCullDistances;
		Assert.Equal (new [] { 0f, 100f, 50f }, new [] { d[0], d[3], d[5] });
	}

	[Fact]
	public void ShareSendsScreenshotAndTextThroughChooser () {
		var ads = Make.Add<AdsManager> ("Ads");
		var share = Make.Add<NativeShare> ("Share");
		var shot = Application.persistentDataPath + "/screenshot.png";
		// The screenshot file and StartedActivities outlive single tests, so both are cleared
		// before sharing.
		File.Delete (shot);
		AndroidJavaObject.StartedActivities.Clear ();
		// Share waits a frame: no activity starts right away, and after one step the screenshot
		// exists and exactly one chooser has started.
		share.Share ("Look");
		Assert.Empty (AndroidJavaObject.StartedActivities);
		Host.Step ();
		Assert.True (File.Exists (shot));
		var chooser = AndroidJavaObject.StartedActivities.Single ();
		Assert.Equal ("Share with...", chooser.Extras["android.intent.extra.TITLE"]);
		// The chooser wraps a send intent carrying the PNG as a file URI, with the text followed
		// by a newline and the ads manager's MarketUrl.
		var intent = (AndroidJavaObject)chooser.Extras["android.intent.extra.INTENT"];
		Assert.Equal (("android.intent.action.SEND", "image/png"), (intent.Action, intent.Type));
		Assert.Equal ("Look\n" + ads.MarketUrl, intent.Extras["android.intent.extra.TEXT"]);
		Assert.Equal ("file://" + shot, ((AndroidJavaObject)intent.Extras["android.intent.extra.STREAM"]).Args[0]);
		// With the other market and a format but no text, the text is expected to be the format
		// filled with the product name, with no link line.
		ads.market = AdsManager.Market.Amazon;
		share.messageFormat = "Play {0}";
		share.Share ();
		Host.Step ();
		var text = ((AndroidJavaObject)AndroidJavaObject.StartedActivities.Last ().Extras["android.intent.extra.INTENT"]).Extras["android.intent.extra.TEXT"];
		Assert.Equal ("Play " + Application.productName, text);
	}

	[Fact]
	public void SavedDataKeepsVersionsAndBuildInfo () {
		PlayerPrefs.SetInt (Constants.VERSION_CODE_PREF, 3);
		var go = Off ("Build");
		go.AddComponent<Patches> ().newVersionCode = 7;
		var build = go.AddComponent<BuildBehaviour> ();
		build.bundleName = "com.test.car";
		build.buildVersion = "2.5";
		build.code = 25;
		go.SetActive (true);
		// Prefs start at version code 3. After activation and a step, Patches is expected to have
		// stored its newVersionCode 7, and BuildBehaviour to have copied its fields into Build.
		Host.Step ();
		Assert.Equal (7, PlayerPrefs.GetInt (Constants.VERSION_CODE_PREF));
		Assert.Equal (("com.test.car", "2.5", 25), (Build.BundleName, Build.Version, Build.Code));

		PlayerInfo.CurrentCar = "gt";
		// Updating with 1 keeps the current car, while 2 clears it and records 2 as the version.
		PlayerInfo.Update (1);
		Assert.Equal ("gt", PlayerInfo.CurrentCar);
		PlayerInfo.Update (2);
		Assert.Equal ("", PlayerInfo.CurrentCar);
		Assert.Equal (2, PlayerInfo.Version);
	}

	[Fact]
	public void AnimatorsFollowSplineSpeedStagesAndTriggers () {
		var walker = Off ("Walker").AddComponent<AnimatorSplineMove> ();
		walker.speed = 3;
		walker.gameObject.SetActive (true);
		var animator = walker.GetComponent<Animator> ();
		// The test adds no Animator. The walker's speed of 3 is expected in the speed parameter
		// only from the second step; it reads 0 after the first.
		Host.Step ();
		Assert.Equal (0, animator.GetFloat ("speed"));
		Host.Step ();
		Assert.Equal (3, animator.GetFloat ("speed"));

		var door = Make.Add<RALNEDEX.AnimatorController> ("Door");
		// SetStage and InvokeTrigger are expected to reach the door's own Animator, as the integer
		// stage and the Open trigger.
		door.SetStage (2);
		door.InvokeTrigger ("Open");
		var doorAnimator = door.GetComponent<Animator> ();
		Assert.Equal (2, doorAnimator.GetInteger ("stage"));
		Assert.True (doorAnimator.IsTriggerSet ("Open"));
	}
}

/// <summary>Whether culling was inverted as its camera's render ended (it hears before the inverter).</summary>
public class CullingProbe : MonoBehaviour {
	public bool inverted;
	void OnPostRender () { inverted = GL.invertCulling; }
}
