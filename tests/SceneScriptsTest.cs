/*
 * Runs one-lap quick races and menu scenes through the game's own setup calls, then checks what
 * each scene's scripts do to props, effects, sounds and cameras over time. Race boots, starts the
 * race and loads the level, and most race checks wait for Game.ready before driving the cars.
 * Static settings such as slowHardware and hasStore are changed inside try/finally so later tests
 * see their defaults again. Each test ends by requiring that no errors were counted.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneScriptsTest : GameTest
{
	static GameObject Find(string name) { return GameObject.Find(name); }

	// A one-lap quick race on that track (negative: reversed), set up by the game's own calls, run until the start.
	void Race(int track, int screenWidth = 960)
	{
		Boot();
		Screen.width = screenWidth;
		// Set before initGame, so the race starts with this pref already at 1.
		P31Prefs.SetInt("hasSeenControlsTutorial", 1);
		GameManager.initGame(gameMode.quickRace, track, 1, 1, 6, true);
		// Math.Abs lets a reversed track load the same scene as its forward one; the index is not
		// the scene's number, as track 2 loads "Track1_Night" and track 3 loads "Track2".
		Application.LoadLevel(GameManager.levelFileName[System.Math.Abs(track)]);
		// Half a second lets the scene's start-up scripts run before any check.
		Engine.Run(0.5f);
	}

	[Fact]
	public void OnTheDesertTheCarCrossesSandAndBackTheTumbleweedsDriftAndNoHeadlightsShineAndSlowPhonesLoseTheAlpsSnow()
	{
		Race(3);
		Assert.Equal("Track2", Application.loadedLevelName);
		Assert.Null(Find("Car0/Headlights"));
		Assert.Null(Find("Car0/LightPivot/Lights/Headlight_PC"));
		Assert.True(Engine.RunUntil(() => Game.ready, 10f));
		// Waits up to five seconds for the player's car to report sand with the emitter named
		// "DustEmitter", then for tarmac again.
		Assert.True(Engine.RunUntil(() => Car(0).currentTerrain == (int)TerrainType.Sand && Car(0).dustEmitter.name == "DustEmitter", 5f));
		Assert.True(Engine.RunUntil(() => Car(0).currentTerrain == (int)TerrainType.Tarmac, 5f));

		GameObject weed = Find("TumbleWeed0");
		TumbleWeedIndiv script = weed.GetComponent<TumbleWeedIndiv>();
		// The tumbleweed must be moving in +x and already be past its start position; its shadow
		// follows 0.4 units further along x.
		Assert.True(weed.rigidbody.velocity.x > 0f && weed.transform.position.x > script.startPosition.x);
		Assert.Equal(weed.transform.position.x + 0.4f, Find("TumbleShadow0").transform.position.x, 3);
		weed.renderer.enabled = false;   // out of sight: after three seconds it waits, still, near where it started
		Engine.Run(3.5f);
		Assert.True(weed.rigidbody.isKinematic);
		Assert.InRange(weed.transform.position.x - script.startPosition.x, -2f, 2f);

		Application.LoadLevel("Track12");
		Engine.Run(0.5f);
		Assert.NotNull(Find("MeshSnow"));
		try {
			// slowHardware is static, so the finally below resets it even if an assert fails; with
			// it set, the night scene comes without MeshSnow.
			GameManager.slowHardware = true;
			Application.LoadLevel("Track12_Night");
			Engine.Run(0.5f);
			Assert.Null(Find("MeshSnow"));
		} finally { GameManager.slowHardware = false; }
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void AtNightOnTheIslandTheCarsHaveHeadlightsTheSeaFlowsAndTheShallowsSplash()
	{
		Race(2);
		Assert.Equal("Track1_Night", Application.loadedLevelName);
		// The night scene's player headlights are scaled to 2 in x.
		Assert.Equal(2f, Find("Car0/Headlights").transform.localScale.x);
		Material sea = Find("Sea").renderer.material;
		Vector2 offset = sea.mainTextureOffset;
		Engine.Run(1f);
		// The sea's texture offset in x tracks Time.time × 0.01 to three decimals, while y only
		// has to have grown.
		Assert.Equal(Time.time * 0.01f, sea.mainTextureOffset.x, 3);
		Assert.True(sea.mainTextureOffset.y > offset.y);

		Assert.True(Engine.RunUntil(() => Game.ready, 10f));
		ParticleEmitter splash = Find("Shallows").GetComponent<TerrainTransmitterCustomEmitter>().emitter;
		// Driving through the shallows must switch the car's dust emitter to that prop's own
		// splash emitter, and back on tarmac it must be another one.
		Assert.True(Engine.RunUntil(() => Car(0).currentTerrain == (int)TerrainType.Water && Car(0).dustEmitter == splash, 5f));
		Assert.True(Engine.RunUntil(() => Car(0).currentTerrain == (int)TerrainType.Tarmac && Car(0).dustEmitter != splash, 5f));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void EveryTrackHoldsItsPropsTriggersAndTheCarsCollisionEffects()
	{
		Race(1, 1136);   // a wide screen: the start camera narrows its view
		// The start camera ends at a field of view of 39, and no ChangeFieldOfView component
		// remains on it.
		Assert.Equal(39f, Find("StartCam0").camera.fieldOfView);
		Assert.Null(Find("StartCam0").GetComponent<ChangeFieldOfView>());
		Assert.Null(Find("OccluderZone_Reverse"));   // a forward race
		Assert.Equal(0.7f, Find("Windmill").animation["Spin"].speed);
		Assert.Equal(3000, Find("Bridge").renderer.material.renderQueue);
		Assert.NotNull(Find("ParkedCar/" + Prefabs.menuCarNames[0] + "(Clone)"));
		GameObject toy = Find("Toy");
		Assert.Equal(1f, toy.collider.material.dynamicFriction);
		// Kept to check, after the collisions, that the balloon has moved.
		Vector3 balloon = Find("Balloon").transform.position;

		Rigidbody bumper = Car(1).rigidbody;   // on the grid, the second car is shoved into the first
		// Aims car 1 at car 0 at 16 units per second so the hit is hard enough for medium or hard
		// debris.
		bumper.velocity = (Car(0).transform.position - bumper.position).normalized * 16f;
		CarCollisionParticleHandler effects = Find("CarCollisionEffectContainer").GetComponent<CarCollisionParticleHandler>();
		Assert.True(Engine.RunUntil(() => effects.debris_Medium.emittedCount + effects.debris_Hard.emittedCount > 0, 1f));
		// Either car's collision handler may be the one that plays.
		Assert.True(Car(1).GetComponent<CarCollisionEffectHandler>().sourceToPlayFrom.isPlaying || Car(0).GetComponent<CarCollisionEffectHandler>().sourceToPlayFrom.isPlaying);
		Vector3 across = (Car(2).transform.position - Car(3).transform.position).normalized;   // the fourth car, set beside the third, knocks it softly
		// Car 3 is put one unit from car 2 along the line between them and sent at 4 units per
		// second, a knock that should only emit soft debris and play the handler's first sound.
		Car(3).transform.position = Car(2).transform.position - across;
		Car(3).rigidbody.velocity = across * 4f;
		Assert.True(Engine.RunUntil(() => effects.debris_Soft.emittedCount > 0, 1f));
		Assert.Equal(Car(3).GetComponent<CarCollisionEffectHandler>().soundToPlay[0], Car(3).GetComponent<CarCollisionEffectHandler>().sourceToPlayFrom.clip);
		Assert.NotEqual(balloon, Find("Balloon").transform.position);

		Assert.True(Engine.RunUntil(() => Game.ready, 10f));
		// Once the race is ready, the toy's friction has dropped from 1 to 0.6 and its
		// FrictionOverride component is gone.
		Assert.Equal(0.6f, toy.collider.material.dynamicFriction);
		Assert.Null(toy.GetComponent<FrictionOverride>());
		Assert.True(Engine.RunUntil(() => Find("RumbleStrip").audio.isPlaying, 5f));
		PlaySoundOnTriggerEntry rumble = Find("RumbleStrip").GetComponent<PlaySoundOnTriggerEntry>();
		AudioSource speaker = rumble.sourceToPlayFrom = Find("Balloon").AddComponent<AudioSource>();   // a speaker of its own, the sound at half
		speaker.clip = rumble.soundToPlay;
		// With the sound setting at 0.5, the new speaker plays at 0.5 while the strip's own source
		// stays at 1.
		GameManager.user_settings_SoundVolume = 0.5f;
		Assert.True(Engine.RunUntil(() => speaker.isPlaying, 5f));
		Assert.Equal(0.5f, speaker.volume);
		Assert.Equal(1f, rumble.audio.volume);
		// At least one of the AI cars 1 to 5 must reach a nitro chance of 20 or more.
		Assert.True(Engine.RunUntil(() => Enumerable.Range(1, 5).Any(car => Car(car).GetComponent<CarController_AI>().nitroChance >= 20f), 5f));
		Assert.True(Engine.RunUntil(() => P31Prefs.GetInt("achievmentUnlocked_FlyMeToTheMoon") == 1, 5f));

		AudioClip[] knocks = toy.GetComponent<Physics_DestructableToy>().impactSoundFile;
		toy.transform.position += Vector3.up * 3f;   // dropped, the toy knocks, then breaks
		// The knock is the last one-shot clip played, and it must be one of the toy's impact
		// clips; a destroyed Unity object tests false, which marks the break.
		Assert.True(Engine.RunUntil(() => knocks.Contains(AudioSource.lastOneShot), 1.5f));
		Assert.True(Engine.RunUntil(() => !toy, 6f));

		// Placing the car on the out-of-bounds trigger must log "Reset Car"; 0.2 s later it is
		// within 2 units of its respawn point.
		Car(0).transform.position = Find("OutOfBounds").transform.position;
		Assert.True(Engine.RunUntil(() => Logged("Reset Car"), 1f));
		Engine.Run(0.2f);
		Assert.True(Vector3.Distance(Car(0).transform.position, Car(0).respawnPoint.position) < 2f);
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void AReverseRaceTurnsItsSignAndFadesTheBridgeAndSignAsThePlayerPasses()
	{
		Race(-1);
		GameObject sign = Find("Sign"), bridge = Find("Bridge");
		// In the reversed race the sign is turned 180° in y, to one decimal.
		Assert.Equal(180f, sign.transform.localEulerAngles.y, 1);
		Assert.True(Engine.RunUntil(() => Game.ready, 10f));
		// As the player passes, the bridge fades below half alpha on the transparent shader, the
		// sign hides and shows again, and the bridge then returns to full alpha on "Prebaked".
		Assert.True(Engine.RunUntil(() => bridge.renderer.material.color.a < 0.5f, 6f));
		Assert.Equal("iPhone/Transparent/Vertex Color", bridge.renderer.material.shader.name);
		Assert.True(Engine.RunUntil(() => !sign.activeSelf, 3f));
		Assert.True(Engine.RunUntil(() => sign.activeSelf, 3f));
		Assert.True(Engine.RunUntil(() => bridge.renderer.material.color.a == 1f && bridge.renderer.material.shader.name == "Prebaked", 10f));
		Assert.Equal(0, Engine.ErrorCount);
	}

	[Fact]
	public void TheMenuTurnsItsCarShakesItsGlobeFitsItsPanelsAndItsCreditsScrollBackToIt()
	{
		// Cleared so the next check can only see a texture drawn during this boot.
		GUI.lastDrawnTexture = null;
		Boot();
		Assert.Equal("MenuScreen_OutofFocus_WithLogo", GUI.lastDrawnTexture.name);   // the boot's screen, until the menu fades it
		int drawn = GUI.drawnTextureCount;
		MenuLogic menu = Find("MenuLogic").GetComponent<MenuLogic>();
		Quaternion car = menu.quickRaceCars[0].transform.rotation;
		Transform globe = Find("SnowGlobe").transform, title = Find("Title").transform;
		Quaternion still = globe.rotation;
		// Six frames of acceleration alternating between +3 and −3 in x shake the globe.
		for (int shake = 0; shake < 6; shake++) {
			Input.acceleration = new Vector3(shake % 2 == 0 ? 3f : -3f, 0f, 0f);
			Engine.Frame();
		}
		Engine.Run(1f);
		// No texture is drawn through the shaking or the second after it.
		Assert.Equal(drawn, GUI.drawnTextureCount);
		Assert.NotEqual(car, menu.quickRaceCars[0].transform.rotation);
		Assert.NotEqual(still, globe.rotation);
		Assert.Null(Find("FadeFromBlack"));
		Assert.Equal("unlockedLockedCareers", Find("Background").renderer.material.mainTexture.name);
		// Traced: (1.779167 − 1.5) / (1.779167 − 1.3333) ≈ 0.6261, and lerping 1.17234 toward
		// 0.8875624 by that gives about 0.9940, checked to four decimals.
		Assert.Equal(Mathf.Lerp(1.17234f, 0.8875624f, (1.779167f - 1.5f) / (1.779167f - 1.3333f)), Find("CupOverlay").transform.localScale.x, 4);
		Assert.Equal(1.22f, title.position.x);
		Press("enter");
		// The title starts at x = 1.22 and must slide to within 0.01 of zero within six seconds
		// after enter.
		Assert.True(Engine.RunUntil(() => Mathf.Abs(title.position.x) < 0.01f, 6f));
		Press("ShowGameCenterAchievements");
		Assert.True(Logged("No Instance of GameCircleManager"));

		Screen.width = 1024;   // a 4:3 screen: the menu's panels shrink; a build without a store moves its button aside
		Screen.height = 768;
		try {
			// hasStore is static and reset in the finally; the menu is reloaded so its panels are
			// laid out again for the 4:3 screen.
			GameManager.hasStore = false;
			Application.LoadLevel("MainMenu");
			Engine.Run(1f);
		} finally { GameManager.hasStore = true; }
		Assert.Equal(0.85f, Find("UI-Container").transform.localScale.x);
		Assert.Equal(-100f, Find("Mid-Panel/PurchaseSponsor").transform.localPosition.y);
		Assert.Equal(-1.8f, Find("Mid-Panel/Text_Winnings").transform.localPosition.x);
		Assert.Equal(0, Engine.ErrorCount);
		Press("ShowCredits");
		Engine.Run(3f);
		// Three seconds in, the credits camera must be moving down, and within 35 s the menu is
		// loaded again.
		Transform scroll = Find("Credits").GetComponent<CreditsHandler>().scrollCam;
		float y = scroll.position.y;
		Engine.Run(1f);
		Assert.True(scroll.position.y < y);
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "MainMenu", 35f));
	}

	[Fact]
	public void TheCrossPromotionCyclesItsAdsAndGoesOnToTheBootScene()
	{
		// Registers the scenes and loads the cross-promotion scene directly instead of booting.
		Scenes.Register();
		Engine.LoadLevel("CrossPromotion");
		Material ad = Find("Ad").renderer.material;
		Assert.Equal("Portal_BG", ad.mainTexture.name);
		// The ad must switch to its second texture within five seconds and reach full alpha within
		// two more.
		Assert.True(Engine.RunUntil(() => ad.mainTexture.name == "TF2_BG", 5f));
		Assert.True(Engine.RunUntil(() => ad.color.a >= 1f, 2f));
		Press("skipToGame");
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "MainMenu", 3f));
		Assert.Equal(0, Engine.ErrorCount);
	}
}
