using UnityEngine;
using UnityEngine.UI;

// The four Eliminate mission scenes, built from what their scripts look up: the camera, the
// "Player" with its HUD gauges, enemy squads (leaders created before their minions, so these find
// them in Start), then the GameController under the "HUD" parent that also holds LeaveSystem.
// The public helpers are shared with the other mission scenes.
public static partial class Scenes {

	static partial void RegisterMissions () {
		Engine.RegisterScene ("Scenario - Eliminate 1", () => BuildEliminate (false,
			new[] { "Commander", "Squad Leader", "Fighter", "Fighter", "Fighter", "Fighter" },
			new[] { "Wing Leader", "Fighter", "Fighter", "Bomber" }));
		Engine.RegisterScene ("Scenario - Eliminate 1 Bandits", () => BuildEliminate (false,
			new[] { "Wing Leader", "Fighter", "Fighter", "Fighter" },
			new[] { "Squad Leader", "Bomber", "Bomber" }));
		// One group per opposition slot: the defender, then up to three attackers.
		Engine.RegisterScene ("Scenario - Eliminate 2", () => {
			BuildEliminate (true,
				new[] { "Squad Leader", "Fighter", "Fighter" }, new[] { "Wing Leader", "Fighter", "Bomber" },
				new[] { "Squad Leader", "Fighter", "Fighter" }, new[] { "Wing Leader", "Fighter", "Fighter" });
			AddEliminate2Extras ();
		});
		Engine.RegisterScene ("Scenario - Eliminate 2 Bandits", () => BuildEliminate (true,
			new[] { "Wing Leader", "Bomber", "Bomber" }, new[] { "Squad Leader", "Fighter", "Fighter" },
			new[] { "Wing Leader", "Fighter", "Fighter" }, new[] { "Squad Leader", "Fighter", "Bomber" }));
	}

	// More objects for the Eliminate 2 scene (shield generator, scenery), built after the rest by
	// the file that writes them; without one, nothing.
	static partial void AddEliminate2Extras ();

	// An Eliminate scene: player at the origin facing +z, camera, one enemy group per list of ship
	// kinds (up to four; ObjectiveEliminateHostilesSpawned when spawned), then the HUD and
	// GameController with the objective. The groups lie 300 ahead and on, over 200 apart, so no
	// ship finds a leader in another group (EnemyAI.maxSearchDis is 100); each patrols round its
	// centre. Names: "Group <g> <kind>", numbered when a kind repeats in the group.
	public static GameController BuildEliminate (bool spawned, params string[][] groups) {
		GameObject hud = new GameObject ("HUD", typeof(RectTransform));
		GameObject player = BuildPlayer (hud.transform, Vector3.zero);
		BuildCamera (player);
		System.Collections.Generic.Dictionary<string, GameObject> prefabs = new System.Collections.Generic.Dictionary<string, GameObject> ();
		GameObject[][] ships = new GameObject[groups.Length][];
		for (int g = 0; g < groups.Length; g++) {
			Vector3 centre = new Vector3 ((g % 2 == 0 ? -1 : 1) * 150 * g, 0, 300 + 150 * g);
			ships[g] = new GameObject[groups[g].Length];
			for (int i = 0; i < groups[g].Length; i++) {
				string kind = groups[g][i];
				if (!prefabs.ContainsKey (kind))
					prefabs[kind] = BuildEnemyPrefab (kind, kind == "Bomber" ? BuildChargePrefab () : BuildLaserPrefab ());
				GameObject ship = Object.Instantiate (prefabs[kind], centre + new Vector3 (12 * i, 6 * (i % 3), -8 * i), Quaternion.identity);
				int number = 0, count = 0;
				for (int k = 0; k < groups[g].Length; k++)
					if (groups[g][k] == kind) {
						count++;
						if (k <= i)
							number++;
					}
				ship.name = "Group " + (g + 1) + " " + kind + (count > 1 ? " " + number : "");
				ship.GetComponent<EnemyAI> ().moveTarget = centre;
				ships[g][i] = ship;
			}
		}
		// Off to the sides: a mine that goes with whatever touches it (DestroyByContact), and a drone
		// that leaves once its rays find the Player near (Tracking).
		GameObject mine = new GameObject ("Mine");
		mine.transform.position = new Vector3 (-200, 0, 0);
		BoxCollider mineCollider = mine.AddComponent<BoxCollider> ();
		mineCollider.isTrigger = true;
		mineCollider.size = new Vector3 (6, 6, 6);
		DestroyByContact contact = mine.AddComponent<DestroyByContact> ();
		contact.explosion = contact.playerExplosion = BuildEffectPrefab ("Mine Explosion");
		GameObject drone = new GameObject ("Drone");
		drone.transform.position = new Vector3 (200, 0, 0);
		Tracking tracking = drone.AddComponent<Tracking> ();
		tracking.trackTag = "Player";
		tracking.distance = 40;
		GameController controller = BuildMissionHud (hud.transform);
		AbstractObjective objective;
		if (spawned) {
			ObjectiveEliminateHostilesSpawned o = controller.gameObject.AddComponent<ObjectiveEliminateHostilesSpawned> ();
			o.group1 = Group (ships, 0); o.group2 = Group (ships, 1); o.group3 = Group (ships, 2); o.group4 = Group (ships, 3);
			objective = o;
		} else {
			ObjectiveEliminateHostiles o = controller.gameObject.AddComponent<ObjectiveEliminateHostiles> ();
			o.group1 = Group (ships, 0); o.group2 = Group (ships, 1); o.group3 = Group (ships, 2); o.group4 = Group (ships, 3);
			objective = o;
		}
		objective.objectiveName = "Eliminate Hostiles";
		objective.objectiveDescription = "Destroy every hostile group in the system";
		objective.objectiveImage = BuildMarkerPrefab ("Group Marker");
		objective.borderColor = Color.white;
		objective.innerColor = Color.red;
		controller.objectives = new[] { objective };
		return controller;
	}

	static GameObject[] Group (GameObject[][] ships, int g) {
		return g < ships.Length ? ships[g] : new GameObject[0];
	}

	// The "Player": PlayerController (guns, heat sinks, targeting), ApplyForces with thrusters 0-16
	// (a location with a ParticleSystem, a force point along its push), Health, Rigidbody, collider,
	// AudioSource; its heat sink gauges and the HealthController bars go under hud.
	public static GameObject BuildPlayer (Transform hud, Vector3 position) {
		GameObject player = new GameObject ("Player");
		player.tag = "Player";
		player.transform.position = position;
		Rigidbody body = player.AddComponent<Rigidbody> ();
		body.useGravity = false;
		body.angularDrag = 4;
		player.AddComponent<BoxCollider> ().size = new Vector3 (4, 1.5f, 6);
		player.AddComponent<AudioSource> ();
		Health health = player.AddComponent<Health> ();
		health.maxHealth = 100;
		health.maxShield = 50;
		health.shieldRechargeDelay = 3;
		health.shieldRechargeRate = 10;
		health.deathExplosion = BuildEffectPrefab ("Explosion");

		ApplyForces forces = player.AddComponent<ApplyForces> ();
		forces.target = body;
		// Location and push of each thruster, in the order PlayerController's index sets use:
		// 0 main drive, 1-2 nose down/up, 3-6 wings (roll), 7-10 tail down/up, 11-12 brakes,
		// 13-16 nose/tail sideways (yaw). Turning sets push as couples, so they only turn the ship.
		Vector3[,] layout = {
			{ new Vector3 (0, 0, -3), Vector3.forward }, { new Vector3 (0, 0, 3), Vector3.down * 2 }, { new Vector3 (0, 0, 3), Vector3.up * 2 },
			{ new Vector3 (-2, 0, 0), Vector3.up }, { new Vector3 (-2, 0, 0), Vector3.down }, { new Vector3 (2, 0, 0), Vector3.down }, { new Vector3 (2, 0, 0), Vector3.up },
			{ new Vector3 (-1, 0, -3), Vector3.down }, { new Vector3 (1, 0, -3), Vector3.down }, { new Vector3 (-1, 0, -3), Vector3.up }, { new Vector3 (1, 0, -3), Vector3.up },
			{ new Vector3 (-1, 0, 3), Vector3.back }, { new Vector3 (1, 0, 3), Vector3.back },
			{ new Vector3 (0, 0, 3), Vector3.left }, { new Vector3 (0, 0, 3), Vector3.right }, { new Vector3 (0, 0, -3), Vector3.left }, { new Vector3 (0, 0, -3), Vector3.right } };
		forces.thrusters = new ApplyForces.Thruster[layout.GetLength (0)];
		for (int i = 0; i < forces.thrusters.Length; i++) {
			GameObject location = Child (player.transform, "Thruster " + i, layout[i, 0]);
			ParticleSystem plume = location.AddComponent<ParticleSystem> ();
			plume.startLifetime = 0.5f;
			plume.startSize = 1;
			plume.startColor = Color.white;
			forces.thrusters[i] = new ApplyForces.Thruster { location = location.transform, force = Child (location.transform, "Force", layout[i, 1]).transform };
		}

		PlayerController controller = player.AddComponent<PlayerController> ();
		controller.acceleration = 20;
		controller.deceleration = 20;
		controller.maxSpeed = 60;
		controller.turnSpeed = 1;
		controller.fireRate = 0.08f;
		controller.throttleChangeSpeed = 2;
		controller.thrusters = forces;
		controller.shot = BuildShotPrefab ();
		controller.shotSpawnLeft = Child (player.transform, "Shot Spawn Left", new Vector3 (-1.5f, 0, 4)).transform;
		controller.shotSpawnRight = Child (player.transform, "Shot Spawn Right", new Vector3 (1.5f, 0, 4)).transform;
		controller.stableColor = new Color (0, 1, 0, 1);
		controller.overheatingColor = new Color (1, 0, 0, 1);
		controller.targetingPrefab = BuildTargetingPrefab ();
		controller.targetResetTime = 1;
		controller.targetRange = 400;

		GameObject sinks = Child (hud, "Heat Sinks", Vector3.zero);
		controller.heatSinkBorder = sinks.AddComponent<Image> ();
		controller.heatSink1 = Child (sinks.transform, "Heat Sink 1", Vector3.zero).AddComponent<RawImage> ();
		controller.heatSink1Border = Child (sinks.transform, "Heat Sink 1 Border", Vector3.zero).AddComponent<Image> ();
		controller.heatSink2 = Child (sinks.transform, "Heat Sink 2", Vector3.zero).AddComponent<RawImage> ();
		controller.heatSink2Border = Child (sinks.transform, "Heat Sink 2 Border", Vector3.zero).AddComponent<Image> ();
		controller.heatSink3 = Child (sinks.transform, "Heat Sink 3", Vector3.zero).AddComponent<RawImage> ();
		controller.heatSink3Border = Child (sinks.transform, "Heat Sink 3 Border", Vector3.zero).AddComponent<Image> ();
		foreach (Image border in sinks.GetComponentsInChildren<Image> ())
			border.color = controller.stableColor;

		GameObject bars = Child (hud, "Health Bars", Vector3.zero);
		HealthController healthBars = bars.AddComponent<HealthController> ();
		healthBars.healthBar = Child (bars.transform, "Health Bar", Vector3.zero).AddComponent<RawImage> ();
		healthBars.shieldBar = Child (bars.transform, "Shield Bar", Vector3.zero).AddComponent<RawImage> ();
		healthBars.rechargeBar = Child (bars.transform, "Recharge Bar", Vector3.zero).AddComponent<RawImage> ();
		return player;
	}

	// The camera rig following target (CameraController) and its child "Main Camera" (tag
	// "MainCamera": Camera, CameraCollider, the Skybox GameController sets to the system's).
	public static GameObject BuildCamera (GameObject target) {
		GameObject rig = new GameObject ("Camera Rig");
		rig.transform.position = target.transform.position;
		CameraController follow = rig.AddComponent<CameraController> ();
		follow.target = target;
		follow.smoothing = 5;
		GameObject cam = Child (rig.transform, "Main Camera", new Vector3 (0, 3, -12));
		cam.tag = "MainCamera";
		follow.cam = cam.AddComponent<Camera> ();
		cam.AddComponent<Skybox> ();
		CameraCollider offset = cam.AddComponent<CameraCollider> ();
		offset.defaultPosition = new Vector3 (0, 3, -12);
		offset.defaultRotation = new Vector3 (5, 0, 0);
		offset.delta = 5;
		return cam;
	}

	// The mission HUD under hud: the texts, target indicator and objective panel of the
	// GameController (tag "GameController", child of hud, which also holds "Leave System": Text
	// and Slider with a fill Image). Create it after the enemies; the caller adds objectives.
	public static GameController BuildMissionHud (Transform hud) {
		GameObject leave = Child (hud, "Leave System", Vector3.zero);
		leave.AddComponent<LeaveSystem> ().holdTime = 2;
		Child (leave.transform, "Leave Text", Vector3.zero).AddComponent<Text> ().text = "Hold Tab to leave the system";
		Slider slider = Child (leave.transform, "Leave Slider", Vector3.zero).AddComponent<Slider> ();
		GameObject fill = Child (slider.transform, "Fill", Vector3.zero);
		fill.AddComponent<Image> ();
		slider.fillRect = fill.GetComponent<RectTransform> ();

		GameObject go = Child (hud, "Game Controller", Vector3.zero);
		go.tag = "GameController";
		GameController controller = go.AddComponent<GameController> ();
		controller.sceneClamp = 2000;
		controller.indicatorWait = 0.5f;
		controller.messageTime = 2;
		controller.velocityText = Child (hud, "Velocity", Vector3.zero).AddComponent<Text> ();
		controller.targetIndicator = Child (hud, "Target Indicator", Vector3.zero).AddComponent<Image> ();
		controller.targetIndicator.enabled = false;
		controller.objectiveBorder = Child (hud, "Objective Border", Vector3.zero).AddComponent<Image> ();
		controller.objectiveCompletion = Child (hud, "Objective Completion", Vector3.zero).AddComponent<RawImage> ();
		controller.completionText = Child (hud, "Completion", Vector3.zero).AddComponent<Text> ();
		controller.objectiveName = Child (hud, "Objective Name", Vector3.zero).AddComponent<Text> ();
		controller.objectiveDescription = Child (hud, "Objective Description", Vector3.zero).AddComponent<Text> ();
		controller.objHintText = Child (hud, "Objective Hint", Vector3.zero).AddComponent<Text> ();
		controller.objHintText.text = "Press [Back] to show or hide the objectives";
		controller.messageText = Child (hud, "Message", Vector3.zero).AddComponent<Text> ();
		controller.objectives = new AbstractObjective[0];
		return controller;
	}

	// An enemy ship prefab tagged "Enemy" of the given kind: "Fighter" / "Bomber" (rank 1),
	// "Squad Leader" (rank 2, commanded formations), "Wing Leader" (rank 2, V formations),
	// "Commander" (rank 3). EnemyAI with its behaviours, EnemyController with its space trigger
	// and faction indicator, Health, Shooting firing laser, Rigidbody, collider.
	public static GameObject BuildEnemyPrefab (string kind, GameObject laser) {
		GameObject ship = Engine.Prefab (new GameObject (kind));
		ship.tag = "Enemy";
		Rigidbody body = ship.AddComponent<Rigidbody> ();
		body.useGravity = false;
		ship.AddComponent<BoxCollider> ().size = new Vector3 (10, 4, 12);
		BoxCollider space = ship.AddComponent<BoxCollider> ();
		space.isTrigger = true;
		space.size = new Vector3 (20, 20, 20);

		bool leader = kind.Contains ("Leader") || kind == "Commander";
		Health health = ship.AddComponent<Health> ();
		health.maxHealth = leader ? 60 : 30;
		health.maxShield = leader ? 30 : 10;
		health.shieldRechargeDelay = 4;
		health.shieldRechargeRate = 5;
		health.deathExplosion = BuildEffectPrefab ("Explosion");

		EnemyAI ai = ship.AddComponent<EnemyAI> ();
		ai.rank = kind == "Commander" ? 3 : leader ? 2 : 1;
		ai.maxMinions = kind == "Commander" ? 2 : leader ? 4 : 0;
		ai.defaultMinions = new GameObject[0];
		BasicPatrol patrol = ship.AddComponent<BasicPatrol> ();
		patrol.patrolSpeed = 20;
		patrol.patrolRadius = 40;
		ai.patrolAI = patrol;
		ai.attackAI = ship.AddComponent<BasicAttack> ();
		ai.circleAI = ship.AddComponent<BasicCircle> ();
		ai.retreatAI = ship.AddComponent<BasicRetreat> ();
		if (kind == "Squad Leader") {
			CommandedMinionPatrol patrolling = ship.AddComponent<CommandedMinionPatrol> ();
			patrolling.minionAI = ship.AddComponent<BasicPatrol> ();
			((BasicPatrol)patrolling.minionAI).patrolSpeed = 20;
			((BasicPatrol)patrolling.minionAI).patrolRadius = 25;
			CommandedMinionAttack attacking = ship.AddComponent<CommandedMinionAttack> ();
			attacking.minionAI = ai.attackAI;
			ai.minionPatrolAI = patrolling;
			ai.minionAttackAI = attacking;
		} else if (leader) {
			ai.minionPatrolAI = ship.AddComponent<BasicMinion1> ();
			ai.minionAttackAI = ship.AddComponent<BasicMinion2> ();
		}
		if (leader) {
			ai.minionCircleAI = ship.AddComponent<BasicMinion2> ();
			ai.minionRetreatAI = ship.AddComponent<BasicMinion1> ();
		}

		EnemyController controller = ship.AddComponent<EnemyController> ();
		controller.spaceTrigger = space;
		controller.indicatorPrefab = BuildMarkerPrefab ("Indicator");
		controller.speed = kind == "Bomber" ? 18 : 25;
		controller.turnSpeed = 3;

		Shooting guns = ship.AddComponent<Shooting> ();
		guns.laser = laser;
		guns.shotSpawn = new[] { Child (ship.transform, "Gun Left", new Vector3 (-1, 0, 4)).transform, Child (ship.transform, "Gun Right", new Vector3 (1, 0, 4)).transform };
		guns.gunsPerShot = kind == "Bomber" ? 1 : 2;
		guns.shotsPerInterval = kind == "Bomber" ? 1 : 3;
		guns.intervalWait = kind == "Bomber" ? 3 : 1.5f;
		guns.shotWait = 0.2f;
		guns.attackDistance = kind == "Bomber" ? 60 : 120;
		return ship;
	}

	// The player's shot: OnCollide (hitTag "EnemyBolt", a tag only triggers wear, so it hurts
	// enemies by the faction rule alone), Mover, trigger collider, Rigidbody.
	public static GameObject BuildShotPrefab () {
		return BuildBoltPrefab ("Player Shot", "EnemyBolt", 10, 200);
	}

	// An enemy laser bolt (tag "EnemyBolt"): hurts the Player and ships of other factions.
	public static GameObject BuildLaserPrefab () {
		GameObject bolt = BuildBoltPrefab ("Laser", "Player", 5, 150);
		bolt.tag = "EnemyBolt";
		return bolt;
	}

	// A slow proximity charge: DetonateOnProximity explodes it on the first Player or ship of
	// another faction within its distance.
	public static GameObject BuildChargePrefab () {
		GameObject charge = BuildBoltPrefab ("Proximity Charge", "Player", 20, 40);
		charge.tag = "EnemyBolt";
		charge.GetComponent<DestroyByTime> ().lifetime = 10;
		DetonateOnProximity detonate = charge.AddComponent<DetonateOnProximity> ();
		detonate.explosion = BuildEffectPrefab ("Explosion");
		detonate.hitTag = "Player";
		detonate.damageMult = 1.5f;
		detonate.distance = 15;
		detonate.force = 50;
		return charge;
	}

	static GameObject BuildBoltPrefab (string name, string hitTag, float damage, float speed) {
		GameObject bolt = Engine.Prefab (new GameObject (name));
		bolt.AddComponent<Rigidbody> ().useGravity = false;
		BoxCollider box = bolt.AddComponent<BoxCollider> ();
		box.isTrigger = true;
		box.size = new Vector3 (0.5f, 0.5f, 2);
		OnCollide hit = bolt.AddComponent<OnCollide> ();
		hit.sparks = BuildEffectPrefab ("Sparks");
		hit.hitTag = hitTag;
		hit.damage = damage;
		hit.destroyOnContact = true;
		bolt.AddComponent<Mover> ().speed = speed;
		bolt.AddComponent<DestroyByTime> ().lifetime = 3;
		return bolt;
	}

	// The targeting canvas put on the target: TargetCanvasController with its target and lead marker.
	public static GameObject BuildTargetingPrefab () {
		GameObject canvas = Engine.Prefab (new GameObject ("Targeting Canvas", typeof(RectTransform)));
		TargetCanvasController controller = canvas.AddComponent<TargetCanvasController> ();
		controller.targetingObject = Child (canvas.transform, "Target", Vector3.zero);
		controller.aimingObject = Child (canvas.transform, "Aim", Vector3.zero);
		return canvas;
	}

	// A marker (ship indicator, group marker): child Images "Outside" (border) and "Inside" (colour).
	public static GameObject BuildMarkerPrefab (string name) {
		GameObject marker = Engine.Prefab (new GameObject (name, typeof(RectTransform)));
		Child (marker.transform, "Outside", Vector3.zero).AddComponent<Image> ();
		Child (marker.transform, "Inside", Vector3.zero).AddComponent<Image> ();
		return marker;
	}

	// A blank effect (sparks, explosion) that removes itself.
	public static GameObject BuildEffectPrefab (string name) {
		GameObject effect = Engine.Prefab (new GameObject (name));
		effect.AddComponent<DestroyByTime> ().lifetime = 2;
		return effect;
	}
}
