// The prefabs the scripts Instantiate or Resources.Load, kept out of the scene (made by the menu's and the
// race's builders, MenuScene.cs and TrackScene.cs).
using System;
using UnityEngine;

public static partial class Prefabs
{
	public static void Register()
	{
		RacePrefabs();
		MenuPrefabs();
	}

	public static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		Engine.MakePrefab(go);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}
}
