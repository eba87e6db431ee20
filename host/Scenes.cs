using UnityEngine;

// The scene builders: each scene's file adds its own Register method, so that a scene
// with no builder yet is simply left out and loading it prints one line saying so.
public static partial class Scenes {

	public static void RegisterAll () {
		RegisterMainMenu ();
		RegisterGalaxy ();
		RegisterMissions ();
		RegisterEscort ();
		RegisterShop ();
	}

	static partial void RegisterMainMenu ();
	static partial void RegisterGalaxy ();
	static partial void RegisterMissions ();
	static partial void RegisterEscort ();
	static partial void RegisterShop ();
}
