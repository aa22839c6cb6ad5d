// The store's part of the main menu: the sponsorship panel with its purchase triggers.
using System;
using UnityEngine;

public static partial class Scenes
{
	static void Store()
	{
	}
}
