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

	// A child object, left where its parent puts it: a UI one (RectTransform) under a RectTransform
	// parent, a plain one otherwise.
	public static GameObject Child (Transform parent, string name) {
		GameObject child = parent is RectTransform ? new GameObject (name, typeof(RectTransform)) : new GameObject (name);
		child.transform.SetParent (parent, false);
		return child;
	}

	// The same, at a local position.
	public static GameObject Child (Transform parent, string name, Vector3 localPosition) {
		GameObject child = Child (parent, name);
		child.transform.localPosition = localPosition;
		return child;
	}
}
