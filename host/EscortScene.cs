using UnityEngine;
using UnityEngine.UI;

// "Scenario - Escort" (ObjectiveEscort), and the helpers that put the shield generator
// (EnemySpawner) and the scenery scripts into a mission scene. The player, camera, HUD and enemy
// prefabs come from the mission helpers (MissionScenes.cs).
public static partial class Scenes {

	static partial void RegisterEscort () { Engine.RegisterScene ("Scenario - Escort", BuildEscort); }

	// Transports appear at "Escort Safe", fly 150 (5 s) to "Escort Wait" by the "Station", hold and
	// fly back; a Grey attack wave of three starts some 1100 from the player. The player is off the
	// origin: the wave's EnemyAI takes a zero moveTarget as none.
	static void BuildEscort () {
		GameObject hud = new GameObject ("HUD", typeof(RectTransform));
		BuildCamera (BuildPlayer (hud.transform, new Vector3 (0, 0, -50)));
		AddScenery ();
		GameObject laser = BuildLaserPrefab ();
		GameObject fighter = BuildEnemyPrefab ("Fighter", laser);
		GameObject transport = Engine.Prefab (new GameObject ("Transport"));
		transport.AddComponent<Rigidbody> ().useGravity = false;

		GameController controller = BuildMissionHud (hud.transform);
		ObjectiveEscort escort = controller.gameObject.AddComponent<ObjectiveEscort> ();
		escort.objectiveName = "Escort";
		escort.objectiveDescription = "Guard the transports on their runs to the station";
		escort.escortTarget = transport;
		escort.escortSafe = new GameObject ("Escort Safe");
		escort.escortSafe.transform.position = new Vector3 (0, 30, -100);
		escort.escortWait = new GameObject ("Escort Wait");
		escort.escortWait.transform.position = new Vector3 (0, 30, 50);
		escort.defendTarget = new GameObject ("Station");
		escort.defendTarget.transform.position = new Vector3 (0, 30, 80);
		escort.attackGroup = new[] { BuildEnemyPrefab ("Wing Leader", laser), fighter, fighter };
		escort.attackPositions = new[] { new Vector3 (700, 100, 850), new Vector3 (715, 100, 840), new Vector3 (685, 106, 840) };
		escort.numEscorts = 2;
		controller.objectives = new AbstractObjective[] { escort };
	}

	// "Scenario - Eliminate 2" (a faction system under attack) gets both.
	static partial void AddEliminate2Extras () {
		AddShieldGenerator (GameObject.Find ("HUD").transform);
		AddScenery ();
	}

	// EnemySpawner ("Enemy Spawner"): the "Shield Generator" appears 150 ahead after 2.5 s, two waves
	// (a "Squad Leader" and four "Fighter"s) come 5-8 s apart; once it is destroyed (and the last
	// wait is over) the button "Take System" under hud (wired to GameController.Buttoned) shows.
	public static void AddShieldGenerator (Transform hud) {
		GameObject generator = Engine.Prefab (new GameObject ("Shield Generator"));
		generator.tag = "Enemy";
		Rigidbody body = generator.AddComponent<Rigidbody> ();
		body.useGravity = false;
		body.isKinematic = true;
		generator.AddComponent<BoxCollider> ().size = new Vector3 (30, 30, 30);
		Health health = generator.AddComponent<Health> ();
		health.maxHealth = 100;
		health.maxShield = 50;
		health.shieldRechargeDelay = 5;
		health.shieldRechargeRate = 10;
		health.deathExplosion = Engine.Prefab (new GameObject ("Generator Explosion"));
		health.deathExplosion.AddComponent<Done_DestroyByTime> ().lifetime = 3;
		// It stands still (speed 0; kinematic, so trigger volumes it sits in do not push it through
		// EnemyController.OnTriggerStay), follows no leader (rank 100) and takes no minions.
		EnemyAI ai = generator.AddComponent<EnemyAI> ();
		ai.rank = 100;
		ai.defaultMinions = new GameObject[0];
		ai.patrolAI = generator.AddComponent<BasicPatrol> ();
		ai.attackAI = generator.AddComponent<PassiveAttack> ();
		generator.AddComponent<EnemyController> ().speed = 0;

		GameObject button = Child (hud, "Take System", Vector3.zero);
		button.AddComponent<Button> ();
		button.AddComponent<TakeSystemButton> ().controller = hud.GetComponentInChildren<GameController> ();
		Child (button.transform, "Take System Text", Vector3.zero).AddComponent<Text> ().text = "Take the system";
		button.SetActive (false);

		GameObject laser = BuildLaserPrefab ();
		EnemySpawner spawner = new GameObject ("Enemy Spawner").AddComponent<EnemySpawner> ();
		spawner.enemy1 = BuildEnemyPrefab ("Fighter", laser);
		spawner.enemy2 = BuildEnemyPrefab ("Squad Leader", laser);
		spawner.shieldGenerator = generator;
		spawner.spawnDelayMin = 5;
		spawner.spawnDelayMax = 8;
		spawner.waves = 2;
		spawner.spawnDistance = 150;
		spawner.button = button;
	}

	// The button's OnClick listener calls GameController.Buttoned.
	class TakeSystemButton : MonoBehaviour {
		public GameController controller;

		void Buttoned () { controller.Buttoned (); }
	}

	// The scenery around the play area (the origin, scene clamp 2000):
	// - "Asteroid Field": AsteroidSpawner, 3 x 1 x 3 groups 700 apart far below, 4 shown; rocks
	//   tumble by RandomRotator or Done_RandomRotator;
	// - "Travel Lane" from "Lane Start" to "Lane End": "Freighter"s (Mover, 1 s pause) 100-200 apart;
	// - "Boundary": DestroyByBoundary just outside the clamp;
	// - "Sentry": Done_WeaponController firing "Sentry Shot"s (Done_Mover) every 1.5 s, which
	//   Done_DestroyByBoundary removes when they leave "Sentry Range";
	// - "Background": Done_BGScroller.
	public static void AddScenery () {
		GameObject[] rocks = { Engine.Prefab (new GameObject ("Asteroid")), Engine.Prefab (new GameObject ("Tumbling Asteroid")) };
		foreach (GameObject rock in rocks) {
			Rigidbody rockBody = rock.AddComponent<Rigidbody> ();
			rockBody.useGravity = false;
			rockBody.angularDrag = 0;
		}
		rocks[0].AddComponent<RandomRotator> ().tumble = 0.5f;
		rocks[1].AddComponent<Done_RandomRotator> ().tumble = 1;
		AsteroidSpawner field = new GameObject ("Asteroid Field").AddComponent<AsteroidSpawner> ();
		field.asteroids = rocks;
		field.startPos = new Vector3 (0, -600, 700);
		field.dim = new Vector3 (3, 1, 3);
		field.numAsteroids = 6;
		field.spawnRadius = 150;
		field.objectRadius = 40;
		field.renderNum = 4;

		GameObject freighter = Engine.Prefab (new GameObject ("Freighter"));
		freighter.AddComponent<Rigidbody> ().useGravity = false;
		Mover mover = freighter.AddComponent<Mover> ();
		mover.speed = 1;
		mover.pause = 1;
		mover.acceleration = 2;
		TravelLane lane = new GameObject ("Travel Lane").AddComponent<TravelLane> ();
		lane.startPoint = Child (lane.transform, "Lane Start", new Vector3 (-900, 200, -800)).transform;
		lane.endPoint = Child (lane.transform, "Lane End", new Vector3 (-900, 200, 1200)).transform;
		lane.travelingPrefabs = new[] { freighter };
		lane.distance = new Vector2 (100, 200);
		lane.speed = 40;
		lane.warpDis = 20;

		GameObject boundary = new GameObject ("Boundary");
		BoxCollider box = boundary.AddComponent<BoxCollider> ();
		box.isTrigger = true;
		box.size = Vector3.one * 4200;
		boundary.AddComponent<DestroyByBoundary> ();

		GameObject shot = Engine.Prefab (new GameObject ("Sentry Shot"));
		shot.AddComponent<Rigidbody> ().useGravity = false;
		shot.AddComponent<BoxCollider> ().isTrigger = true;
		shot.AddComponent<Done_Mover> ().speed = 40;
		GameObject range = new GameObject ("Sentry Range");
		range.transform.position = new Vector3 (600, 0, 600);
		BoxCollider rangeBox = range.AddComponent<BoxCollider> ();
		rangeBox.isTrigger = true;
		rangeBox.size = Vector3.one * 120;
		range.AddComponent<Done_DestroyByBoundary> ();
		GameObject sentry = Child (range.transform, "Sentry", Vector3.zero);
		sentry.transform.rotation = Quaternion.LookRotation (Vector3.right);
		sentry.AddComponent<AudioSource> ();
		Done_WeaponController weapon = sentry.AddComponent<Done_WeaponController> ();
		weapon.shot = shot;
		weapon.shotSpawn = Child (sentry.transform, "Sentry Muzzle", new Vector3 (0, 0, 3)).transform;
		weapon.fireRate = 1.5f;
		weapon.delay = 0.5f;

		Done_BGScroller background = new GameObject ("Background").AddComponent<Done_BGScroller> ();
		background.transform.position = new Vector3 (0, -1500, 0);
		background.scrollSpeed = -5;
		background.tileSizeZ = 20;
	}
}
