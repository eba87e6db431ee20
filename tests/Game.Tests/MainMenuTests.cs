/*
 * Loads the "Main Menu" scene afresh in each test and checks it through the Animator bools its
 * buttons set, the timing of the credits roll and of the delayed Galaxy load, the controls list,
 * the camera tour and mouse look, the spiral of background stars and the cursor marker. Time
 * passes only through TestWorld.Run's "wait" commands, so each assertion reads the scene at a
 * known moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The "Main Menu" scene as the host builds it, driven by typed commands.
public class MainMenuTests {

	/// <summary>
	/// Looks the object up on every call, so each read sees the currently loaded scene.
	/// </summary>
	static Animator Anim (string name) { return GameObject.Find (name).GetComponent<Animator> (); }

	static bool Menu (string flag) { return Anim ("MainMenu").GetBool (flag); }

	[Fact]
	public void NewGameSetsItsBoolAndLoadsTheGalaxyAfterTheDelay () {
		TestWorld.Start ("Main Menu");
		// At 1.4 s the bool is set but the menu is still loaded; 0.2 s later the Galaxy is, so the
		// load falls between 1.4 and 1.6 s.
		TestWorld.Run ("call MainMenu NewGame", "wait 1.4");
		Assert.True (Menu ("New Game"));
		Assert.Equal ("Main Menu", Engine.LoadedScene);
		TestWorld.Run ("wait 0.2");
		Assert.Equal ("Galaxy", Engine.LoadedScene);
	}

	[Fact]
	public void ScreensSetTheirBoolsAndBackClearsThemAllAndStopsTheCredits () {
		TestWorld.Start ("Main Menu");
		TestWorld.Run ("call MainMenu Back"); // credits not running: nothing to stop
		// Opening three screens in a row keeps all three bools; Back then clears them all, stops
		// the credits' Fade and puts the first title back.
		TestWorld.Run ("call MainMenu Instructions", "call MainMenu Controls", "call MainMenu Credits", "wait 1.5");
		Assert.True (Menu ("Instructions") && Menu ("Controls") && Menu ("Credits"));
		Assert.True (Anim ("Credits").GetBool ("Fade"));
		TestWorld.Run ("call MainMenu Back", "wait 5");
		Assert.False (Menu ("Instructions") || Menu ("Controls") || Menu ("Credits"));
		Assert.False (Anim ("Credits").GetBool ("Fade"));
		Assert.Contains ("Title Text: Design", TestWorld.Run ("screen"));
	}

	[Fact]
	public void ControlsPanelShowsCombatNamesAndBindingsOnDisabledButtons () {
		TestWorld.Start ("Main Menu");
		string screen = TestWorld.Run ("screen");
		Assert.Contains ("Control Text: Move Foward\nBinding: W\nBinding: Left Joystick Up\n", screen);
		Assert.Contains ("Control Text: Find Target\nBinding: Q\nBinding: X\n", screen);
		Assert.Contains ("Control Text: Show/Hide Objectives\nBinding: Tab\nBinding: Back\n", screen);
		Button[] buttons = UnityEngine.Object.FindObjectsOfType<Button> ();
		// All 28 buttons are non-interactable, so the bindings are shown but cannot be pressed.
		Assert.Equal (28, buttons.Length);
		Assert.All (buttons, b => Assert.False (b.interactable));
	}

	[Fact]
	public void CreditsShowEachTitleWithItsNamesInTurnThenGoBack () {
		TestWorld.Start ("Main Menu");
		// Each title with its names holds for 3 s: Design at 1.1 s, Programming at 4.1 s; the
		// Credits bool is still set at 16.1 s and cleared by 17.1 s.
		string first = TestWorld.Run ("call MainMenu Credits", "wait 1.1", "screen");
		Assert.Contains ("Title Text: Design\n", first);
		Assert.Contains ("Sub Text: A. Rowe\n", first);
		string second = TestWorld.Run ("wait 3", "screen");
		Assert.Contains ("Title Text: Programming\n", second);
		Assert.Contains ("Sub Text: B. Stone\nC. Vale\n", second); // the blank entry is left out
		TestWorld.Run ("wait 12");
		Assert.True (Menu ("Credits"));
		TestWorld.Run ("wait 1");
		Assert.False (Menu ("Credits"));
	}

	[Fact]
	public void CreditsSkipATitleWithNoNames () {
		TestWorld.Start ("Main Menu");
		Credits credits = UnityEngine.Object.FindObjectOfType<Credits> ();
		// Blanking every name in group2 skips its title, so the next one, Art, is already up at
		// 4.1 s.
		Array.Fill (credits.group2, "");
		string screen = TestWorld.Run ("call MainMenu Credits", "wait 4.1", "screen");
		Assert.Contains ("Title Text: Art\n", screen);
		TestWorld.Run ("wait 9.3");
		Assert.False (Menu ("Credits")); // 3 s sooner than with the title shown
	}

	[Fact]
	public void CameraTourFliesTheMainCameraFromStopToStop () {
		TestWorld.Start ("Main Menu");
		List<string> visits = new List<string> ();
		// 300 steps of 0.02 s cover 6 s; a stop is logged when the main camera comes within 0.4 of
		// a tour camera, and a repeat of the last logged stop is skipped so each arrival counts
		// once.
		for (int frame = 0; frame < 300; frame++) {
			TestWorld.Run ("wait 0.02");
			foreach (Camera stop in UnityEngine.Object.FindObjectsOfType<Camera> ())
				if (stop != Camera.main && Vector3.Distance (stop.transform.position, Camera.main.transform.position) < 0.4f
					&& (visits.Count == 0 || visits.Last () != stop.name))
					visits.Add (stop.name);
		}
		Assert.Equal (new[] { "Tour Camera 1", "Tour Camera 2", "Tour Camera 3", "Tour Camera 1" }, visits.Take (4));
	}

	[Fact]
	public void MainCameraIsLetterboxedAndMouseXTurnsIt () {
		TestWorld.Start ("Main Menu");
		// The rect leaves a band 0.125 high above and below and shows the middle 0.75.
		Assert.Equal (new Rect (0, 0.125f, 1, 0.75f), Camera.main.rect);
		Assert.True (Camera.main.GetComponent<Rigidbody> ().freezeRotation);
		// One 0.02 s frame at Mouse X 1 turns the camera to 15 degrees of yaw.
		TestWorld.Run ("axis Mouse X 1", "wait 0.02");
		Assert.Equal (15, Camera.main.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void GalaxyLaysItsStarsOnAFlatSpiralUnderItself () {
		TestWorld.Start ("Main Menu");
		Transform galaxy = GameObject.Find ("Galaxy Generator").transform;
		// Children must lie at y 0 in strictly rising distance from the centre, the outermost
		// between 11 and 15.
		Assert.InRange (galaxy.childCount, 100, 140);
		float radius = 0;
		for (int i = 0; i < galaxy.childCount; i++) {
			Vector3 star = galaxy.GetChild (i).localPosition;
			Assert.Equal (0, star.y, 4);
			Assert.True (star.magnitude > radius);
			radius = star.magnitude;
		}
		Assert.InRange (radius, 11, 15);
	}

	[Fact]
	public void HoveringTheRegionSetsItsHoverBoolUntilTheMouseLeaves () {
		TestWorld.Start ("Main Menu");
		TestWorld.Run ("hover Hover Region", "wait 0.02");
		Assert.True (Anim ("Hover Region").GetBool ("Hover"));
		TestWorld.Run ("mouse 0 0", "wait 0.02");
		Assert.False (Anim ("Hover Region").GetBool ("Hover"));
	}

	[Fact]
	public void CursorFollowsTheMouseAndTheRightButtonLeavesTheMarker () {
		TestWorld.Start ("Main Menu");
		RawImage marker = GameObject.Find ("Marker").GetComponent<RawImage> ();
		Assert.False (marker.enabled);
		// A right click at (100, 200) shows the marker and plays its animation; moving the mouse
		// hides it again with Idle, while the marker keeps the click's position and the cursor
		// follows to (300, 400).
		TestWorld.Run ("mouse 100 200", "click 1");
		Assert.True (marker.enabled);
		Assert.Equal ("Cursor Animation", Anim ("Marker").playing);
		TestWorld.Run ("mouse 300 400", "wait 0.02");
		Assert.False (marker.enabled);
		Assert.Equal ("Idle", Anim ("Marker").playing);
		Assert.Equal (new Vector3 (100, 200, 0), marker.rectTransform.position);
		Assert.Equal (new Vector3 (300, 400, 0), GameObject.Find ("Cursor").GetComponent<RectTransform> ().position);
	}
}
