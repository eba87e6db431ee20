using System.Linq;
using UnityEngine;
using Xunit;

// "Scenario - Escort", the shield generator of "Scenario - Eliminate 2 Bandits" and the scenery
// scripts, as the host builds them, driven by typed commands.
public class EscortTests {

	static Transform[] Children (string name) {
		return GameObject.Find (name).transform.Cast<Transform> ().ToArray ();
	}

	// The indices of the asteroid groups shown (inactive ones are not found).
	static int[] Shown () {
		return Enumerable.Range (0, 9).Where (i => GameObject.Find ("Asteroid Group " + i) != null).ToArray ();
	}

	[Fact]
	public void AsteroidFieldFillsItsGroupsApartAndShowsTheFourNearestAsThePlayerMoves () {
		TestWorld.Start ("Scenario - Escort");
		TestWorld.Run ("wait 0.1");
		Assert.Equal (new[] { 0, 3, 4, 6 }, Shown ());
		foreach (int g in Shown ()) {
			Transform group = GameObject.Find ("Asteroid Group " + g).transform;
			Vector3[] at = Children (group.name).Select (t => t.position).Concat (new[] { group.position }).ToArray ();
			Assert.Equal (7, at.Length);
			for (int i = 0; i < at.Length; i++)
				for (int j = i + 1; j < at.Length; j++)
					Assert.True (Vector3.Distance (at[i], at[j]) >= 40);
		}
		GameObject.FindWithTag ("Player").transform.position = new Vector3 (700, -600, 1400);
		TestWorld.Run ("wait 0.1");
		Assert.Equal (new[] { 4, 5, 7, 8 }, Shown ());
	}

	[Fact]
	public void TravelLaneFillsFromStartToEndAndWarpsEachMoverBackToTheStart () {
		TestWorld.Start ("Scenario - Escort");
		float[] z = Children ("Travel Lane Group").Select (t => t.position.z).ToArray ();
		Assert.Equal (-800, z[0]);
		for (int i = 1; i < z.Length; i++)
			Assert.InRange (z[i] - z[i - 1], 100, 200);
		Assert.InRange (z.Last (), 800, 1000);   // the last one at least distance.y short of the end
		Assert.All (Children ("Travel Lane Group"), t => Assert.Equal (new Vector3 (-900, 200, t.position.z), t.position));
		TestWorld.Run ("wait 12");
		float[] later = Children ("Travel Lane Group").Select (t => t.position.z).ToArray ();
		Assert.True (later.Last () < z.Last ());   // the leader reached the end and came round again
		Assert.All (later, p => Assert.InRange (p, -800, 1200 - 20));
	}

	[Fact]
	public void PropsTumbleRampUpScrollFireAndGoWhenTheyLeaveOrExpire () {
		TestWorld.Start ("Scenario - Escort");
		Rigidbody[] freighters = Children ("Travel Lane Group").Select (t => t.GetComponent<Rigidbody> ()).ToArray ();
		Transform background = GameObject.Find ("Background").transform;
		TestWorld.Run ("wait 0.48");
		Assert.All (freighters, f => Assert.Equal (Vector3.zero, f.velocity));   // paused
		Assert.Null (GameObject.Find ("Sentry Shot(Clone)"));
		float scrolled = background.position.z;
		Assert.InRange (scrolled, 17, 18);

		TestWorld.Run ("wait 0.04");   // the sentry fires after its delay of 0.5 s
		GameObject first = GameObject.Find ("Sentry Shot(Clone)");
		Assert.NotNull (first);
		Assert.True (GameObject.Find ("Sentry").GetComponent<AudioSource> ().isPlaying);
		TestWorld.Run ("wait 1");
		Assert.All (freighters, f => Assert.Equal (40, f.velocity.magnitude, 3));
		Assert.True (first.GetComponent<Rigidbody> ().velocity == new Vector3 (40, 0, 0));
		foreach (Rigidbody rock in GameObject.Find ("Asteroid Group 3").GetComponentsInChildren<Rigidbody> ()) {
			float tumble = rock.GetComponent<RandomRotator> () != null ? 0.5f : 1;
			Assert.InRange (rock.angularVelocity.magnitude, 0.001f, tumble);
			Assert.NotEqual (Quaternion.identity, rock.rotation);
		}

		TestWorld.Run ("wait 0.5");   // t = 2.02: the first shot left the sentry's range at x 660
		Assert.True (first == null);
		Assert.InRange (GameObject.Find ("Sentry Shot(Clone)").transform.position.x, 603, 604);   // fired at t = 2.0
		Assert.InRange (background.position.z, 9, 10.2f);
		TestWorld.Run ("wait 2.2");
		Assert.True (background.position.z > 10);   // it jumped back by a tile

		// The player's shots fly 600 in their 3 s; from the edge of the clamp they leave the
		// play area after 110.
		GameObject player = GameObject.FindWithTag ("Player");
		player.transform.position = new Vector3 (0, 0, 1990);
		TestWorld.Run ("button Fire1 0.1");
		GameObject edgeShot = GameObject.Find ("Player Shot(Clone)");
		Assert.NotNull (edgeShot);
		TestWorld.Run ("wait 0.8");
		Assert.True (edgeShot == null);
		player.transform.position = new Vector3 (0, 0, -50);
		TestWorld.Run ("button Fire1 0.1", "wait 2.7");
		Assert.NotNull (GameObject.Find ("Player Shot(Clone)"));
		TestWorld.Run ("wait 0.4");
		Assert.Null (GameObject.Find ("Player Shot(Clone)"));
	}
}
