/*
 * Places the race cars in the scene and then packs their textures into one shared atlas material.
 * Awake copies prefabs from GameManager when it has them and finds the scene spawn points by name.
 * spawnCars then creates cars according to the game mode and stores each car object in
 * GameManager.MPplayer. AtlasGameObjectTextures reads those stored objects, so it must run after
 * spawning, and spawnCars calls it at the end. The atlas step loads four textures per car plus a
 * pickups texture and packs them into one texture. It then rewrites the body and wheel UVs so that
 * each car samples its own region of that texture.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Spawner : MonoBehaviour
{
	public Transform[] spawnPoints;

	public Transform[] reverseSpawnPoints;

	public Rigidbody[] carPrefabs;

	[NonSerialized]
	public static bool assignTex;

	/// <summary>
	/// True until the first atlas pass ends; it decides which renderers later passes update.
	/// </summary>
	private bool allowSet = true;

	public Texture2D[] texturesToPack;

	public int totalCars = GameManager.race_NumCars;

	public int thisTexture;

	private Material atlasMaterial;

	private Texture2D textureAtlas;

	public virtual void Awake()
	{
		// Four texture slots per car plus one, so 6 cars give 25.
		texturesToPack = new Texture2D[totalCars * 4 + 1];
		// Prefabs held by GameManager replace any set in the inspector, copied in the same order.
		if (GameManager.carPrefabObjects != null && GameManager.carPrefabObjects.Length > 0)
		{
			print(RuntimeServices.op_Addition(RuntimeServices.op_Addition("*** Spawner grabbing ", GameManager.carPrefabObjects.Length), " prefabs from GameManager ***"));
			carPrefabs = new Rigidbody[GameManager.carPrefabObjects.Length];
			for (int i = 0; i < carPrefabs.Length; i++)
			{
				carPrefabs[i] = GameManager.carPrefabObjects[i];
			}
		}
		// Fills every MAX_NUM_CARS slot from objects named RaceSpawn1 upwards, or
		// RaceSpawn_Reverse1 upwards in reverse races. A missing name makes .transform throw.
		spawnPoints = new Transform[Consts.MAX_NUM_CARS];
		reverseSpawnPoints = new Transform[Consts.MAX_NUM_CARS];
		for (int j = 0; j < Consts.MAX_NUM_CARS; j++)
		{
			if (GameManager.race_Reverse)
			{
				spawnPoints[j] = GameObject.Find(RuntimeServices.op_Addition("RaceSpawn_Reverse", j + 1)).transform;
			}
			else
			{
				spawnPoints[j] = GameObject.Find(RuntimeServices.op_Addition("RaceSpawn", j + 1)).transform;
			}
		}
	}

	public virtual void spawnCars()
	{
		int carIndex = 0;
		Rigidbody rigidbody = null;
		CarBaseLogic carBaseLogic = null;
		if (GameManager.game_Mode == gameMode.multiplayer)
		{
			print(" - gameMode.multiplayer");
			print(RuntimeServices.op_Addition(" - GameManager.race_Players = ", GameManager.race_NumPlayers));
			for (carIndex = 0; carIndex < GameManager.race_NumPlayers; carIndex++)
			{
				Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Setting up Multiplayer Car ", GameManager.MPplayer[carIndex]._netID), " "));
				// Start positions are 1-based, so position 1 maps to spawnPoints[0].
				rigidbody = (Rigidbody)UnityEngine.Object.Instantiate(carPrefabs[GameManager.MPplayer[carIndex].carType], spawnPoints[GameManager.race_PlayerStartPosition[carIndex] - 1].position, spawnPoints[GameManager.race_PlayerStartPosition[carIndex] - 1].rotation);
				// Multiplayer cars are named after their net ID. The other modes use "Car" plus an
				// index, such as Car0, which the atlas step looks up by path.
				rigidbody.name = RuntimeServices.op_Addition("Car", GameManager.MPplayer[carIndex]._netID);
				carBaseLogic = (CarBaseLogic)rigidbody.GetComponent(typeof(CarBaseLogic));
				carBaseLogic.setCarID(carIndex);
				carBaseLogic.race_Position = GameManager.race_PlayerStartPosition[carIndex];
				carBaseLogic.setUpgrades(GameManager.MPplayer[carIndex].upgradeLevel_Tyres, GameManager.MPplayer[carIndex].upgradeLevel_Accel, GameManager.MPplayer[carIndex].upgradeLevel_Speed, GameManager.MPplayer[carIndex].upgradeLevel_Nitro);
				// The respawn point is taken by car index here, not by start position.
				carBaseLogic.setRespawnPoint(spawnPoints[carIndex]);
				Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("The conenction Mode is: ", NetService.connectionMode), " player is : "), GameManager.MPplayer[carIndex]._netID));
				if (NetService.connectionMode == NetService.ConnectionMode.UNITY)
				{
					NetConnectionUnityNetwork netConnectionUnityNetwork = NetService.connection as NetConnectionUnityNetwork;
					string netID = GameManager.MPplayer[carIndex]._netID;
					Debug.Log(RuntimeServices.op_Addition("passing in : ", GameManager.MPplayer[carIndex]._netID));
					// Under Unity networking, the car's NetworkView is given the view ID the
					// connection holds for this player's net ID, so each peer's copy of the car
					// shares one network identity.
					rigidbody.networkView.viewID = netConnectionUnityNetwork.GetConnectedNetworkViewID(netID);
					Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Assigned a NVID", rigidbody.networkView.viewID), " to player "), GameManager.MPplayer[carIndex]._netID));
				}
				// The atlas step later finds this car's body and wheels through this stored
				// object.
				GameManager.MPplayer[carIndex].carObject = rigidbody.gameObject;
			}
		}
		else if (GameManager.game_Mode == gameMode.timeTrial)
		{
			print(" - gameMode.timeTrial");
			rigidbody = (Rigidbody)UnityEngine.Object.Instantiate(carPrefabs[GameManager.MPplayer[0].carType], spawnPoints[GameManager.race_PlayerStartPosition[0] - 1].position, spawnPoints[GameManager.race_PlayerStartPosition[0] - 1].rotation);
			// carIndex is still 0 here, so the car is named Car0 and is stored in MPplayer[0].
			rigidbody.name = RuntimeServices.op_Addition("Car", carIndex);
			carBaseLogic = (CarBaseLogic)rigidbody.GetComponent(typeof(CarBaseLogic));
			carBaseLogic.setCarID(0);
			carBaseLogic.race_Position = 1;
			carBaseLogic.setRespawnPoint(spawnPoints[0]);
			GameManager.MPplayer[carIndex].carObject = rigidbody.gameObject;
			print(RuntimeServices.op_Addition(" - Spawned car 0 locally, with skin ", GameManager.MPplayer[0].carSkin));
		}
		else
		{
			print(" - gameMode - single player");
			print(RuntimeServices.op_Addition(" - GameManager.race_Players = ", GameManager.race_NumPlayers));
			print(RuntimeServices.op_Addition(" - GameManager.race_NumCars = ", GameManager.race_NumCars));
			for (carIndex = 0; carIndex < GameManager.race_NumCars; carIndex++)
			{
				rigidbody = (Rigidbody)UnityEngine.Object.Instantiate(carPrefabs[GameManager.MPplayer[carIndex].carType], spawnPoints[GameManager.race_PlayerStartPosition[carIndex] - 1].position, spawnPoints[GameManager.race_PlayerStartPosition[carIndex] - 1].rotation);
				rigidbody.name = RuntimeServices.op_Addition("Car", carIndex);
				carBaseLogic = (CarBaseLogic)rigidbody.GetComponent(typeof(CarBaseLogic));
				carBaseLogic.setCarID(carIndex);
				// In single player, race_Position follows the loop order, while the spawn point
				// comes from race_PlayerStartPosition.
				carBaseLogic.race_Position = carIndex + 1;
				carBaseLogic.setRespawnPoint(spawnPoints[carIndex]);
				GameManager.MPplayer[carIndex].carObject = rigidbody.gameObject;
				print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" - Spawned car ", carIndex), " locally, with skin "), GameManager.MPplayer[carIndex].carSkin));
			}
		}
		// Runs after every car exists and has been stored in MPplayer.
		AtlasGameObjectTextures();
	}

	public virtual void AtlasGameObjectTextures()
	{
		Texture2D[] atlasTextures = null;
		int carCount = GameManager.race_NumCars;
		atlasTextures = new Texture2D[carCount * 4 + 1];
		int textureIndex = 0;
		for (int i = 0; i < carCount; i++)
		{
			// Each car adds four textures in a fixed order: skin, underside, tyre and wheel. Car
			// i's skin is therefore at index 4i and its wheel at 4i+3, with the pickups texture
			// last. A skin value of 0 loads the name from carSkinTextureName followed by
			// "_skin01". Tyres cycle through four files by i%4, so i=4 loads CarTyre_01 again.
			atlasTextures[textureIndex] = (Texture2D)Resources.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("InGameTextures/", GameManager.carSkinTextureName[GameManager.MPplayer[i].carType]), "_skin0"), GameManager.MPplayer[i].carSkin + 1), typeof(Texture2D));
			textureIndex++;
			atlasTextures[textureIndex] = (Texture2D)Resources.Load(RuntimeServices.op_Addition("InGameTextures/CarUnderside_0", i + 1), typeof(Texture2D));
			textureIndex++;
			atlasTextures[textureIndex] = (Texture2D)Resources.Load(RuntimeServices.op_Addition("InGameTextures/CarTyre_0", i % 4 + 1), typeof(Texture2D));
			textureIndex++;
			atlasTextures[textureIndex] = (Texture2D)Resources.Load(RuntimeServices.op_Addition("InGameTextures/CarWheel_0", i + 1), typeof(Texture2D));
			textureIndex++;
		}
		atlasTextures[textureIndex] = (Texture2D)Resources.Load("InGameTextures/Pickups", typeof(Texture2D));
		atlasMaterial = (Material)Resources.Load("InGameTextureAtlasMat", typeof(Material));
		textureAtlas = new Texture2D(1024, 1024);
		// Packs with no padding into at most 1024 pixels and makes the result no longer readable.
		// The returned rects are in 0 to 1 UV space, in the same order as the input array.
		Rect[] atlasRects = textureAtlas.PackTextures(atlasTextures, 0, 1024, true);
		atlasMaterial.mainTexture = textureAtlas;
		// Ambient light and shininess come from the current track's settings row, entries 0 and 1.
		atlasMaterial.SetFloat("_CustomAmbientLight", GameManager.carShaderSettings[GameManager.race_Track][0]);
		atlasMaterial.SetFloat("_Shininess", GameManager.carShaderSettings[GameManager.race_Track][1]);
		textureIndex = 0;
		// Dropping every reference lets UnloadUnusedAssets at the end free the source textures.
		while (textureIndex < atlasTextures.Length)
		{
			atlasTextures[textureIndex] = null;
			textureIndex++;
		}
		atlasTextures = null;
		// Skipped on the first call, while allowSet is true. On later calls, this gives only
		// Car0's body the new material.
		if (!allowSet)
		{
			GameObject.Find("Car0/CarBody").renderer.material = atlasMaterial;
		}
		// The first call updates every car. Later calls do so only when isDroid is false.
		if (allowSet || !GameManager.isDroid)
		{
			for (int i = 0; i < carCount; i++)
			{
				GameObject carBody = GameManager.MPplayer[i].carObject.transform.Find("CarBody").gameObject;
				carBody.renderer.material = atlasMaterial;
				MeshFilter meshFilter = carBody.GetComponent(typeof(MeshFilter)) as MeshFilter;
				Vector2[] uv = meshFilter.sharedMesh.uv;
				Vector2[] atlasUVs = new Vector2[uv.Length];
				// Maps each UV into car i's skin rect as u*width+x and v*height+y. For example, a
				// rect with x 0.5 and width 0.25 sends u 0.4 to 0.6.
				int rectIndex = i * 4;
				float width = atlasRects[rectIndex].width;
				float height = atlasRects[rectIndex].height;
				float x = atlasRects[rectIndex].x;
				float y = atlasRects[rectIndex].y;
				for (int uvIndex = 0; uvIndex < uv.Length; uvIndex++)
				{
					atlasUVs[uvIndex] = new Vector2(uv[uvIndex].x * width + x, uv[uvIndex].y * height + y);
				}
				meshFilter = carBody.GetComponent(typeof(MeshFilter)) as MeshFilter;
				// Writes into sharedMesh, so every renderer that uses this mesh asset sees the new
				// UVs.
				meshFilter.sharedMesh.uv = atlasUVs;
				// All four wheels sample the car's wheel texture at slot 4i+3.
				Rect wheelRect = atlasRects[i * 4 + 3];
				for (int wheel = 0; wheel < 4; wheel++)
				{
					string wheelPath = string.Empty;
					switch (wheel)
					{
					case 0:
						wheelPath = "SteeringPivot_Left/Wheel_Left";
						break;
					case 1:
						wheelPath = "SteeringPivot_Right/Wheel_Right";
						break;
					case 2:
						wheelPath = "Wheel_BackLeft";
						break;
					case 3:
						wheelPath = "Wheel_BackRight";
						break;
					}
					GameObject wheelObject = GameManager.MPplayer[i].carObject.transform.Find(wheelPath).gameObject;
					wheelObject.renderer.material = atlasMaterial;
					MeshFilter wheelMeshFilter = wheelObject.GetComponent(typeof(MeshFilter)) as MeshFilter;
					// Reading .mesh gives this wheel its own mesh instance, so the remap affects
					// only this wheel.
					Vector2[] wheelUVs = wheelMeshFilter.mesh.uv;
					Vector2[] wheelAtlasUVs = new Vector2[wheelUVs.Length];
					for (int uvIndex = 0; uvIndex < wheelUVs.Length; uvIndex++)
					{
						wheelAtlasUVs[uvIndex] = new Vector2(wheelUVs[uvIndex].x * wheelRect.width + wheelRect.x, wheelUVs[uvIndex].y * wheelRect.height + wheelRect.y);
					}
					wheelMeshFilter = wheelObject.GetComponent(typeof(MeshFilter)) as MeshFilter;
					wheelMeshFilter.mesh.uv = wheelAtlasUVs;
				}
			}
		}
		allowSet = false;
		// Frees the loaded source textures no longer referenced, then forces a managed collection.
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
}
