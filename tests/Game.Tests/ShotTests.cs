/*
 * Builds bare objects in a reset Engine and fires moving trigger shots at them to check how
 * OnCollide applies damage to Health. The Shot helper gives each shot a Rigidbody, a trigger
 * BoxCollider, a Mover at speed 50 and an OnCollide that deals 30 damage and is destroyed on
 * contact. Each test runs the Engine for half a second and then reads the target's Health.
 */
using UnityEngine;
using Xunit;

public class ShotTests {

	/// <summary>
	/// Counts Death calls so the test can check the target dies exactly once.
	/// </summary>
	class DeathProbe : MonoBehaviour {
		public int deaths;
		void Death () { deaths++; }
	}

	static GameObject Shot (Vector3 at, GameObject sparks) {
		GameObject shot = new GameObject ("Shot");
		shot.transform.position = at;
		shot.AddComponent<Rigidbody> ();
		shot.AddComponent<BoxCollider> ().isTrigger = true;
		Mover mover = shot.AddComponent<Mover> ();
		// At 50 units per second, a shot from the origin covers 25 units in 0.5 seconds, which
		// reaches targets placed at z = 10.
		mover.speed = 50;
		OnCollide collide = shot.AddComponent<OnCollide> ();
		collide.sparks = sparks;
		collide.hitTag = "";
		collide.damage = 30;
		collide.destroyOnContact = true;
		return shot;
	}

	[Fact]
	public void AShotTakesTheShieldFirstThenTheHealthAndKillsAtZero () {
		Engine.Reset ();
		GameObject explosion = Engine.Prefab (new GameObject ("Explosion"));
		GameObject target = new GameObject ("Target");
		target.transform.position = new Vector3 (0, 0, 10);
		target.AddComponent<BoxCollider> ().size = new Vector3 (4, 4, 4);
		Health health = target.AddComponent<Health> ();
		health.maxShield = 20;
		health.maxHealth = 25;
		// A recharge delay this long, next to the one second the test runs, keeps the shield empty
		// between the two shots.
		health.shieldRechargeDelay = 100;
		health.deathExplosion = explosion;
		DeathProbe probe = target.AddComponent<DeathProbe> ();

		GameObject first = Shot (Vector3.zero, explosion);
		Engine.Run (0.5f);
		Assert.True (first == null);
		// The 30 damage first empties the 20 shield, and the remaining 10 comes off 25 health,
		// leaving 15.
		Assert.Equal (0, health.GetShield ());
		Assert.Equal (15, health.GetHealth ());
		Assert.Equal (0, probe.deaths);

		Shot (Vector3.zero, explosion);
		Engine.Run (0.5f);
		// The second shot takes its full 30 from health, giving -15, and Death is called once.
		Assert.Equal (-15, health.GetHealth ());
		Assert.Equal (1, probe.deaths);
	}

	// With no hitTag a player's shot goes through a trigger and hits scenery that is no ship.
	[Fact]
	public void APlayersShotPassesTriggersAndHitsSceneryThatIsNoShip () {
		Engine.Reset ();
		GameObject sparks = Engine.Prefab (new GameObject ("Sparks"));
		GameObject zone = new GameObject ("Zone");
		zone.transform.position = new Vector3 (0, 0, 5);
		zone.AddComponent<BoxCollider> ().isTrigger = true;
		GameObject rock = new GameObject ("Rock");
		rock.transform.position = new Vector3 (0, 0, 10);
		rock.AddComponent<BoxCollider> ().size = new Vector3 (4, 4, 4);
		Health health = rock.AddComponent<Health> ();
		health.maxHealth = 100;
		GameObject player = new GameObject ("Player");
		player.tag = "Player";

		GameObject shot = Shot (Vector3.zero, sparks);
		// The shot is marked as fired by a Player-tagged object. It passes the trigger zone at z =
		// 5 and is destroyed on the rock, taking 30 of its 100 health.
		shot.GetComponent<OnCollide> ().SetShotFrom (player);
		Engine.Run (0.5f);
		Assert.Equal (70, health.GetHealth ());
		Assert.True (shot == null);
	}
}
