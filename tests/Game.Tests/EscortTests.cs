using System.Linq;
using UnityEngine;
using Xunit;

// "Scenario - Escort", the shield generator of "Scenario - Eliminate 2" and the scenery
// scripts, as the host builds them, driven by typed commands.
public class EscortTests {

	static Transform[] Children (string name) {
		return GameObject.Find (name).transform.Cast<Transform> ().ToArray ();
	}

	// The indices of the asteroid groups shown (inactive ones are not found).
	static int[] Shown () {
		return Enumerable.Range (0, 9).Where (i => GameObject.Find ("Asteroid Group " + i) != null).ToArray ();
	}

	static GameManager GM { get { return GameManager.instance; } }

	// The Galaxy's first system (not a shop) in the given situation.
	static GameManager.Star System (string situation) {
		return GM.stars.First (s => s.significance != GameManager.Significance.Shop && GM.GetStarSituation (s) == situation);
	}

	static GameObject Transport { get { return GameObject.Find ("Transport(Clone)"); } }

	[Fact]
	public void EscortRunsTransportsToTheStationAndBackWhileWavesComeThenVictoryTakesTheSystem () {
		TestWorld.Start ("Galaxy");
		TestWorld.Run ("wait 1");
		GameManager.Star system = System ("bandits0");
		Random.InitState (1);   // the 30% draw goes to the escort
		string screen = TestWorld.Run ("call GameManager EnterSystem " + system.designation, "wait 0.2", "screen");
		Assert.Equal ("Scenario - Escort", Engine.LoadedScene);
		Assert.Contains ("Message: New Transport Arriving\n", screen);
		Assert.Contains ("Completion: 0/2\n", screen);
		TestWorld.Run ("wait 2.7");
		Assert.Null (Transport);
		TestWorld.Run ("wait 0.3");
		Assert.InRange (Transport.transform.position.z, -100, -90);   // at "Escort Safe", flying 30/s
		TestWorld.Run ("wait 5.2");
		Assert.True (Vector3.Distance (Transport.transform.position, new Vector3 (0, 30, 50)) < 1);
		Assert.InRange (Vector3.Angle (Transport.transform.forward, Vector3.forward), 0, 10);   // faced the station, now turning back
		TestWorld.Run ("wait 14.5");
		Assert.True (Vector3.Distance (Transport.transform.position, new Vector3 (0, 30, 50)) < 1);
		TestWorld.Run ("wait 1");
		Assert.InRange (Transport.transform.position.z, 20, 48);   // held 15 s, now flying back
		Assert.InRange (Vector3.Angle (Transport.transform.forward, Vector3.back), 0, 30);   // turning to face the safe point
		TestWorld.Run ("wait 4.7");
		Assert.Null (Transport);
		Assert.Contains ("Completion: 1/2\n", TestWorld.Run ("button Back", "screen"));   // the panel hid itself

		screen = TestWorld.Run ("wait 2", "screen");   // 30 s in: the first attack wave
		Assert.Contains ("Message: Hostiles approaching\n", screen);
		EnemyAI[] wave = Object.FindObjectsOfType<EnemyAI> ();
		Assert.Equal (3, wave.Length);
		Assert.All (wave, ai => Assert.Equal (new Vector3 (0, 0, -50), ai.moveTarget));   // where the player is
		Assert.Contains ("Message: New Transport Arriving\n", TestWorld.Run ("wait 3", "screen"));   // 5 s after the run
		screen = TestWorld.Run ("wait 28", "screen");
		Assert.Contains ("Completion: 2/2\n", screen);
		Assert.Contains ("Objective Name: Victory\n", screen);
		Assert.Equal (6, Object.FindObjectsOfType<EnemyAI> ().Length);   // the second wave at 60 s

		TestWorld.Run ("key Tab 2.1", "wait 0.1");
		Assert.Equal ("Galaxy", Engine.LoadedScene);
		Assert.Equal (GameManager.Owner.Neutral, system.owner);
	}

	[Fact]
	public void ShieldGeneratorSendsWavesAboveItAndOnceShotDownItsButtonTakesTheSystem () {
		TestWorld.Start ("Galaxy");
		TestWorld.Run ("wait 1");
		GameManager.Star system = System ("faction1");
		TestWorld.Run ("call GameManager EnterSystem " + system.designation, "wait 0.2");
		Assert.Equal ("Scenario - Eliminate 2", Engine.LoadedScene);
		GameObject generator;   // frame by frame to its spawn, before the ships turn
		while ((generator = GameObject.Find ("Shield Generator(Clone)")) == null && Time.time < 10)
			TestWorld.Run ("wait 0.02");
		Assert.Equal (new Vector3 (0, 0, 150), generator.transform.position);
		GameObject[] wave = Object.FindObjectsOfType<EnemyAI> ().Where (ai => ai.name.EndsWith ("(Clone)") && ai.gameObject != generator).Select (ai => ai.gameObject).ToArray ();
		Assert.Equal (new[] { "Fighter(Clone)", "Fighter(Clone)", "Fighter(Clone)", "Fighter(Clone)", "Squad Leader(Clone)" }, wave.Select (w => w.name).OrderBy (n => n));
		Assert.Equal (new Vector3 (0, 100, 150), wave.Single (w => w.name.StartsWith ("Squad")).transform.position);
		Assert.All (wave, w => Assert.InRange (w.transform.position.y, 30, 100));
		Assert.All (wave, w => Assert.True (Vector3.Angle (w.transform.forward, -w.transform.position) < 0.1f));   // toward the player at the origin

		TestWorld.Run ("wait 4.9");   // the next wave 5-8 s later
		Assert.Equal (6, Object.FindObjectsOfType<EnemyAI> ().Count (ai => ai.name.EndsWith ("(Clone)")));
		TestWorld.Run ("wait 3.2");
		Assert.Equal (11, Object.FindObjectsOfType<EnemyAI> ().Count (ai => ai.name.EndsWith ("(Clone)")));
		TestWorld.Run ("wait 9");   // past the last wait: it polls the live generator each second
		Assert.Null (GameObject.Find ("Take System"));

		TestWorld.Run ("button Fire1 3", "wait 0.5");
		Assert.True (generator == null);
		Assert.NotNull (GameObject.Find ("Generator Explosion(Clone)"));
		TestWorld.Run ("wait 3");
		Assert.Null (GameObject.Find ("Generator Explosion(Clone)"));
		Assert.Contains ("Take System Text: Take the system", TestWorld.Run ("screen"));

		Assert.Contains ("Report Title: Victory", TestWorld.Run ("call Take System Buttoned", "wait 0.1", "screen"));
		Assert.Equal ("Galaxy", Engine.LoadedScene);
		TestWorld.Run ("call CloseReport CarnageReportClosed", "wait 16");
		Assert.Equal (GameManager.Owner.Neutral, system.owner);
		Assert.Equal (GameManager.Owner.Neutral, system.star.GetComponent<StarController> ().currentOwner);
	}

	[Fact]
	public void BackDuringTheOpeningFadeStopsItSoTheObjectivesStayWhenShownAgain () {
		TestWorld.Start ("Scenario - Escort");
		Assert.DoesNotContain ("Objective Name", TestWorld.Run ("wait 5", "button Back", "screen"));   // shown 4 s, then fading
		Assert.Contains ("Objective Name: Escort", TestWorld.Run ("wait 0.1", "button Back", "wait 5", "screen"));
		Assert.Equal (1, GameObject.Find ("Objective Name").GetComponent<UnityEngine.UI.Text> ().color.a);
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
