using UnityEngine;

// The game's packed art (UI screens, ads, music, per-car skins, track screens).
// The groups are kept for the callers; the art is read from Resources by its plain name
// (the callers load the same track screens under aiDrones and trackTextures, and the older
// menu loads the car skins with Resources.Load(name) directly).
public class PackedManager {
	public enum bundleGroups { UI, Ads, Music, Sounds, PerCarArt, aiDrones, trackTextures, MP_MENU_TRACK_PRELOADS }

	// Resources need no unpacking: ready as soon as the boot first asks (GameManager.Start, AdController)
	static public bool unpacked = true;

	static public Texture2D LoadTexture( bundleGroups group, string name ) {
		return Resources.Load( name, typeof(Texture2D) ) as Texture2D;
	}

	static public AudioClip LoadAudio( bundleGroups group, string name ) {
		return Resources.Load( name, typeof(AudioClip) ) as AudioClip;
	}
}
