// The game's scene scripts in the levels and prefabs that hold them: the tracks' surfaces, props and triggers
// (on every track, and the island's, desert's and snowy alps' own), the car's lights and collision effects, the
// menu's panels, turntable and snow globe, and the cross-promotion scene the game shows before the boot scene.
using System;
using UnityEngine;

public static partial class Scenes
{
	// The track of a level and its night version: Track1 the island, Track2 the desert, Track12 the snowy alps.
	static bool On(string track) { return Application.loadedLevelName == track || Application.loadedLevelName == track + "_Night"; }

	// A strip across the ring at that angle, as wide as the lap markers and `length` long: a trigger the cars cross.
	static GameObject Strip(string name, Transform track, float angle, float length, int layer, params Type[] components)
	{
		GameObject strip = Place(name, track, Ring(angle, Radius + 1.5f, 0.3f), Heading(angle, false), components);
		Box(strip, layer, new Vector3(0f, 0f, 1f), new Vector3(length, 28f, 6f), true);
		return strip;
	}

	static void TrackScripts(Transform track, GameObject startCam)
	{
		// Every track: a rumble strip's sound, a jump's achievement, the AI's nitro point, the reverse race's zone
		// fading the bridge and hiding the sign under it, the out-of-bounds respawn, props, the car collision effects.
		PlaySoundOnTriggerEntry rumble = Strip("RumbleStrip", track, 0.6f, 2f, TriggerLayer, typeof(AudioSource), typeof(PlaySoundOnTriggerEntry)).GetComponent<PlaySoundOnTriggerEntry>();
		rumble.soundToPlay = (AudioClip)Blank.Make(typeof(AudioClip), "Rumble", null);   // played from the strip's own source
		rumble.varyPitch = true;
		// the jump's trigger meets the car's body, whose name gives it the car's "LogicCollider" to ask for the player
		Strip("Jump", track, 0.8f, 2f, 0, typeof(trigger_achievementsontrigger)).GetComponent<trigger_achievementsontrigger>().flyMeToMoon = true;
		Strip("AINitroPoint", track, 1f, 2f, TriggerLayer, typeof(AINitroPointTransmitter)).GetComponent<AINitroPointTransmitter>().nitroModifier = 50f;
		// the bridge is drawn in the transparent queue, as the reverse race fades it
		GameObject bridge = Place("Bridge", track, Ring(-0.6f, Radius + 1.5f, 4f), Heading(-0.6f, false), typeof(Renderer), typeof(ForceRenderPosition));
		GameObject sign = Place("Sign", track, Ring(-0.7f, Radius + 1.5f, 3f), Quaternion.identity, typeof(Renderer), typeof(ReverseOffset));
		sign.GetComponent<ReverseOffset>().yOffset = 180f;
		GameObject zone = Strip("OccluderZone_Reverse", track, -0.6f, 20f, TriggerLayer, typeof(ColorInterp));
		zone.GetComponent<ColorInterp>().targetObject = bridge;
		Strip("SignZone", zone.transform, -0.7f, 2f, TriggerLayer, typeof(FadeObjectOnTrigger)).GetComponent<FadeObjectOnTrigger>().ObjectToFade = sign;
		Box(Place("OutOfBounds", track, Ring(3.5f, Radius + 40f, 0f), Quaternion.identity, typeof(ForceRespawn)), TriggerLayer, Vector3.zero, new Vector3(20f, 10f, 20f), true);
		Place("Balloon", track, Ring(2.5f, Radius - 12f, 6f), Quaternion.identity, typeof(WaveMotion));
		GameObject windmill = Place("Windmill", track, Ring(4.5f, Radius - 12f, 0f), Quaternion.identity, typeof(Animation), typeof(slowAnimation));
		windmill.animation.Play("Spin");
		GameObject toy = Place("Toy", track, Ring(1f, Radius - 10f, 0.5f), Quaternion.identity, typeof(Rigidbody), typeof(Physics_DestructableToy), typeof(FrictionOverride));
		Box(toy, 0, Vector3.zero, Vector3.one, false);
		toy.GetComponent<Physics_DestructableToy>().impactSound = true;
		Blank.FillArray(toy.GetComponent<Physics_DestructableToy>(), "impactSoundFile", 2);
		AutoSpawn parked = Place("ParkedCar", track, Ring(5.5f, Radius - 10f, 0f), Heading(5.5f, false), typeof(AutoSpawn)).GetComponent<AutoSpawn>();
		parked.spawnName = Prefabs.menuCarNames[0];
		parked.isCar = true;
		startCam.AddComponent<ChangeFieldOfView>();
		Blank.Fill(Blank.Object("CarCollisionEffectContainer", null, typeof(CarCollisionParticleHandler)).GetComponent<CarCollisionParticleHandler>());
		GameObject.Find("DustEmitter").AddComponent<GenerationParticleHandler>();
		GameObject.Find("WaterSplashEmitter").AddComponent<iOSParticleHandler>();

		if (On("Track1")) {   // the tropical island: its animated sea, and shallows that splash with their own emitter
			Place("Sea", track, new Vector3(0f, -0.4f, 0f), Quaternion.identity, typeof(Renderer), typeof(TropicalTrack_WaterAnimator));
			TerrainTransmitterCustomEmitter shallows = Strip("Shallows", track, 0.3f, 4f, TriggerLayer, typeof(TerrainTransmitterCustomEmitter)).GetComponent<TerrainTransmitterCustomEmitter>();
			shallows.terrainType = (int)TerrainType.Water;
			Blank.Fill(shallows);
		}
		if (On("Track2")) {   // the desert: a sand patch past the start line, three tumbleweeds and their shadows
			TerrainTransmitter sand = Strip("Sand", track, 0.3f, 4f, TriggerLayer, typeof(TerrainTransmitter)).GetComponent<TerrainTransmitter>();
			sand.terrainType = (int)TerrainType.Sand;
			sand.isArea = true;
			TumbleShadow shadows = Blank.Object("Tumbleweeds", track, typeof(TumbleShadow)).GetComponent<TumbleShadow>();
			shadows.tumbleWeed = new GameObject[3];
			shadows.shadow = new GameObject[3];
			for (int i = 0; i < 3; i++) {
				// the box world cannot roll a weed along the ground: it drifts, pushed, just above it
				GameObject weed = shadows.tumbleWeed[i] = Place("TumbleWeed" + i, track, Ring(2.5f + 0.3f * i, Radius - 12f, 0.5f), Quaternion.identity, typeof(Renderer), typeof(Rigidbody), typeof(TumbleWeedIndiv));
				weed.rigidbody.useGravity = false;
				weed.GetComponent<TumbleWeedIndiv>().xRange = weed.GetComponent<TumbleWeedIndiv>().zRange = 2f;
				shadows.shadow[i] = Blank.Object("TumbleShadow" + i, track);
			}
		}
		if (On("Track12")) Blank.Object("MeshSnow", track, typeof(RemoveSnow));   // the snowy alps' mesh snow
	}

	// The menu's own scripts: the Game Center buttons, the snow globe, the panels' aspect and Android fixes, the
	// title's slide-in, the career select's background, the fade from black; the turntable carries the quick-race cars.
	static void MenuScripts(MenuLogic menu)
	{
		Blank.Object("GameCenterButtons", null, typeof(GameCenterHandlers));
		Blank.Object("SnowGlobe", null, typeof(SnowGlobeWorking));
		Blank.Path("UI-Container", typeof(AspectBandaids));
		Blank.Path(Cups + "CupOverlay", typeof(DroidResizeScript));
		Blank.Path("UI-Container/Panel-Main/Title", typeof(GenericTransitionHandler));
		Blank.Path("UI-Container/Panel-CareerSelect/Background", typeof(Renderer), typeof(CareerTexturecheck));
		Blank.Object("FadeFromBlack", null, typeof(GUITexture), typeof(FadeOut));
		foreach (GameObject car in menu.quickRaceCars) car.transform.parent = GameObject.Find("QuickRaceTurntable").transform;
	}

	// The cross-promotion scene the game shows before the boot scene: AdController on the ad, which shows the
	// first of its two pictures; its skipToGame goes on to "Loader".
	public static void CrossPromotion()
	{
		Blank.Object("Ad", null, typeof(Renderer), typeof(AdController)).renderer.material.mainTexture = PackedManager.LoadTexture(PackedManager.bundleGroups.Ads, "Portal_BG");
	}
}

public static partial class Prefabs
{
	// The car's own scripts: the headlights of night tracks, the PC build's real headlight (three levels down, as
	// HeadlightHandler_PC looks for "Car0"), and the collision effects with their sounds.
	static void CarScripts(GameObject car)
	{
		Part("Headlights", car.transform).AddComponent<headlighthandler>();
		Blank.Object("Headlight_PC", Blank.Object("Lights", Blank.Object("LightPivot", car.transform).transform).transform, typeof(Light), typeof(HeadlightHandler_PC));
		CarCollisionEffectHandler effects = Blank.Fill(car.AddComponent<CarCollisionEffectHandler>());
		Blank.FillArray(effects, "soundToPlay", 3);
		Blank.FillArray(effects, "soundToPlay_CarVsWall", 3);
	}
}
