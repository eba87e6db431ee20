using UnityEngine;
using UnityEngine.UI;

// The "Main Menu" scene: the menu (MainMenu, its Credits, the controls panel) over the backdrop
// (the camera tour, the spiral galaxy, the hover region, the cursor).
public static partial class Scenes {

	static partial void RegisterMainMenu () { Engine.RegisterScene ("Main Menu", BuildMainMenu); }

	static void BuildMainMenu () {
		LayerMask.SetLayerName (8, "Sector");

		// The tour's stops: plain cameras, left disabled; the main camera flies from one to the next.
		Vector3[] stops = { new Vector3 (0, 0, -20), new Vector3 (10, 0, -20), new Vector3 (-10, 5, -20) };
		float[] yaws = { 0, -20, 20 };
		Camera[] tour = new Camera[stops.Length];
		for (int i = 0; i < stops.Length; i++) {
			GameObject stop = new GameObject ("Tour Camera " + (i + 1));
			stop.transform.position = stops[i];
			stop.transform.rotation = Quaternion.Euler (0, yaws[i], 0);
			tour[i] = stop.AddComponent<Camera> ();
			tour[i].enabled = false;
		}

		GameObject main = new GameObject ("Main Camera");
		main.tag = "MainCamera";
		main.transform.position = stops[0];
		Camera camera = main.AddComponent<Camera> ();
		main.AddComponent<Rigidbody> ().useGravity = false;
		CinematicController cinematic = main.AddComponent<CinematicController> ();
		cinematic.mainCamera = camera;
		cinematic.cameras = tour;
		cinematic.maxDis = 20;
		cinematic.maxVel = 10;
		cinematic.rotSmooth = 5;
		CameraAspectRatio aspect = main.AddComponent<CameraAspectRatio> ();
		aspect.widthScale = 16;
		aspect.heighScale = 9;
		main.AddComponent<MouseLook> ().axes = MouseLook.RotationAxes.MouseX;

		// The spiral of stars, cloned from a particle prefab under the generator.
		GameObject star = Engine.Prefab (new GameObject ("Star Particle"));
		star.AddComponent<ParticleSystem> ();
		GalaxyGenerator galaxy = new GameObject ("Galaxy Generator").AddComponent<GalaxyGenerator> ();
		galaxy.starParticle = star;
		galaxy.particles = 120;
		galaxy.startRadius = 1;
		galaxy.radiusIncrement = 12;
		galaxy.offsetVarience = 0.5f;
		galaxy.modifier = new Vector3 (1, 0, 1);
		galaxy.colorWeight = new float[0];

		// The hover region, on its own layer, above the tour's path: its 2D ray runs in the XY plane
		// from the camera, so the region is hovered when the mouse points at it from the screen's centre.
		GameObject region = new GameObject ("Hover Region");
		region.layer = 8;
		region.transform.position = new Vector3 (0, 12, 0);
		region.AddComponent<BoxCollider> ().size = new Vector3 (4, 4, 1);
		MouseHoverSector hover = region.AddComponent<MouseHoverSector> ();
		hover.hoverRegion = region;
		hover.anim = region.AddComponent<Animator> ();
		hover.hoverBool = "Hover";

		// The cursor follows the mouse; the marker stays where the right button went down.
		GameObject marker = new GameObject ("Marker", typeof (RectTransform));
		SetCursor cursor = new GameObject ("Cursor", typeof (RectTransform)).AddComponent<SetCursor> ();
		cursor.mouseImage = marker.AddComponent<RawImage> ();
		cursor.anim = marker.AddComponent<Animator> ();

		// The menu: InputKey first, as Controls reads it on its first Update.
		GameObject menu = new GameObject ("MainMenu", typeof (RectTransform));
		menu.AddComponent<InputKey> ();
		menu.AddComponent<Animator> ();
		menu.AddComponent<MainMenu> ();

		GameObject creditsObject = Child (menu.transform, "Credits");
		creditsObject.AddComponent<Animator> ();
		Credits credits = creditsObject.AddComponent<Credits> ();
		credits.titleText = Child (creditsObject.transform, "Title Text").AddComponent<Text> ();
		credits.subText = Child (creditsObject.transform, "Sub Text").AddComponent<Text> ();
		credits.defaultHeight = 1080;
		credits.titles = new[] { "Design", "Programming", "Art", "Music", "Thanks" };
		credits.group1 = new[] { "A. Rowe" };
		credits.group2 = new[] { "B. Stone", "", "C. Vale" };
		credits.group3 = new[] { "D. Marsh" };
		credits.group4 = new[] { "E. Fenn" };
		credits.group5 = new[] { "Playtesters", "" };

		// The controls panel: a label and a keyboard and a controller button per combat binding.
		GameObject panel = Child (menu.transform, "Controls Panel");
		for (int i = 0; i < 14; i++) {
			Child (panel.transform, "Control Text").AddComponent<Text> ();
			foreach (string device in new[] { "Keyboard", "Controller" }) {
				GameObject button = Child (panel.transform, device);
				button.AddComponent<Button> ();
				Child (button.transform, "Binding").AddComponent<Text> ();
			}
		}
		menu.AddComponent<Controls> ().controlsPanel = panel;
	}
}
