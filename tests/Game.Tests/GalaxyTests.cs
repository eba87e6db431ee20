/*
 * Drives the campaign map through the host's typed commands ("hover", "click", "key", "call",
 * "wait", "screen"), then reads the GameManager singleton's stars, factions, sectors and resources
 * to check the result. Most tests change owners, targets or standings straight on the manager
 * first, then let a return from a mission and the following round act on that state. Owner.Neutral
 * stands for the player's own side: its stock is what the screen labels "Your", and systems it
 * holds are the ones the player is asked to defend. Owner.Grey is used as the bandits.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Owner = GameManager.Owner;
using Sig = GameManager.Significance;

// The campaign map through the "Galaxy" builder. Sector A is held whole by the first starting faction,
// F by the second, L by the third; T is split between the first two, C between the third and bandits.
public class GalaxyTests {

	/// <summary>
	/// The three starting factions; the player's side (Neutral) and the bandits (Grey) are left
	/// out.
	/// </summary>
	static readonly Owner[] Factions = { Owner.Orange, Owner.Green, Owner.Purple };
	static GameManager GM { get { return GameManager.instance; } }
	static GameManager.Faction F (Owner owner) { return GM.GetFaction (owner); }
	/// <summary>
	/// Matches the full "sector-designation" name such as "A-2"; First throws when no star matches,
	/// which fails the test.
	/// </summary>
	static GameManager.Star Star (string name) { return GM.stars.First (s => s.sectorDesignation + "-" + s.designation == name); }
	static string Run (params string[] commands) { return TestWorld.Run (commands); }

	static void Start () {
		// The 0.1 s wait lets the map's start-up run before anything is read.
		TestWorld.Start ("Galaxy");
		Run ("wait 0.1");
	}

	// Loads the map again as LeaveSystem does after a mission; returns the screen with the report.
	static string Return (bool victory) {
		GM.ReturnFromMission (victory);
		Engine.LoadScene ("Galaxy");
		// The report is read only after the reloaded map has had 0.1 s to build it.
		return Run ("wait 0.1", "screen");
	}

	[Fact]
	public void TheCampaignStartsWithThreeSystemsPerFactionAndTheirTargets () {
		Start ();
		string screen = Run ("screen");
		Assert.Contains ("Orange Iridium: Iridium: 200", screen);
		Assert.Contains ("Your Credits: Credits: 100", screen);
		foreach (Owner owner in Factions) {
			// Shops are left out, so the count covers each faction's starting systems only.
			GameManager.Star[] held = GM.stars.Where (s => s.owner == owner && s.significance != Sig.Shop).ToArray ();
			Assert.Equal (3, held.Length);
			Assert.All (held, s => Assert.Equal (F (owner).color, s.star.transform.Find ("Owner Ring").GetComponent<RawImage> ().color));
			GameManager.Star target = F (owner).target;
			// Each target belongs to another owner but lies in a sector where the faction already
			// holds a system, and the second point of the faction's first line sits on it.
			Assert.NotEqual (owner, target.owner);
			Assert.Contains (held, s => s.sectorDesignation == target.sectorDesignation);
			Assert.Equal (target.pos, F (owner).line[0].GetPosition (1));
		}
		// Sector A is held whole by one faction, so its fill takes that faction's colour at half
		// alpha.
		Owner a = Star ("A-2").owner;
		Assert.Equal (a, Star ("A-1").owner);
		Color whole = F (a).color;
		whole.a = 0.5f;
		Assert.Equal (whole, GM.sectors[0].color);
	}

	[Fact]
	public void HoveringAndClickingAStarZoomsToItAndTheMapKeysToggleLines () {
		Start ();
		// Hovering A-2 plays its sound and draws the player's line from A-1 to the hovered star;
		// moving the mouse to a corner stops both.
		Run ("hover A-2", "wait 0.1");
		AudioSource hoverSound = GameObject.Find ("A-2").GetComponentInChildren<AudioSource> ();
		Assert.True (hoverSound.isPlaying);
		Assert.Equal (Star ("A-1").pos, F (Owner.Neutral).line[0].GetPosition (0));
		Assert.Equal (Star ("A-2").pos, F (Owner.Neutral).line[0].GetPosition (1));
		Run ("mouse 0 0", "wait 0.1");
		Assert.False (hoverSound.isPlaying);
		// Compared with == so a LineRenderer that has been destroyed also counts as removed.
		Assert.True (F (Owner.Neutral).line[0] == null);

		EnterSystem canvas = GameObject.FindWithTag ("GameController").GetComponent<EnterSystem> ();
		// The 1.1 s wait lets the zoom finish: the camera sits on A-2 with a field of view of 30,
		// sector fills are hidden and A-2 becomes the canvas's current system. Clicking the same
		// star again zooms back out to (0, 0, -40) and clears it.
		Run ("hover A-2", "click", "wait 1.1");
		Assert.Equal (new Vector3 (-15.5f, 2.5f, -10), Camera.main.transform.position);
		Assert.Equal (30f, Camera.main.fieldOfView);
		Assert.Equal (0f, GM.sectors[0].color.a);
		Assert.Equal ("A-2", canvas.GetCurrentSystem ());
		Run ("hover A-2", "click", "wait 1.1");
		Assert.Equal (new Vector3 (0, 0, -40), Camera.main.transform.position);
		Assert.Equal ("", canvas.GetCurrentSystem ());

		// Counts enabled lines first, so O and Space must turn on more of them, plus the border
		// and every sector fill.
		int lines = Object.FindObjectsOfType<LineRenderer> ().Count (l => l.enabled);
		Run ("key O", "key Space");
		Assert.True (Object.FindObjectsOfType<LineRenderer> ().Count (l => l.enabled) > lines);
		Assert.True (GM.border.enabled && GM.sectors.All (s => s.enabled));

		// With both side panels slid in (x above -1) a menu is open, so hovering A-3 draws no
		// line; closing only the IFF panel still leaves the resource panel open.
		Run ("call ResourcePanel Buttoned", "call IFFPanel Buttoned", "wait 2", "hover A-3", "wait 0.1");
		Assert.All (new[] { "ResourcePanel", "IFFPanel" }, p => Assert.True (GameObject.Find (p).GetComponent<RectTransform> ().anchoredPosition.x > -1));
		Assert.True (F (Owner.Neutral).line[0] == null);
		Run ("call IFFPanel Buttoned");
		Assert.False (GM.IsMenuClosed ());
	}

	[Fact]
	public void TheIffPanelShowsEachStandingAndTheArrowsMoveOranges () {
		Start ();
		IFFPanelManager iff = IFFPanelManager.instance;
		// Stage 4, with the purple marker at 0.5, is the starting standing checked here.
		Assert.Equal (4, iff.greenAnim.GetInteger ("Stage"));
		Assert.Equal (0.5f, iff.purpleSliders[4].value);
		// One DownArrow sets orange's two neighbouring sliders to 0.4 and 0.6; after two UpArrows
		// the stored percentage reads 0.4. The 0.02 s waits put each press in its own frame.
		Run ("key DownArrow");
		Assert.Equal (0.4f, iff.orangeSliders[3].value, 4);
		Assert.Equal (0.6f, iff.orangeSliders[4].value, 4);
		Run ("wait 0.02", "key UpArrow", "wait 0.02", "key UpArrow");
		Assert.Equal (0.4f, F (Owner.Orange).playerIFFPrc, 4);
	}

	[Fact]
	public void UpgradesArePricedOnHoverAndPaidOnConfirm () {
		Start ();
		Text iridium = GameObject.Find ("Iridium Cost").GetComponent<Text> ();
		// Level 3 of the first upgrade costs 140 iridium, more than the player's 100, so the cost
		// turns red; level 1 costs 50 and shows in black. Confirming it leaves 100 - 50 = 50.
		Run ("call UpgradePanel Buttoned", "call Upgrade0 StartHover 3", "wait 0.02");
		Assert.Equal ("140", iridium.text);
		Assert.Equal (Color.red, iridium.color);
		Run ("call Upgrade0 EndHover 3", "call Upgrade0 StartHover 1", "wait 0.02");
		Assert.Equal ("50", iridium.text);
		Assert.Equal (Color.black, iridium.color);
		string screen = Run ("call Upgrade0 Select 1", "call Upgrade0 Confirm", "wait 0.02", "screen");
		Assert.Contains ("Your Iridium: Iridium: 50", screen);
		Assert.Equal (2, GM.GetUpgrades ()[0]);

		// Cancelling after Select pays nothing: the palladium cost resets to 0, the player's
		// Defense1 stock stays at 100 and upgrade 4 stays at level 0.
		Run ("call Upgrade4 StartHover 0", "call Upgrade4 Select 0", "call Upgrade4 Cancel", "wait 0.02");
		Assert.Equal ("0", GameObject.Find ("Palladium Cost").GetComponent<Text> ().text);
		Assert.Equal (100, GM.GetResource (Owner.Neutral, Sig.Defense1));
		Assert.Equal (0, GM.GetUpgrades ()[4]);
	}

	[Fact]
	public void EnteringAsksForTheDefenseOfAnAttackedSystemThenPaysFuel () {
		Start ();
		// With B-5 given to the player and made Orange's target, entering A-2 first asks how to
		// defend B-5.
		Star ("B-5").owner = Owner.Neutral;
		F (Owner.Orange).target = Star ("B-5");
		Run ("hover A-2", "click", "wait 1.1", "call A-2 EnterSystem", "wait 0.1");
		Assert.Contains ("Allocation Title: System B-5 is under attack", Run ("screen"));
		Run ("call Allocation IncrementSlider 0", "call Allocation DecrementSlider 1", "call Allocation Confirmed", "wait 1");
		Assert.Equal ("Scenario - Eliminate 1", Engine.LoadedScene);
		// Orange's defense is the sum of three allocations, 29 + 27 + 28 = 84.
		Assert.Equal (29 + 27 + 28, F (Owner.Orange).playerDefense);
		Assert.Equal (new[] { 100, 100, 71, 73, 72, 58, 100 }, F (Owner.Neutral).GetResources ());
	}

	[Fact]
	public void ComingBackWithAVictoryTakesTheSystemAndTheReportHoldsTheFactions () {
		Start ();
		// The loser holds A-2 and the attacker, holder of F-11, targets it; B-5 is added to the
		// player's controlled list.
		Owner loser = Star ("A-2").owner, attacker = Star ("F-11").owner;
		F (attacker).target = Star ("A-2");
		Star ("B-5").owner = Owner.Neutral;
		F (Owner.Neutral).controlled.Add (Star ("B-5"));
		// A-2 is both faction-held and attacked, so entering it loads "Eliminate 2".
		Run ("hover A-2", "click", "wait 1.1", "call GameController Buttoned", "wait 0.2");
		Assert.Equal ("Scenario - Eliminate 2", Engine.LoadedScene);
		int before = GM.GetResource (Owner.Neutral, Sig.Attack1);
		// The -0.6 change against the loser is applied on return and drops its stage from 4 to 3.
		GM.SetIFFChange (new Dictionary<Owner, float> { { loser, -0.6f } });
		string report = Return (true);
		Run ("wait 5");
		int gained = GM.GetResource (Owner.Neutral, Sig.Attack1) - before;
		Assert.Contains ("Report Title: Victory", report);
		Assert.Contains ("Gained 1: Iridium: " + gained, report);
		// The gain is an integer share: the loser's stock before the loss (its current stock plus
		// what was gained) split over its remaining systems plus two.
		Assert.Equal (gained, (GM.GetResource (loser, Sig.Attack1) + gained) / (F (loser).controlled.Count + 2));
		Assert.Matches ("Collected 2: Platinum: [1-9]", report);
		Assert.Equal (3, F (loser).playerIFF);
		Assert.Equal (Star ("A-2"), F (attacker).target);

		// Closing the report and waiting 16 s lets the round run: A-2 passes to the player, A-1
		// shows as bandit-held, the attacker picks another target and at least one faction draws a
		// line to its target.
		Run ("call CloseReport CarnageReportClosed", "wait 16");
		Assert.Equal (Owner.Neutral, Star ("A-2").owner);
		Assert.Equal (Owner.Grey, Star ("A-1").star.GetComponent<StarController> ().currentOwner);
		Assert.NotEqual (Star ("A-2"), F (attacker).target);
		Assert.Contains (Factions, o => F (o).target != null && F (o).line[0] != null);
		Assert.True (GM.IsMenuClosed ());
		// Tab reopens the stored report; a second Tab a frame later closes it and leaves no menu
		// open.
		Run ("key Tab");
		Assert.Contains ("Report Title: Victory", Run ("screen"));
		Run ("wait 0.02", "key Tab");
		Assert.DoesNotContain ("Report Title", Run ("screen"));
		Assert.True (GM.IsMenuClosed ());
	}

	[Fact]
	public void AMissionsStandingChangeIsAppliedOnceOverTwoReturns () {
		Start ();
		// From 0.5, -0.2 gives 0.3; the second return, with no new SetIFFChange, must not subtract
		// it again.
		GM.SetIFFChange (new Dictionary<Owner, float> { { Owner.Orange, -0.2f } });
		Return (true);
		Run ("call CloseReport CarnageReportClosed", "wait 16");
		Return (false);
		Assert.Equal (0.3f, F (Owner.Orange).playerIFFPrc, 4);
	}

	[Fact]
	public void TheVictoryPanelShowsWhenNoFactionHoldsASystem () {
		Start ();
		// With every faction system handed to the player and no targets left, the round after the
		// return finds no faction holding a system.
		foreach (GameManager.Star star in GM.stars.Where (s => Factions.Contains (s.owner)))
			star.owner = Owner.Neutral;
		foreach (Owner owner in Factions)
			F (owner).target = null;
		Return (true);
		Run ("call CloseReport CarnageReportClosed", "wait 1.5");
		Assert.Contains ("Victory Text: Victory: no faction holds a system", Run ("screen"));
	}

	// A faction whose wait is over but that holds everything near it waits on; the round still ends.
	[Fact]
	public void AFactionWithNothingLeftToAttackLetsTheRoundFinish () {
		Start ();
		foreach (GameManager.Star star in GM.stars)
			star.owner = Owner.Orange;
		foreach (Owner owner in Factions)
			F (owner).target = null;
		F (Owner.Orange).waitTime = 1;
		Return (false);
		Run ("call CloseReport CarnageReportClosed", "wait 1.5");
		// IsInitilized being true shows the round completed even though Orange, free to attack,
		// found nothing; its target stays null.
		Assert.True (GM.IsInitilized ());
		Assert.Null (F (Owner.Orange).target);
	}

	[Fact]
	public void TheMapGoesBackToTheMainMenu () {
		Start ();
		Run ("call GameController ReturnToMainMenu", "wait 0.02");
		Assert.Equal ("Main Menu", Engine.LoadedScene);
	}

	[Fact]
	public void IffStagesCrossKeepingTheRemainderAndStopAtOneAndSeven () {
		Start ();
		IFFPanelManager iff = IFFPanelManager.instance;
		// +0.7 lifts Orange to stage 5 and -0.6 drops Green from 4 to 3; -10 and +20 are clamped
		// at stage 1 with 0 and stage 7 with 1.
		GM.UpdateIFF (Owner.Orange, 0.7f);
		Assert.Equal (5, F (Owner.Orange).playerIFF);
		Assert.Equal (0.4f, F (Owner.Orange).playerIFFPrc, 4);
		GM.UpdateIFF (Owner.Green, -0.6f);
		Assert.Equal (3, F (Owner.Green).playerIFF);
		Assert.Equal (0.3f, iff.greenSliders[2].value, 4);
		GM.UpdateIFF (Owner.Purple, -10);
		Assert.Equal (1, F (Owner.Purple).playerIFF);
		Assert.Equal (0f, F (Owner.Purple).playerIFFPrc);
		Assert.Equal (1f, iff.purpleSliders[0].value);
		GM.UpdateIFF (Owner.Purple, 20);
		Assert.Equal (7, F (Owner.Purple).playerIFF);
		Assert.Equal (1f, F (Owner.Purple).playerIFFPrc);
	}

	[Fact]
	public void EnteringCommitsOffenseAndDefenseFromEachFactionsStock () {
		Start ();
		// The first faction attacks F-11, the second attacks the bandits' B-5 holding 10 Attack2,
		// and the third has no target.
		Owner first = Star ("A-2").owner, second = Star ("F-11").owner, third = Star ("L-14").owner;
		F (first).target = Star ("F-11");
		F (second).target = Star ("B-5");
		F (second).resources[Sig.Attack2] = 10;
		F (third).target = null;
		// Each first three stocks of the first faction fall from 200 to 172, 28 apiece, while the
		// third faction, with no target, keeps its 200.
		GM.EnterSystem ("4");
		Assert.Equal (new[] { 172, 172, 172, 200, 200 }, F (first).GetResources ().Take (5));
		Assert.Equal (35, F (first).resourcesAllocated[Sig.Defense2]);
		Assert.Equal (new[] { 190, 0, 190, 165, 165 }, F (second).GetResources ().Take (5));
		Assert.Equal (10, F (second).resourcesAllocated[Sig.Attack3]);
		Assert.Equal (0, F (second).resourcesAllocated[Sig.Defense1]);
		Assert.Equal (200, F (third).resources[Sig.Attack1]);
	}

	[Fact]
	public void LosingTheDefenseOfAHeldSystemHandsItAndAShareToTheAttacker () {
		Start ();
		// The attacker's only target is B-5, now the player's.
		Owner attacker = Star ("A-2").owner;
		Star ("B-5").owner = Owner.Neutral;
		foreach (Owner owner in Factions)
			F (owner).target = null;
		F (attacker).target = Star ("B-5");
		// Entering B-5 (passed as "5") starts the defense; returning without victory is reported
		// as a retreat.
		GM.EnterSystem ("5");
		Run ("wait 0.2");
		Assert.Equal ("Scenario - Eliminate 2", Engine.LoadedScene);
		Assert.Contains ("Report Title: Retreat", Return (false));
		int attackerIridium = GM.GetResource (attacker, Sig.Attack1);
		Run ("call CloseReport CarnageReportClosed", "wait 6");
		Assert.Equal (attacker, Star ("B-5").owner);
		Assert.False (F (Owner.Neutral).controlled.Contains (Star ("B-5")));
		// The loss moves a third of the player's 100 iridium by integer division: 100 / 3 = 33, so
		// the player keeps 67 and the attacker gains 33.
		Assert.Equal (100 - 100 / 3, GM.GetResource (Owner.Neutral, Sig.Attack1));
		Assert.Equal (attackerIridium + 100 / 3, GM.GetResource (attacker, Sig.Attack1));
	}

	[Fact]
	public void ShopsTakeTheOwnerOfAWholeSectorElseGoToBandits () {
		Start ();
		// T is split between two factions and B has no faction system, so their shops start with
		// the bandits.
		Assert.Equal (Owner.Grey, Star ("T-22").owner);
		Assert.Equal (Owner.Grey, Star ("B-4").owner);
		// After the round, sector M held whole by the player gives shop M-16 to the player, and
		// sector R held whole by Purple gives R-19 to Purple.
		Star ("M-17").owner = Star ("M-18").owner = Owner.Neutral;
		Star ("R-20").owner = Star ("R-21").owner = Owner.Purple;
		foreach (Owner owner in Factions)
			F (owner).target = null;
		Return (false);
		Run ("call CloseReport CarnageReportClosed", "wait 1.5");
		Assert.Equal (Owner.Neutral, Star ("M-16").owner);
		Assert.Equal (Owner.Purple, Star ("R-19").star.GetComponent<StarController> ().currentOwner);
	}

	[Fact]
	public void ASectorIsContestedWhileItsOtherSystemsAreUnsettled () {
		Start ();
		// Sectors in the order A, B, C, F, L, M, R, T, so index 2 is C, which the third faction
		// shares with bandits.
		Transform[] groups = "ABCFLMRT".Select (c => GameObject.Find ("Sector " + c).transform).ToArray ();
		GameManager.Faction third = F (Star ("C-8").owner);
		Assert.Equal (new[] { groups[2] }, third.GetContested (groups));
		// Once C-9 shows as the player's, whether C still counts depends on the faction's
		// standing: none at stage 3, one at stage 4.
		Star ("C-9").star.GetComponent<StarController> ().currentOwner = Owner.Neutral;
		third.playerIFF = 3;
		Assert.Empty (third.GetContested (groups));
		third.playerIFF = 4;
		Assert.Single (third.GetContested (groups));
	}

	[Fact]
	public void SectorColourTiesGoToTheFirstFactionAndEmptySectorsAreGrey () {
		Start ();
		// T is split evenly, so the faction with the lower Owner value gives its colour at 0.5 / 4
		// alpha; sector B, holding no faction system, takes the bandit colour at half alpha.
		Owner first = (Owner)System.Math.Min ((int)Star ("T-23").owner, (int)Star ("T-24").owner);
		Color tie = F (first).color;
		tie.a = 0.5f / 4;
		Assert.Equal (tie, GM.sectors[7].color);
		Color bandits = F (Owner.Grey).color;
		bandits.a = 0.5f;
		Assert.Equal (bandits, GM.sectors[1].color);
	}

	[Fact]
	public void EachSituationLeadsToItsScene () {
		Start ();
		foreach (Owner owner in Factions)
			F (owner).target = null;
		F (Star ("A-2").owner).target = Star ("B-5");
		F (Star ("F-11").owner).target = Star ("A-2");
		// Shops give "shop"; a bandit system is "bandits1" when a faction targets it and
		// "bandits0" otherwise; a faction system is "faction1" when targeted and "faction0" when
		// not.
		Assert.Equal ("shop", GM.GetStarSituation (Star ("B-4")));
		Assert.Equal ("bandits1", GM.GetStarSituation (Star ("B-5")));
		Assert.Equal ("bandits0", GM.GetStarSituation (Star ("M-17")));
		Assert.Equal ("faction1", GM.GetStarSituation (Star ("A-2")));
		Assert.Equal ("faction0", GM.GetStarSituation (Star ("F-11")));
		string[,] scenes = { { "shop", "Shop" }, { "bandits1", "Scenario - Eliminate 2 Bandits" },
			{ "faction0", "Scenario - Eliminate 1" }, { "faction2", "Scenario - Eliminate 2" } };
		for (int i = 0; i < scenes.GetLength (0); i++) {
			GM.EnterSystemBasedOnSituation (scenes[i, 0]);
			// Stepping once lets the scene load land before its name is read.
			Engine.Step ();
			Assert.Equal (scenes[i, 1], Engine.LoadedScene);
		}
		// Twenty tries at "bandits0" must reach both of its scenes and no other; the set drops
		// repeats.
		HashSet<string> bandits = new HashSet<string> ();
		for (int i = 0; i < 20; i++) {
			GM.EnterSystemBasedOnSituation ("bandits0");
			Engine.Step ();
			bandits.Add (Engine.LoadedScene);
		}
		Assert.Equal (new[] { "Scenario - Eliminate 1 Bandits", "Scenario - Escort" }, bandits.OrderBy (s => s));
	}

	[Fact]
	public void EnterButtonsRefuseHeldOrUnaffordableSystemsAndTheCanvasNeedsALookedAtOne () {
		Start ();
		Star ("B-5").star.GetComponent<StarController> ().SetOwner (Owner.Neutral);
		// Buttoned with no system zoomed, B-6 and the player's own B-5 are each refused, so the
		// map stays loaded; A-3 is then entered.
		Run ("call GameController Buttoned", "hover B-6", "click", "wait 1.1", "call B-6 EnterSystem", "wait 0.2",
			"hover B-6", "click", "wait 1.1", "hover B-5", "click", "wait 1.1", "call B-5 EnterSystem", "wait 0.2",
			"hover B-5", "click", "wait 1.1", "call GameController Buttoned", "wait 0.2");
		Assert.Equal ("Galaxy", Engine.LoadedScene);
		Run ("hover A-3", "click", "wait 1.1", "call GameController Buttoned", "wait 0.2");
		Assert.Equal ("Scenario - Eliminate 1", Engine.LoadedScene);
	}

	// Each round after a return hands the shops on; one beyond the player's fuel stays refused.
	[Fact]
	public void ASystemBeyondThePlayersFuelStaysRefusedAfterARound () {
		Start ();
		// T-22 costs more fuel than the player has at the start, and a round later it still cannot
		// be entered.
		Assert.True (GameObject.Find ("T-22").GetComponent<StarController> ().GetFuelCost () > GM.GetResource (Owner.Neutral, Sig.Fuel));
		Return (false);
		Run ("call CloseReport CarnageReportClosed", "wait 16", "hover T-22", "click", "wait 1.1", "call T-22 EnterSystem", "wait 0.2");
		Assert.Equal ("Galaxy", Engine.LoadedScene);
	}
}
