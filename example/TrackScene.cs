// The track levels and the race's prefabs: cars, pickups, HUD, results and pause screens.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterTracks()
	{
	}

	// What the state line shows of a race (nothing outside one).
	public static string RaceState()
	{
		return "";
	}
}

public static partial class Prefabs
{
	public static Rigidbody[] cars;
	public static GameObject[] pickups;

	static void RacePrefabs()
	{
		cars = GameManager.carDisplayName.Select(name => Car(name)).ToArray();
		pickups = new[] { "Pickup_Nitro", "Pickup_Nitro2", "Pickup_Cash" }.Select(n => Prefab(n)).ToArray();
	}

	public static Rigidbody Car(string name)
	{
		return Prefab("Car_" + name, typeof(BoxCollider), typeof(Rigidbody)).rigidbody;
	}
}
