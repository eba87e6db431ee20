/*
 * Enters an Eliminate mission from the Galaxy map as a player would and checks what happens inside
 * it: flight and its limits, firing and heat, targeting, the squad AI, damage between factions,
 * shields, the objective counter and the ways back to the map. Enter sets the star's owner, the
 * factions' targets and the upgrades on the GameManager before clicking, since the mission scene
 * is chosen and built from that state at entry. The helpers find ships and HUD parts by name in
 * the loaded scene; Shooters and the heat tests step the engine themselves, 50 steps to a second.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using AIType = EnemyAI.AIType;
using Owner = GameManager.Owner;

// The Eliminate missions, entered the way the Galaxy enters a system.
public class MissionTests {

	// Enters system A-2 from the Galaxy as a player does, after handing it to owner and making it
	// the target of the attackers only.
	static GameManager Enter (Owner owner, Owner[] attackers = null, int[] upgrades = null) {
		TestWorld.Start ("Galaxy");
		TestWorld.Run ("wait 0.1");
		GameManager gm = GameManager.instance;
		// Takes the first star with designation "2"; the clicks below enter A-2.
		GameManager.Star star = gm.stars.First (s => s.designation == "2");
		star.owner = owner;
		foreach (Owner o in new[] { Owner.Orange, Owner.Green, Owner.Purple })
			gm.GetFaction (o).target = attackers != null && attackers.Contains (o) ? star : null;
		if (upgrades != null)
			gm.SetUpgrades (upgrades);
		// Zooms to A-2, waits for the zoom, then enters it.
		TestWorld.Run ("hover A-2", "click", "wait 1.1", "call GameController Buttoned", "wait 0.2");
		return gm;
	}

	static GameObject Player { get { return GameObject.FindWithTag ("Player"); } }
	static GameObject Ship (string name) { return GameObject.Find (name); }
	static EnemyAI AI (string name) { return Ship (name).GetComponent<EnemyAI> (); }
	/// <summary>
	/// A sink's heat is read as the y scale of its bar.
	/// </summary>
	static float Sink (int n) { return GameObject.Find ("Heat Sink " + n).transform.localScale.y; }
	static Image Border (int n) { return GameObject.Find ("Heat Sink " + n + " Border").GetComponent<Image> (); }
	static GameObject[] Shots () { return Object.FindObjectsOfType<OnCollide> ().Where (s => s.name == "Player Shot(Clone)").Select (s => s.gameObject).ToArray (); }
	static void Kill (string name) { Ship (name).GetComponent<Health> ().TakeDamage (1000, Player); }
	static GameObject[] Group (int g) { return Object.FindObjectsOfType<EnemyAI> ().Where (a => a.name.StartsWith ("Group " + g + " ")).Select (a => a.gameObject).ToArray (); }

	// The ships within 5 of an enemy laser, frame by frame: a laser leaves 4.1 from its ship.
	static List<string> Shooters (float seconds) {
		List<string> near = new List<string> ();
		// seconds * 50 frames; a ship's name is added again for every frame it stays near a laser.
		for (int frame = 0; frame < seconds * 50; frame++) {
			Engine.Step ();
			foreach (OnCollide laser in Object.FindObjectsOfType<OnCollide> ().Where (s => s.name == "Laser(Clone)"))
				near.AddRange (Object.FindObjectsOfType<EnemyAI> ().Where (a => Vector3.Distance (a.transform.position, laser.transform.position) < 5).Select (a => a.name));
		}
		return near;
	}

	static GameObject Fire (GameObject prefab, GameObject from, Vector3 at) {
		GameObject shot = Object.Instantiate (prefab, at, Quaternion.identity);
		// Setting the shooter lets the shot's hit rules treat it as fired by that ship.
		shot.GetComponent<OnCollide> ().SetShotFrom (from);
		return shot;
	}

	[Fact]
	public void TheMissionOpensWithItsObjectiveTheSystemSkyAndTheEncounterFactions () {
		GameManager gm = Enter (Owner.Green, new[] { Owner.Orange });
		Assert.Equal ("Scenario - Eliminate 2", Engine.LoadedScene);
		string screen = TestWorld.Run ("screen");
		Assert.Contains ("Objective Name: Eliminate Hostiles", screen);
		Assert.Contains ("Objective Description: Destroy every hostile group in the system", screen);
		// Four groups: the owner's, the attacker's and two of bandits, coloured by faction.
		Assert.Contains ("Completion: 0/4", screen);
		Assert.Same (gm.stars[gm.currentStar].skybox, GameObject.FindWithTag ("MainCamera").GetComponent<Skybox> ().material);
		Owner[] expected = { Owner.Green, Owner.Orange, Owner.Grey, Owner.Grey };
		for (int g = 1; g <= 4; g++)
			foreach (GameObject ship in Group (g)) {
				Assert.Equal (expected[g - 1], ship.GetComponent<EnemyController> ().faction);
				Assert.Equal (gm.GetFaction (expected[g - 1]).color, ship.GetComponentsInChildren<Image> (true).First (i => i.name == "Inside").color);
			}
		// The objective panel is gone by 8.1 s and the Back button brings it back.
		Assert.DoesNotContain ("Objective Name", TestWorld.Run ("wait 8.1", "screen"));
		Assert.Contains ("Objective Name: Eliminate Hostiles", TestWorld.Run ("button Back", "screen"));
	}

	[Fact]
	public void TheShipFliesOnThrottleRollTurnJumpAndDragWithinItsLimits () {
		Enter (Owner.Green);
		Rigidbody body = Player.GetComponent<Rigidbody> ();
		// Full throttle passes 15 m/s within 1 s and heats sink 2; by 4 s speed is capped at 60
		// m/s.
		TestWorld.Run ("axis Vertical 1", "wait 1");
		Assert.True (body.velocity.z > 15 && Player.GetComponent<PlayerController> ().throttle > 0.9f && Sink (2) > 0);
		Assert.Contains ("Velocity: 60 m/s", TestWorld.Run ("wait 3", "axis Vertical 0", "screen"));
		Assert.Equal (60, body.velocity.magnitude, 2);

		// Each tap of Drag -1 toggles drag between 0 and 2; the second tap clears it and Jump
		// lifts the ship upward.
		TestWorld.Run ("axis Drag -1", "wait 0.1", "axis Drag 0", "wait 0.1");
		Assert.Equal (2, body.drag);
		TestWorld.Run ("axis Drag -1", "wait 0.1", "axis Drag 0", "axis Jump 1", "wait 0.5", "axis Jump 0");
		Assert.Equal (0, body.drag);
		Assert.True (body.velocity.y > 5);
		TestWorld.Run ("button Drag");   // one press, read by Update and FixedUpdate, toggles once
		Assert.Equal (2, body.drag);

		// Horizontal rolls about the forward axis, Mouse X turns about the up axis and a
		// right-button drag from (512, 384) to (512, 600) pitches about the right axis; spin is
		// cleared between checks.
		TestWorld.Run ("axis Horizontal 1", "wait 0.2", "axis Horizontal 0");
		Assert.True (Mathf.Abs (Vector3.Dot (body.angularVelocity, Player.transform.forward)) > 0.3f);
		body.angularVelocity = Vector3.zero;
		TestWorld.Run ("axis Mouse X 1", "wait 0.2", "axis Mouse X 0");
		Assert.True (Mathf.Abs (Vector3.Dot (body.angularVelocity, Player.transform.up)) > 0.3f);
		body.angularVelocity = Vector3.zero;
		TestWorld.Run ("mouse 512 384");
		Input.SetMouseButton (1, true);
		TestWorld.Run ("wait 0.02", "mouse 512 600", "wait 0.2");
		Input.SetMouseButton (1, false);
		Assert.True (Mathf.Abs (Vector3.Dot (body.angularVelocity, Player.transform.right)) > 0.3f);

		// Beyond 2000 on x and z the ship is pulled back to the edge, with y left as it is.
		Player.transform.position = new Vector3 (5000, 0, -5000);
		TestWorld.Run ("wait 0.02");
		Assert.Equal (new Vector3 (2000, Player.transform.position.y, -2000), Player.transform.position);
	}

	[Fact]
	public void BrakingFarFromTheOriginDoesNotTurnTheShip () {
		Enter (Owner.Green);
		// At (1500, 0, 1500) braking must add less than 0.01 of spin.
		Player.transform.position = new Vector3 (1500, 0, 1500);
		TestWorld.Run ("axis Vertical -1", "wait 0.5", "axis Vertical 0");
		Assert.True (Player.GetComponent<Rigidbody> ().angularVelocity.magnitude < 0.01f);
	}

	[Fact]
	public void AShotMineGoesWithTheShotAndTheDroneLeavesWhenThePlayerNears () {
		Enter (Owner.Green);
		GameObject mine = GameObject.Find ("Mine"), drone = GameObject.Find ("Drone");
		// From (-200, 0, -40), 0.3 s of fire destroys the mine and spawns its explosion; the drone
		// stays until the player reaches (170, 0, 0).
		Player.transform.position = new Vector3 (-200, 0, -40);
		TestWorld.Run ("button Fire1 0.3");
		// Compared with == so a destroyed object counts as gone.
		Assert.True (mine == null);
		Assert.NotNull (GameObject.Find ("Mine Explosion(Clone)"));
		Assert.True (drone != null);
		Player.transform.position = new Vector3 (170, 0, 0);
		TestWorld.Run ("wait 0.1");
		Assert.True (drone == null);
	}

	[Fact]
	public void Fire1AlternatesTheGunsEveryFireRateAndEachShotHeatsSinkOne () {
		Enter (Owner.Green);
		TestWorld.Run ("button Fire1 1");
		GameObject[] shots = Shots ();
		Assert.InRange (shots.Length, 11, 13);   // on the first frame past each fireRate of 0.08
		// The guns sit at x = -1.5 and 1.5 and alternate, so their shot counts differ by at most
		// one.
		Assert.InRange (shots.Count (s => s.transform.position.x == -1.5f) - shots.Count (s => s.transform.position.x == 1.5f), -1, 1);
		Assert.InRange (Sink (1), 0.1f, 0.5f);
	}

	[Fact]
	public void TargetCyclesThroughEnemiesInRangeResetsWhenHeldAndTakesTheNextWhenOneDies () {
		Enter (Owner.Green);
		GameController controller = GameObject.FindWithTag ("GameController").GetComponent<GameController> ();
		float range = Player.GetComponent<PlayerController> ().targetRange;
		// The first press must pick the first enemy within targetRange in tag-search order.
		GameObject inRange = GameObject.FindGameObjectsWithTag ("Enemy").First (e => Vector3.Distance (Player.transform.position, e.transform.position) < range);
		TestWorld.Run ("button Target");
		GameObject first = Object.FindObjectOfType<TargetCanvasController> ().transform.parent.gameObject;
		Assert.Same (inRange, first);   // one press takes one target
		TestWorld.Run ("wait 0.02", "button Target");
		GameObject second = Object.FindObjectOfType<TargetCanvasController> ().transform.parent.gameObject;
		Assert.Equal ("Enemy", second.tag);
		Assert.NotSame (first, second);
		// The indicator stays off while the target is in view; turned 90 degrees, it shows within
		// 1 s.
		Assert.False (controller.targetIndicator.enabled);

		Player.transform.rotation = Quaternion.Euler (0, 90, 0);
		TestWorld.Run ("wait 1");
		Assert.True (controller.targetIndicator.enabled);

		// Killing the current target moves the canvas to another enemy.
		second.GetComponent<Health> ().TakeDamage (1000, Player);
		TestWorld.Run ("wait 0.1");
		GameObject next = Object.FindObjectOfType<TargetCanvasController> ().transform.parent.gameObject;
		Assert.True (second == null && next != null);

		// Holding Target for 1 s clears the target altogether.
		TestWorld.Run ("wait 0.02", "button Target 1");
		Assert.Null (Object.FindObjectOfType<TargetCanvasController> ());
	}

	[Fact]
	public void SquadsPatrolTheirGroundAndAttackTogetherWhenTheySeeThePlayerOrAreHit () {
		Enter (Owner.Green);
		EnemyAI commander = AI ("Group 1 Commander"), wing = AI ("Group 2 Wing Leader");
		Vector3 start = commander.transform.position;
		// The squad leader's one minion patrol turns at patrolSpeed / patrolRadius (20 / 25), however
		// many of its four minions ask it each frame.
		BasicPatrol circle = (BasicPatrol)Ship ("Group 1 Squad Leader").GetComponent<CommandedMinionPatrol> ().minionAI;
		// The patrol target's angle in the x-y plane.
		System.Func<float> angle = () => { Vector3 at = circle.GetPatrolTarget (null, AI ("Group 1 Fighter 1"), Vector3.zero, 0, 0); return (float)System.Math.Atan2 (at.y, at.x); };
		float before = angle ();
		TestWorld.Run ("wait 0.5");
		// 20 / 25 = 0.8 rad/s, so 0.5 s gives 0.4 rad; Repeat wraps the difference into 0..2π so
		// crossing ±π does not turn it negative.
		Assert.InRange (Mathf.Repeat (angle () - before, 2 * Mathf.PI), 0.38f, 0.42f);
		TestWorld.Run ("wait 2.5");
		// In 3 s the commander travels over 20 and its move target stays within 80.
		Assert.True (Vector3.Distance (start, commander.transform.position) > 20);
		Assert.InRange (Vector3.Distance (commander.moveTarget, commander.transform.position), 0, 80);

		// One point of damage to one fighter turns all of Group 1 to attack, while Group 2 keeps
		// patrolling.
		Ship ("Group 1 Fighter 4").GetComponent<Health> ().TakeDamage (1, Player);
		Assert.All (Group (1), s => Assert.Equal (AIType.Attack, s.GetComponent<EnemyAI> ().GetAIType ()));
		Assert.Equal (AIType.Patrol, wing.GetAIType ());
		Assert.Empty (Shooters (2));   // Group 1 attacks from 290, past its attackDistance of 120

		// Placed 90 behind the wing leader, the player is seen and attacked: the wing closes in
		// and Group 2 fires.
		Player.transform.position = wing.transform.position + Vector3.back * 90;
		TestWorld.Run ("wait 0.1");
		Assert.Equal (AIType.Attack, wing.GetAIType ());
		Assert.Same (Player, wing.GetAttackTarget ());
		float distance = Vector3.Distance (Player.transform.position, wing.transform.position);
		List<string> shooters = Shooters (2);
		Assert.True (Vector3.Distance (Player.transform.position, wing.transform.position) < distance);
		Assert.Contains (wing.name, shooters);
		Assert.All (shooters, s => Assert.StartsWith ("Group 2", s));   // Group 1, now 120-150 away, holds fire

		EnemyController a = Ship ("Group 2 Fighter 1").GetComponent<EnemyController> (), b = Ship ("Group 2 Fighter 2").GetComponent<EnemyController> ();
		// Two stopped Group 2 fighters set 4 apart are pushed beyond 4.2 within a second.
		a.speed = b.speed = 0;
		b.transform.position = a.transform.position + Vector3.right * 4;
		TestWorld.Run ("wait 1");
		Assert.True (Vector3.Distance (a.transform.position, b.transform.position) > 4.2f);
	}

	[Fact]
	public void EnemyFireWearsTheShieldAndTheHudBarsFollow () {
		Enter (Owner.Green);
		Health health = Player.GetComponent<Health> ();
		GameObject wing = Ship ("Group 2 Wing Leader");
		// 160 behind the wing, one point of damage provokes it; after 4 s the shield is below 30
		// and the bars scale to shield / 50 and health / 100.
		Player.transform.position = wing.transform.position + Vector3.back * 160;
		wing.GetComponent<Health> ().TakeDamage (1, Player);
		TestWorld.Run ("wait 4");
		Assert.True (health.GetShield () < 30);
		Assert.True (GameObject.Find ("Health Bars").GetComponent<HealthController> ().rechargeBar.enabled);
		Assert.Equal (health.GetShield () / 50, GameObject.Find ("Shield Bar").transform.localScale.x, 3);
		Assert.Equal (health.GetHealth () / 100, GameObject.Find ("Health Bar").transform.localScale.x, 3);
	}

	[Fact]
	public void WinningShowsVictoryHandsTheStandingChangesToTheManagerAndLeavesAsAVictory () {
		GameManager gm = Enter (Owner.Green, new[] { Owner.Orange });
		GameObject target = Ship ("Group 1 Fighter 1");
		target.GetComponent<EnemyController> ().speed = 0;
		// The last ship is held still at (0, 0, 20) in the player's line of fire, and every other
		// ship dies first, without ending the mission yet.
		target.transform.position = new Vector3 (0, 0, 20);
		foreach (EnemyAI ship in Object.FindObjectsOfType<EnemyAI> ().Where (a => a.gameObject != target))
			ship.GetComponent<Health> ().TakeDamage (1000, Player);
		Assert.DoesNotContain ("Victory", TestWorld.Run ("wait 0.1", "screen"));
		Health health = target.GetComponent<Health> ();
		health.TakeDamage (health.GetShield () + health.GetHealth () - 25, Player);   // shots of 10: two hits, then the kill
		Assert.Contains ("Objective Name: Victory", TestWorld.Run ("button Fire1 0.3", "wait 0.1", "screen"));

		// Holding Tab for 2.1 s leaves as a victory.
		TestWorld.Run ("key Tab 2.1", "wait 0.1");
		Assert.Equal ("Galaxy", Engine.LoadedScene);
		Assert.True (GameManager.instance.WasVictory ());
		// From 0.5: Green, shot, gains 0.001 a hit, 0.01 a kill; each other slot (Orange, Grey, Grey) loses half.
		Assert.Equal (new[] { 0.512, 0.494, 0.488 }, new[] { Owner.Green, Owner.Orange, Owner.Grey }.Select (o => System.Math.Round (gm.GetFaction (o).playerIFFPrc, 4)));
	}

	[Fact]
	public void DeathCostsFivePercentOfTheCreditsAndShowsDefeat () {
		GameManager gm = Enter (Owner.Grey);
		// A bandit-held system with no attacker loads "Eliminate 1 Bandits".
		Assert.Equal ("Scenario - Eliminate 1 Bandits", Engine.LoadedScene);
		int credits = gm.GetResource (Owner.Neutral, GameManager.Significance.Shop);
		Player.GetComponent<Health> ().TakeDamage (1000);
		Assert.Contains ("Objective Name: Defeat", TestWorld.Run ("wait 0.1", "screen"));
		// Integer division: from 100 credits, 100 / 20 = 5 is lost, leaving 95.
		Assert.Equal (credits - credits / 20, gm.GetResource (Owner.Neutral, GameManager.Significance.Shop));
	}

	[Fact]
	public void HoldingTabFillsTheSliderAndReturnsToTheGalaxyWithTheResult () {
		GameManager gm = Enter (Owner.Green);
		gm.ReturnFromMission (true);
		// After 1 s of Tab the slider is half full, and 1.1 s more reaches the Galaxy; leaving
		// this way reports no victory although ReturnFromMission(true) was called earlier.
		Input.SetKey (KeyCode.Tab, true);
		Engine.Run (1);
		Assert.Equal (0.5f, GameObject.Find ("Leave Slider").GetComponent<Slider> ().value, 1);
		Assert.Contains ("Leave Text: Hold Tab to leave the system", TestWorld.Run ("screen"));
		TestWorld.Run ("key Tab 1.1");
		Assert.Equal ("Galaxy", Engine.LoadedScene);
		Assert.False (gm.WasVictory ());
	}

	[Fact]
	public void UpgradesBoughtOnTheMapApplyToTheShipAndItsShield () {
		// Upgrade levels per slot; the player's ship and shield change while the squad leader's
		// health stays 60.
		Enter (Owner.Green, null, new[] { 0, 5, 5, 0, 5, 5, 5 });
		PlayerController ship = Player.GetComponent<PlayerController> ();
		Health health = Player.GetComponent<Health> ();
		Assert.Equal (0.08f / 1.5f, ship.fireRate, 4);
		Assert.Equal (30, ship.acceleration, 3);
		Assert.Equal (30, ship.deceleration, 3);
		Assert.Equal (150, health.GetHealth (), 3);
		Assert.Equal (75, health.GetShield (), 3);
		Assert.Equal (2, health.shieldRechargeDelay, 3);
		Assert.Equal (15, health.shieldRechargeRate, 3);
		Assert.Equal (60, Ship ("Group 1 Squad Leader").GetComponent<Health> ().GetHealth ());
	}

	[Fact]
	public void AFullSinkOneStopsTheGunsAndSinkTwoTheThrustUntilTheyCoolBelowAFifth () {
		Enter (Owner.Green);
		PlayerController ship = Player.GetComponent<PlayerController> ();
		// Fire1 is held, facing 180 degrees, for up to 1000 steps until the border leaves
		// stableColor, which marks sink 1 as full.
		Player.transform.rotation = Quaternion.Euler (0, 180, 0);
		Input.SetButton ("Fire1", true);
		for (int i = 0; i < 1000 && Border (1).color == ship.stableColor; i++)
			Engine.Step ();
		Assert.Equal (1, Sink (1), 2);
		Engine.Run (0.5f);
		// For the next 0.5 s no new shot appears near the player and the sinks panel shows the
		// warning colour.
		Assert.DoesNotContain (Shots (), s => Vector3.Distance (s.transform.position, Player.transform.position) < 50);
		Assert.NotEqual (ship.stableColor, GameObject.Find ("Heat Sinks").GetComponent<Image> ().color);
		Input.SetButton ("Fire1", false);
		// After 2.5 s sink 1 is still above a fifth and locked; 1 s more cools it, and firing
		// resumes.
		TestWorld.Run ("wait 2.5");
		Assert.True (Sink (1) > 0.2f && Border (1).color != ship.stableColor);
		TestWorld.Run ("wait 1", "button Fire1");
		Assert.Equal (ship.stableColor, Border (1).color);
		Assert.Contains (Shots (), s => Vector3.Distance (s.transform.position, Player.transform.position) < 10);

		// Full throttle until sink 2 is full; throttle then falls by more than 0.5 within 0.5 s.
		TestWorld.Run ("axis Vertical 1");
		for (int i = 0; i < 1000 && Border (2).color == ship.stableColor; i++)
			Engine.Step ();
		Assert.Equal (1, Sink (2), 2);
		float throttle = ship.throttle;
		TestWorld.Run ("wait 0.5");
		Assert.True (ship.throttle < throttle - 0.5f);
	}

	[Fact]
	public void ShieldsRechargeOnlyAfterTheirDelayAndTheRechargeBarShowsTheWait () {
		Enter (Owner.Green);
		Health health = Player.GetComponent<Health> ();
		RawImage recharge = GameObject.Find ("Health Bars").GetComponent<HealthController> ().rechargeBar;
		// 30 damage takes the 50 shield to 20; at 1.5 s it has not recharged and the bar is half
		// through the wait; by 4 s the bar is gone and the shield is between 21 and 30.
		health.TakeDamage (30);
		TestWorld.Run ("wait 1.5");
		Assert.Equal (20, health.GetShield ());
		Assert.True (recharge.enabled);
		Assert.Equal (0.5f, recharge.transform.localScale.x, 1);
		TestWorld.Run ("wait 2.5");
		Assert.False (recharge.enabled);
		Assert.InRange (health.GetShield (), 21, 30);
	}

	[Fact]
	public void ShotsAndChargesHurtThePlayerAndOtherFactionsButSpareTheirOwnSide () {
		Enter (Owner.Green, new[] { Owner.Orange });
		GameObject green = Ship ("Group 1 Squad Leader"), greenMate = Ship ("Group 1 Fighter 1");
		GameObject orange = Ship ("Group 2 Wing Leader"), bomber = Ship ("Group 2 Bomber");
		GameObject laser = green.GetComponent<Shooting> ().laser, charge = bomber.GetComponent<Shooting> ().laser;
		// The green mate is moved to (300, 0, 0), away from the others, before lasers and charges
		// are spawned on each target.
		greenMate.transform.position = new Vector3 (300, 0, 0);
		Fire (laser, green, greenMate.transform.position);
		Fire (laser, green, orange.transform.position);
		Fire (laser, green, Player.transform.position);
		GameObject held = Fire (charge, bomber, orange.transform.position + Vector3.up * 5);
		Fire (charge, bomber, greenMate.transform.position + Vector3.up * 5);
		TestWorld.Run ("wait 0.02");
		// Green's laser spares its mate, while the bomber's charge takes the mate's shield to 0
		// and health to 20; the charge placed on its own side is left in place.
		Assert.Equal (0, greenMate.GetComponent<Health> ().GetShield ());
		Assert.Equal (20, greenMate.GetComponent<Health> ().GetHealth (), 0);
		Assert.Equal (25, orange.GetComponent<Health> ().GetShield ());
		Assert.Equal (45, Player.GetComponent<Health> ().GetShield ());
		Assert.True (held != null);
	}

	[Fact]
	public void ShipsFollowTheNextRankUpOfTheirOwnFactionWhileItHasRoom () {
		Enter (Owner.Green);
		EnemyAI commander = AI ("Group 1 Commander"), wing = AI ("Group 2 Wing Leader");
		// Four minions fill the squad leader, while the commander still has room.
		Assert.False (AI ("Group 1 Squad Leader").CanGainMinions ());
		Assert.True (commander.CanGainMinions ());
		// After 9 s, the squad leader dies and the wing becomes Orange beside Group 1's fighters;
		// they fill the commander while the Orange wing keeps room.
		TestWorld.Run ("wait 9");
		Kill ("Group 1 Squad Leader");
		wing.GetComponent<EnemyController> ().SetFaction (Owner.Orange);
		wing.transform.position = Ship ("Group 1 Fighter 1").transform.position + Vector3.right * 10;
		TestWorld.Run ("wait 1.5");
		Assert.False (commander.CanGainMinions ());
		Assert.True (wing.CanGainMinions ());
	}

	[Fact]
	public void ACommandedMinionAttacksOnlyWhenEveryEarlierSlotIsEmpty () {
		Enter (Owner.Green);
		EnemyAI leader = AI ("Group 1 Squad Leader");
		GameObject third = Ship ("Group 1 Fighter 3"), fourth = Ship ("Group 1 Fighter 4");
		// Slots 0 and 1 are empty; the third and fourth fighters fill slots 2 and 3.
		ArrayList slots = new ArrayList { null, null, third, fourth };
		leader.SetAIType (AIType.Attack, Player);
		// With the attack AI, the fourth, behind the third, gets its own position and keeps
		// patrolling, while the third, with only empty slots ahead, leaves patrol; with the patrol
		// AI the fourth turns to attack only once slot 2 is cleared.
		Assert.Equal (fourth.transform.position, leader.minionAttackAI.GetMinionTarget (fourth, slots, 20));
		Assert.Equal (AIType.Patrol, fourth.GetComponent<EnemyAI> ().GetAIType ());
		leader.minionAttackAI.GetMinionTarget (third, slots, 20);
		Assert.NotEqual (AIType.Patrol, third.GetComponent<EnemyAI> ().GetAIType ());

		leader.minionPatrolAI.GetMinionTarget (fourth, slots, 20);
		Assert.Equal (AIType.Patrol, fourth.GetComponent<EnemyAI> ().GetAIType ());
		slots[2] = null;
		leader.minionPatrolAI.GetMinionTarget (fourth, slots, 20);
		Assert.Equal (AIType.Attack, fourth.GetComponent<EnemyAI> ().GetAIType ());
	}

	[Fact]
	public void AGroupCountsOnceWhenEveryShipInItIsGone () {
		Enter (Owner.Grey, new[] { Owner.Purple });
		// A bandit system attacked by Purple loads "Eliminate 2 Bandits".
		Assert.Equal ("Scenario - Eliminate 2 Bandits", Engine.LoadedScene);
		GameObject[] first = Group (1);
		// With all but one ship of group 1 gone the count stays 0/4; the last kill makes it 1/4,
		// with the bar at a y scale of 0.3.
		foreach (GameObject ship in first.Skip (1))
			ship.GetComponent<Health> ().TakeDamage (1000, Player);
		Assert.Contains ("Completion: 0/4", TestWorld.Run ("wait 0.1", "screen"));
		first[0].GetComponent<Health> ().TakeDamage (1000, Player);
		Assert.Contains ("Completion: 1/4", TestWorld.Run ("wait 0.1", "screen"));
		Assert.Equal (0.3f, GameObject.Find ("Objective Completion").transform.localScale.y, 3);
		// Clearing group 2 brings 2/4, and the objectives are still not complete.
		foreach (GameObject ship in Group (2))
			ship.GetComponent<Health> ().TakeDamage (1000, Player);
		Assert.Contains ("Completion: 2/4", TestWorld.Run ("wait 0.5", "screen"));
		Assert.False (GameObject.FindWithTag ("GameController").GetComponent<GameController> ().ObjectivesCompleted ());
	}
}
