/*
 * Declares the serializable enums shared by the game's scripts: multiplayer menu states, storage
 * kinds, driving surfaces, hardware targets, terrain and waypoint kinds, car models, game modes,
 * languages, layout modes and purchasable products. Each member has an explicit integer value, so
 * stored or serialized numbers stay tied to the same member.
 */
using System;

[Serializable]
public enum MultiplayerGUIState
{
	EnterPlayerNameAndChooseNetworkMode = 0,
	ChooseServerOrClientMode = 1,
	SearchingForGame = 2,
	Lobby = 3,
	ShowNetworkNotAvailable = 4,
}

[Serializable]
public enum StorageType
{
	local = 0,
	network = 1,
	encryptedLocal = 2,
	encryptedNetwork = 3,
}

[Serializable]
public enum Surfaces
{
	tarmac = 0,
	sand = 1,
	dirt = 2,
	water = 3,
	grass = 4,
	ice = 5,
	snow = 6,
}

[Serializable]
public enum TargetHardware
{
	Gen3and4 = 0,
	iPad2and4S = 1,
	iPhone5 = 2,
}

[Serializable]
public enum TerrainType
{
	Tarmac = 0,
	Sand = 1,
	Dirt = 2,
	Water = 3,
	/// <summary>
	/// Equals the count of the four members above it, so it can size per-terrain arrays or bound
	/// loops over them.
	/// </summary>
	NUM_TERRAIN_TYPES = 4,
}

[Serializable]
public enum WaypointType
{
	Fast = 0,
	Slow = 1,
}

[Serializable]
public enum carTypes
{
	hatchback = 0,
	lemans = 1,
	stockcar = 2,
	truck = 3,
	fruitninja = 4,
	sports = 5,
	sprint = 6,
	buggy = 7,
	hotrod = 8,
	sedan = 9,
	bus = 10,
	santa = 11,
	ledorean = 12,
	fourwd = 13,
	muscle = 14,
	touring = 15,
	van = 16,
	formula = 17,
	supercar = 18,
	roadster = 19,
}

[Serializable]
public enum gameMode
{
	none = 0,
	career = 1,
	quickRace = 2,
	timeTrial = 3,
	multiplayer = 4,
}

[Serializable]
public enum language
{
	/// <summary>
	/// These numbers are not the column indices LanguageHandler.ReadLanguageFile uses; there
	/// Spanish reads column 4 and French column 1.
	/// </summary>
	english = 0,
	spanish = 1,
	french = 2,
	italian = 3,
	german = 4,
	japanese = 5,
	chinese = 6,
	korean = 7,
}

[Serializable]
public enum mode
{
	cupOverlayScaling = 0,
	objectRelativePosition = 1,
}

[Serializable]
public enum productType
{
	none = 0,
	doubleWinnings = 1,
	unlockCars = 2,
	unlockTracks = 3,
	money = 4,
	tier1 = 5,
	tier2 = 6,
	tier3 = 7,
	tier4 = 8,
	tier5 = 9,
	tier6 = 10,
	gift = 11,
	allTheThings = 12,
	restore = 13,
}
