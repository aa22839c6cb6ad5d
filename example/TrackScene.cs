// The track levels and the race's prefabs: cars, pickups, HUD, results and pause screens.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	// The project's layers as the race scripts test them (the cars ray-test the ground on 16, a car is 12), and its
	// layer matrix: the cars' logic colliders and the track's triggers (10) meet each other only, the cars' AI
	// colliders (11) meet each other only.
	public const int TriggerLayer = 10, AILayer = 11, CarLayer = 12, GroundLayer = 16;
	public const float Radius = 25f;   // every track is a ring round the origin, raced with the angle growing

	/// <summary>
	/// Every level name after index 0 gets Track as its builder. Each loop then stops collisions
	/// between one layer and each of the 32 layers except itself. IgnoreLayerCollision works both
	/// ways, so no other pair needs setting, and layers 10 and 11 end up colliding only within
	/// themselves.
	/// </summary>
	static void RegisterTracks()
	{
		for (int i = 1; i < GameManager.levelFileName.Length; i++) Engine.RegisterLevel(GameManager.levelFileName[i], Track);
		for (int layer = 0; layer < 32; layer++) if (layer != AILayer) Physics.IgnoreLayerCollision(AILayer, layer);
		for (int layer = 0; layer < 32; layer++) if (layer != TriggerLayer) Physics.IgnoreLayerCollision(TriggerLayer, layer);
	}

	// A point of the ring at an angle (radians) and a distance from the centre; a car's rotation there (its
	// local x ahead, local z up, as the car scripts drive it), facing along the race or against it.
	public static Vector3 Ring(float angle, float radius, float y)
	{
		// Angle 0 lies on +x and angle π/2 on +z. For example, Ring(0, 25, 0.3) is (25, 0.3, 0),
		// and Ring(π/2, 25, 0) is (0, 0, 25) up to rounding.
		return new Vector3(radius * (float)Math.Cos(angle), y, radius * (float)Math.Sin(angle));
	}

	static Quaternion Heading(float angle, bool reverse)
	{
		// The -90° pitch turns local z up and local y outward. The yaw then turns local x onto the
		// tangent (-sin a, 0, cos a). At a = 0, Atan2(-1, -0) gives -90°, so local x points along
		// +z. Reverse adds 180°, which points local x back along the ring and local y inward.
		float yaw = (float)Math.Atan2(-Math.Cos(angle), -Math.Sin(angle)) * Mathf.Rad2Deg;
		return Quaternion.Euler(-90f, yaw + (reverse ? 180f : 0f), 0f);
	}

	static GameObject Place(string name, Transform parent, Vector3 position, Quaternion rotation, params Type[] components)
	{
		GameObject go = Blank.Object(name, parent, components);
		go.transform.position = position;
		go.transform.rotation = rotation;
		return go;
	}

	internal static BoxCollider Box(GameObject go, int layer, Vector3 center, Vector3 size, bool trigger)
	{
		// An existing BoxCollider is reused rather than a second one added, as happens for a car,
		// which is created with one. The layer is set on the whole GameObject, not just on the
		// collider.
		BoxCollider box = go.GetComponent<BoxCollider>() ? go.GetComponent<BoxCollider>() : go.AddComponent<BoxCollider>();
		go.layer = layer;
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static GameObject Cam(string name, Vector3 position, Vector3 euler)
	{
		return Place(name, null, position, Quaternion.Euler(euler), typeof(Camera));
	}

	// One builder for every track level: the ground, the start grids, the 13 lap markers, the AI lines and verges, the
	// pickup zones, the cameras and effects the race scripts look up.
	public static void Track()
	{
		GameObject track = Blank.Object("Track");
		// The ground is a 200 by 200 solid slab, one unit thick, with its top face at y = 0, on
		// the layer the cars ray-test.
		Box(Blank.Object("Ground", track.transform), GroundLayer, new Vector3(0f, -0.5f, 0f), new Vector3(200f, 1f, 200f), false);

		GameObject grid = Blank.Object("Grid", track.transform), reverseGrid = Blank.Object("Grid_Reverse", track.transform);
		for (int slot = 0; slot < Consts.MAX_NUM_CARS; slot++) {
			// Slots pair up 1.5 units either side of the centre line, and each pair sits 3 more
			// units of arc behind the start. Dividing by Radius turns those units into radians.
			// Slots 0 and 1 are 0.12 rad back at radii 23.5 and 26.5; slots 2 and 3 are 0.24 rad
			// back.
			float back = (3f + 3f * (slot / 2)) / Radius, side = slot % 2 == 0 ? -1.5f : 1.5f;
			Place("RaceSpawn" + (slot + 1), grid.transform, Ring(-back, Radius + side, 0.3f), Heading(-back, false));
			// The reverse grid mirrors the forward one across angle 0. Flipping the side keeps
			// each slot on the same hand of its car: slot 0 is inner when facing forward and outer
			// when facing back, the car's left both times.
			Place("RaceSpawn_Reverse" + (slot + 1), reverseGrid.transform, Ring(back, Radius - side, 0.3f), Heading(back, true));
		}
		for (int m = 0; m < Base_GameLogic_NEW.maxNoOfMarkers; m++) {
			float a = 2f * Mathf.PI * m / Base_GameLogic_NEW.maxNoOfMarkers;
			GameObject marker = Place("Marker" + m, track.transform, Ring(a, Radius + 3f, 0.3f), Heading(a, false), typeof(LapCounter));
			// Under the heading rotation the box is 1 unit along the track, 28 across it (radius
			// 14 to 42 about the marker's 28) and 6 tall, lifted 1 unit. Only layer-10 colliders,
			// such as the cars' logic colliders, reach it.
			Box(marker, TriggerLayer, new Vector3(0f, 0f, 1f), new Vector3(1f, 28f, 6f), true);
		}
		for (int n = 0; n < 24; n++) {
			float a = 2f * Mathf.PI * n / 24;
			// There are 24 points at 15° steps: BestLine on the centre radius, SlowLine 3 units
			// further out.
			Place("BestLine_" + n.ToString("00"), track.transform, Ring(a, Radius, 0f), Quaternion.identity);
			Place("SlowLine_" + n.ToString("00"), track.transform, Ring(a, Radius + 3f, 0f), Quaternion.identity);
			// the ring's inner and outer verges, within the markers' span: a car that leaves the ring respawns
			foreach (float edge in new[] { Radius - 7f, Radius + 15f }) {
				GameObject verge = Place("Verge", track.transform, Ring(a, edge, 0.3f), Heading(a, false), typeof(ForceRespawn));
				// Neighbouring verge points are about 2π·edge/24 ≈ 0.26·edge apart, so a box
				// 0.3·edge long overlaps the next one and leaves no gap. At the inner edge of 18
				// that is 5.4 against 4.7; at the outer edge of 40 it is 12 against 10.5.
				Box(verge, TriggerLayer, new Vector3(0f, 0f, 1f), new Vector3(0.3f * edge, 1f, 6f), true);
			}
		}
		GameObject zones = Blank.Object("PickupZones", track.transform);
		Transform[] zonePoints = new Transform[4];
		for (int z = 0; z < zonePoints.Length; z++)
			zonePoints[z] = Place("PickupZone" + (z + 1), zones.transform, Ring(Mathf.PI * (z + 0.5f) / 2f, Radius + 4f, 0.5f), Quaternion.identity).transform;
		// These are two corners of a square reaching 10 units past the ring on each side: (-35, 0,
		// 35) and (35, 0, -35).
		Place("SceneTopLeft", track.transform, new Vector3(-Radius - 10f, 0f, Radius + 10f), Quaternion.identity);
		Place("SceneBottomRight", track.transform, new Vector3(Radius + 10f, 0f, -Radius - 10f), Quaternion.identity);

		// The camera sits 18 units up over the start point and is pitched 60° down. The MainCamera
		// tag is what Camera.main looks for.
		GameObject camera = Place("Main Camera", null, Ring(0f, Radius, 18f), Quaternion.Euler(60f, 0f, 0f), typeof(Camera), typeof(AudioSource));
		camera.tag = "MainCamera";
		camera.AddComponent<options_audiohandler>().isMusic = true;
		Blank.Object("Ambience", Blank.Object("Audio_Ambience").transform, typeof(AudioSource), typeof(options_audiohandler));
		foreach (string emitter in new[] { "TarmacDustEmitter", "DustEmitter", "WaterSplashEmitter", "SkidMarkEmitter", "FlameTrailEmitter", "NitroBurstEmitter" })
			Blank.Object(emitter, null, typeof(ParticleEmitter));
		for (int car = 0; car < Consts.MAX_NUM_CARS; car++) {
			Blank.Object("ShadowPlane" + car);
			Blank.Object("MPNameText" + car, null, typeof(GUIText));
		}

		GameObject logic = Blank.Object("GameLogic", null, typeof(AIManager), typeof(GlobalEventController), typeof(NetworkView));
		Base_GameLogic_NEW game = logic.AddComponent<Base_GameLogic_NEW>();
		game.mainCam = camera.transform;
		// The start cameras sit near angle 0. Each reverse camera mirrors one across the x axis:
		// its angle is negated and yaw y becomes 180 - y, so -20° becomes 200° and 160° becomes
		// 20°.
		game.startCam0 = Cam("StartCam0", Ring(-0.3f, Radius + 6f, 3f), new Vector3(15f, -20f, 0f));
		game.startCam1 = Cam("StartCam1", Ring(0.2f, Radius - 6f, 4f), new Vector3(20f, 160f, 0f));
		game.startCam2 = Cam("StartCam2", Ring(-0.2f, Radius, 8f), new Vector3(40f, 0f, 0f));
		game.reverseCams = new[] { Cam("ReverseCam0", Ring(0.3f, Radius + 6f, 3f), new Vector3(15f, 200f, 0f)),
			Cam("ReverseCam1", Ring(-0.2f, Radius - 6f, 4f), new Vector3(20f, 20f, 0f)), Cam("ReverseCam2", Ring(0.2f, Radius, 8f), new Vector3(40f, 180f, 0f)) };
		game.endCam0 = Cam("EndCam", Ring(0f, Radius + 10f, 12f), new Vector3(35f, -90f, 0f));
		game.nitrousSpawns = zonePoints;
		game.InGameUIPrefab = Prefabs.hud;
		Blank.Fill(game);
		// This comes after Blank.Fill, so these fields start out null whatever it assigned.
		game.cameraTarget = game.carDir = null;   // the race sets these once the cars are in: empty in the scene
		game.localCarObj = null;
		Blank.Object("Spawner", null, typeof(Spawner));
		TrackScripts(track.transform, game.startCam0);
	}

	// What the state line shows of a race: each car's place, speed and lap, the player's best lap; the results.
	public static string RaceState()
	{
		// The leading slash matches only a root-level GameLogic object.
		GameObject logic = GameObject.Find("/GameLogic");
		Base_GameLogic_NEW game = logic ? logic.GetComponent<Base_GameLogic_NEW>() : null;
		// Outside a race, or before the ranking array exists, the state line is empty.
		if (!game || game.currentCarToRank == null) return "";
		string s = GlobalEventController.isGamePaused ? " | paused" : game.ready ? " | racing" : " | starting";
		// The nitro pickup is found by its instance name, which ends in (Clone). Its x and z are
		// shown rounded to whole units.
		GameObject best = GameObject.Find("UI_hud_BestLap"), pickup = GameObject.Find("Pickup_Nitro(Clone)");
		if (best) s += ", best lap " + best.GetComponent<UITimerHandler>().GetTimeAsFormattedString().Trim();
		if (pickup) s += string.Format(System.Globalization.CultureInfo.InvariantCulture, ", nitro pickup at ({0:0},{1:0})", pickup.transform.position.x, pickup.transform.position.z);
		for (int car = 0; car < GameManager.race_NumCars; car++) {
			GameObject carObject = GameManager.MPplayer[car].carObject;
			if (!carObject) continue;
			// currentCarToRank maps a car slot to its 0-based place, so rank 0 shows as P1.
			// carRaceData is indexed by that place, not by the slot.
			int rank = game.currentCarToRank[car];
			// The lap shown is laps completed plus one, capped at the lap count: in a 3-lap race,
			// a car with 3 laps done shows lap 3, not 4. The invariant culture keeps '.' as the
			// decimal point.
			s += string.Format(System.Globalization.CultureInfo.InvariantCulture, " | {0} P{1} {2:0.0}m/s lap {3} nitros {4}", carObject.name, rank + 1,
				carObject.GetComponent<CarBaseLogic>().carCurrentSpeed, Math.Min(game.carRaceData[rank].NumLapsCompleted() + 1, (int)GameManager.race_NumLaps),
				carObject.GetComponent<CarBaseLogic>().carNitrosRemaining);
		}
		// Places are added only while a results screen's Result-Logic exists. They are read from
		// the Textfield_N labels that Results builds, starting at place 1.
		if (GameObject.Find("Result-Logic"))
			for (int place = 1; place <= GameManager.race_NumCars; place++) {
				GameObject name = GameObject.Find("Textfield_" + place + "/Text_Name");
				if (name) s += " | " + place + ". " + name.GetComponent<SpriteText>().Text + " " + GameObject.Find("Textfield_" + place + "/Text_TotalTime").GetComponent<SpriteText>().Text.Trim();
			}
		return s;
	}
}

public static partial class Prefabs
{
	public static Rigidbody[] cars;
	public static GameObject[] pickups;
	public static GameObject hud;

	static void RacePrefabs()
	{
		// One car is built per display name, and its index there is its type.
		cars = Enumerable.Range(0, GameManager.carDisplayName.Length).Select(Car).ToArray();
		// Select's index becomes the pickup type: Nitro 0, Cash50 1, Cash100 2, Cash150 3.
		pickups = new[] { "Pickup_Nitro", "Pickup_Cash50", "Pickup_Cash100", "Pickup_Cash150" }.Select((name, type) => Pickup(name, type)).ToArray();
		hud = Hud();
		GameObject sound = Prefab("startSound", typeof(AudioSource), typeof(StartSoundHandler));
		Blank.Fill(sound.GetComponent<StartSoundHandler>());
		Resources.Register("startSound", sound);
		GameObject tutorial = Prefab("tutorial_controls");
		Blank.Object("Page", tutorial.transform, typeof(GUITexture), typeof(TutorialHandler));
		Resources.Register("tutorial_controls", tutorial);
		// Four suffixes times three kinds makes twelve results prefabs, each kind with its own
		// script.
		foreach (string device in new[] { "", "_iPad", "-Droid", "_iPad-Droid" }) {
			Resources.Register("Race-Results" + device, Results("Race-Results" + device, typeof(RaceResults_EZ)));
			Resources.Register("Race-ResultsCup" + device, Results("Race-ResultsCup" + device, typeof(CupResults_EZ)));
			Resources.Register("Race-ResultsMP" + device, Results("Race-ResultsMP" + device, typeof(MPRaceResults_EZ)));
		}
		foreach (string name in new[] { "Pause-Menu", "Pause-Menu-Droid", "Pause-Menu_iPhone" }) Resources.Register(name, PauseMenu(name));
	}

	// A car of one type: its body, wheels on their pivots, the logic collider the lap markers and pickups meet,
	// the AI collider the other cars meet, its sounds, and its network view with the syncs a multiplayer race enables.
	public static Rigidbody Car(int type)
	{
		GameObject car = Prefab("Car_" + GameManager.carDisplayName[type], typeof(Rigidbody), typeof(BoxCollider), typeof(CarBodyRoll), typeof(NetworkView));
		foreach (Type sync in new[] { typeof(NetCarSync), typeof(NetworkRigidbody15), typeof(NetworkRigidbody16) })
			((MonoBehaviour)car.AddComponent(sync)).enabled = false;
		// This configures the BoxCollider the car was created with and puts the car root on layer
		// 12. The box is 1.4 long along local x (ahead) and 0.4 tall along local z.
		Scenes.Box(car, Scenes.CarLayer, Vector3.zero, new Vector3(1.4f, 0.8f, 0.4f), false);
		Part("CarBody", car.transform);
		// Front wheels hang under steering pivots, so turning a pivot turns its wheel. Back wheels
		// hang straight off the car.
		Part("Wheel_Left", Blank.Object("SteeringPivot_Left", car.transform).transform);
		Part("Wheel_Right", Blank.Object("SteeringPivot_Right", car.transform).transform);
		Part("Wheel_BackLeft", car.transform);
		Part("Wheel_BackRight", car.transform);
		Blank.Object("DustEmitPoint", car.transform);
		// Box puts these children on layers 10 and 11 while the root stays on 12. The AI box, at 3
		// by 2, is wider than the body.
		Scenes.Box(Blank.Object("LogicCollider", car.transform, typeof(CarLapCounterHandler)), Scenes.TriggerLayer, new Vector3(0f, 0f, 0.3f), new Vector3(1.4f, 0.8f, 1f), true);
		Scenes.Box(Blank.Object("AICollider", car.transform, typeof(CarAICollisionHandler)), Scenes.AILayer, Vector3.zero, new Vector3(3f, 2f, 1f), true);
		CarBaseLogic logic = car.AddComponent<CarBaseLogic>();
		logic.carType = (carTypes)type;
		logic.carAudio = Blank.Object("EngineSound", car.transform, typeof(AudioSource)).audio;
		logic.carAudio_Skidding = Blank.Object("SkidSound", car.transform, typeof(AudioSource)).audio;
		logic.carAudio_Nitro = Blank.Object("NitroSound", car.transform, typeof(AudioSource)).audio;
		Blank.FillArray(logic, "terrainSkidSound", 4);
		CarScripts(car);
		return car.rigidbody;
	}

	static GameObject Part(string name, Transform parent)
	{
		GameObject part = Blank.Object(name, parent, typeof(MeshFilter), typeof(Renderer));
		// new Vector3[n] holds n zero vectors. The vertex count comes from QuadUV because Unity
		// needs uv to match the vertex count. The mesh has no triangles.
		part.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[QuadUV.Length], uv = QuadUV };
		return part;
	}

	static GameObject Pickup(string name, int type)
	{
		GameObject pickup = Prefab(name, typeof(PickupTransmitter), typeof(RotateGift));
		// This is an 8 by 3 by 8 trigger on layer 10, the layer the cars' logic colliders use.
		Scenes.Box(pickup, Scenes.TriggerLayer, Vector3.zero, new Vector3(8f, 3f, 8f), true);
		pickup.GetComponent<PickupTransmitter>().pickupType = type;
		return pickup;
	}

	// The HUD: its camera, the inputs, timers, countdown, mini-map, race position and lap counter, each a
	// textured quad as the HUD scripts shift their uvs.
	static readonly Vector2[] QuadUV = { new Vector2(0f, 0.1f), new Vector2(0.1f, 0.1f), new Vector2(0f, 0f), new Vector2(0.1f, 0f) };

	static GameObject Quad(string name, Transform parent, params Type[] components)
	{
		GameObject quad = Part(name, parent);
		foreach (Type t in components) quad.AddComponent(t);
		quad.renderer.material.mainTexture = new Texture2D(256, 256);
		return quad;
	}

	// The script's GameObject fields still empty become quads of their own.
	static void Quads(Component script)
	{
		// Only public instance GameObject fields are touched. The cast and ! use Unity's null
		// test, so an unassigned or destroyed object counts as empty. Each new quad is named after
		// its field.
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (f.FieldType == typeof(GameObject) && !(GameObject)f.GetValue(script)) f.SetValue(script, Quad(f.Name, script.transform));
	}

	static GameObject Hud()
	{
		GameObject root = Prefab("UI_InGame", typeof(Camera));
		root.camera.orthographicSize = 16f;
		Transform ui = Blank.Object("UI_InGame_08", root.transform).transform;
		foreach (string name in new[] { "UI_hud_Flags", "UI_hud_RaceComplete_Position", "UI_hud_LapCounter_Slash", "UI_hud_LapCounter_Lap" }) Quad(name, ui);
		Blank.Object("ParticleEmitter_NewBestLap", ui, typeof(ParticleEmitter));
		GameUIHandler handler = root.AddComponent<GameUIHandler>();
		handler.hudCamera = root.camera;
		handler.UI_object_Inputs = Quad("UI_Inputs", ui, typeof(UIUserInputs));
		foreach (string name in new[] { "UI_button_Accelerator", "UI_button_AnalogueSlider", "UI_button_DirectionalWheel", "UI_button_Nitro", "UI_button_Nitro2",
			"UI_button_Pause", "UI_button_TurnLeft", "UI_button_TurnRight", "UI_hud_SliderBar", "UI_hud_NitrosGone", "UI_hud_NitrosGone2",
			"UI_hud_NitroBoltsLeft", "UI_hud_NitroBoltsRight", "UI_hud_NitroGauge", "UI_hud_NitroGaugeSlots", "UI_hud_NitroNumber" })
			Quad(name, handler.UI_object_Inputs.transform);
		Blank.Object("ParticleEmitter_NitroAdded", handler.UI_object_Inputs.transform, typeof(ParticleEmitter));
		Blank.Object("ParticleEmitter_NitroUsed", handler.UI_object_Inputs.transform, typeof(ParticleEmitter));
		handler.UI_object_Timer_LapTimer = Quad("UI_hud_LapTimer", ui, typeof(UITimerHandler));
		handler.UI_object_Timer_RaceTimer = Quad("UI_hud_RaceTimer", ui, typeof(UITimerHandler));
		handler.UI_object_Timer_BestLap = Quad("UI_hud_BestLap", ui, typeof(UITimerHandler));
		handler.UI_object_RaceCountdown = Quad("UI_hud_RaceCountdown", ui, typeof(UIRaceCountdownHandler));
		handler.UI_object_MiniMap = Quad("UI_hud_MiniMap", ui, typeof(UIMiniMapHandler));
		Transform map = handler.UI_object_MiniMap.transform;
		// These are the mini-map's corners in its local space: top-left at (-3, 3), bottom-right
		// at (3, -3).
		Blank.Object("UI_hud_MiniMap_ExtentsTopLeft", map).transform.localPosition = new Vector3(-3f, 3f, 0f);
		Blank.Object("UI_hud_MiniMap_ExtentsBottomRight", map).transform.localPosition = new Vector3(3f, -3f, 0f);
		Blank.Object("UI_hud_MiniMap_MarkerMapOrientation", map);
		Quad("UI_hud_MiniMap_PlayerMarker", map);
		// Markers run from 2 to MAX_NUM_CARS; together with the player marker, that is one per
		// car.
		for (int car = 2; car <= Consts.MAX_NUM_CARS; car++) Quad("UI_hud_MiniMap_Marker" + car, map);
		handler.UI_object_PositionPanel = Quad("UI_hud_PositionPanel", ui);
		handler.UI_object_RacePos = Quad("UI_hud_RacePos", handler.UI_object_PositionPanel.transform);
		handler.UI_object_RacePosTH = Quad("UI_hud_RacePosTH", handler.UI_object_PositionPanel.transform);
		handler.UI_object_CurrentLap = Quad("UI_hud_LapCounter_CurrentLaps", ui);
		handler.UI_object_TotalLaps = Quad("UI_hud_LapCounter_TotalLaps", ui);
		// This runs after every explicit assignment, so Quads fills only the fields still empty.
		foreach (Component script in new Component[] { handler.UI_object_Timer_LapTimer.GetComponent<UITimerHandler>(),
			handler.UI_object_Timer_RaceTimer.GetComponent<UITimerHandler>(), handler.UI_object_Timer_BestLap.GetComponent<UITimerHandler>(),
			handler.UI_object_RaceCountdown.GetComponent<UIRaceCountdownHandler>(), handler })
			Quads(script);
		return root;
	}

	// A results screen ("Race-Results*", "Race-ResultsCup*", "Race-ResultsMP*"): "Result-Logic" with its script,
	// the labels and toggles the results scripts fill, one text field a place.
	static GameObject Results(string name, Type logic)
	{
		GameObject root = Prefab(name);
		Blank.Object("Result-Logic", root.transform, logic);
		foreach (string toggle in new[] { "Position", "Trophy", "TimeOfDay" }) Blank.Object(toggle, root.transform, typeof(UIStateToggleBtn));
		foreach (string text in new[] { "Text_Trackname", "Text_LapRecord", "Text_TrackRecord", "Text_Position", "Text_PrizeMoney" }) Blank.Object(text, root.transform, typeof(SpriteText));
		foreach (string other in new[] { "Button_Leaderboards", "Reverse", "Text_LowerPosition" }) Blank.Object(other, root.transform);
		// The path Textfield_N/Text_Name, with its Text_TotalTime sibling, is what RaceState reads
		// back.
		for (int place = 1; place <= Consts.MAX_NUM_CARS; place++) {
			Transform field = Blank.Object("Textfield_" + place, root.transform).transform;
			foreach (string text in new[] { "Text_Name", "Text_Car", "Text_FastestLap", "Text_TotalTime" }) Blank.Object(text, field, typeof(SpriteText));
			Blank.Object("PlayerNotch", field, typeof(UIStateToggleBtn));
		}
		return root;
	}

	// The pause menu: PauseMenu_EZ beside its panels, the control panels and their buttons, the volume sliders.
	static GameObject PauseMenu(string name)
	{
		GameObject root = Prefab(name);
		Blank.Object("PauseMenu", root.transform);
		Transform options = Blank.Object("Panel-Options", root.transform).transform;
		Transform controls = Blank.Object("SubPanel-Controls", options).transform;
		Blank.Object("Button_FlipControls", controls, typeof(UIStateToggleBtn));
		Blank.Object("Button_AutoAccel", controls, typeof(UIStateToggleBtn));
		foreach (string panel in new[] { "Slider-Left", "Slider-Right", "Wheel-Left", "Wheel-Right", "Toggle-Left", "Toggle-Right", "Tank" })
			Blank.Object("Label_Accellerator", Blank.Object("SubPanel-Controls-" + panel, controls).transform);
		Transform audio = Blank.Object("SubPanel-ControlAudio", options).transform;
		PauseMenu_EZ pause = Blank.Object("Pause-Logic", root.transform, typeof(PauseMenu_EZ)).GetComponent<PauseMenu_EZ>();
		foreach (string slider in new[] { "Music", "Sound" }) {
			UISlider control = Blank.Object(slider + "Slider", audio, typeof(UISlider)).GetComponent<UISlider>();
			// The method name is built from the slider's name: changeMusicVolume or
			// changeSoundVolume.
			Scenes.Wire(control, pause, "change" + slider + "Volume");
		}
		// Find looks only at direct children, which is where both buttons were made.
		Scenes.Wire(controls.Find("Button_FlipControls").GetComponent<UIStateToggleBtn>(), pause, "controlToggleFlip");
		Scenes.Wire(controls.Find("Button_AutoAccel").GetComponent<UIStateToggleBtn>(), pause, "controlToggleAccel");
		Blank.Fill(pause);
		return root;
	}
}
