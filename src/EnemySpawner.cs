/*
 * Runs one coroutine. After half the minimum delay it places a shield generator spawnDistance
 * along world forward. Each wave then spawns one enemy2 and four enemy1 ships above the generator,
 * each turned toward the player, with a random wait between waves. When the waves run out it polls
 * once a second until the generator's controller is dead, then activates the button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemySpawner : MonoBehaviour {
	public GameObject enemy1;
	public GameObject enemy2;
	public GameObject shieldGenerator;

	public float spawnDelayMin;
	public float spawnDelayMax;

	public float waves;

	public float spawnDistance;

	public GameObject button;

	private GameObject player;

	private ArrayList enemies;

	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
		enemies = new ArrayList();
		// The string form looks up the coroutine by name, so it must keep matching the Spawner
		// method.
		StartCoroutine("Spawner");
	}

	void Update () {
	
	}

	IEnumerator Spawner() {
		yield return new WaitForSeconds(spawnDelayMin / 2);

		Vector3 spawnPoint = Vector3.forward * spawnDistance;

		EnemyController shield = (Instantiate(shieldGenerator, spawnPoint, shieldGenerator.transform.rotation) as GameObject).GetComponent<EnemyController>();

		// The post-decrement runs once per whole unit above 0: waves 3 gives three waves, and 2.5
		// also gives three (2.5, 1.5 and 0.5 pass).
		while (waves-- > 0) {
			spawnPoint = shield.transform.position + Vector3.up * 100;
			// The rotation turns the prefab's own forward axis onto the direction to the player.
			Quaternion spawnRotation = Quaternion.FromToRotation(enemy2.transform.forward, player.transform.position - spawnPoint);
			enemies.Add(Instantiate(enemy2, spawnPoint, spawnRotation));

			// Random.Range with ints excludes the maximum, so this ship sits 31 to 45 units above
			// the generator.
			spawnPoint = shield.transform.position + Vector3.up * 60 + Vector3.down * Random.Range(15, 30);
			spawnRotation = Quaternion.FromToRotation(enemy1.transform.forward, player.transform.position - spawnPoint);
			enemies.Add(Instantiate(enemy1, spawnPoint, spawnRotation));

			// This one sits 85 to 99 units above; the next two sit 80 and 90 up, offset 15 to 29
			// units right and left.
			spawnPoint = shield.transform.position + Vector3.up * 70 + Vector3.up * Random.Range(15, 30);
			spawnRotation = Quaternion.FromToRotation(enemy1.transform.forward, player.transform.position - spawnPoint);
			enemies.Add(Instantiate(enemy1, spawnPoint, spawnRotation));

			spawnPoint = shield.transform.position + Vector3.up * 80 + Vector3.right * Random.Range(15, 30);
			spawnRotation = Quaternion.FromToRotation(enemy1.transform.forward, player.transform.position - spawnPoint);
			enemies.Add(Instantiate(enemy1, spawnPoint, spawnRotation));

			spawnPoint = shield.transform.position + Vector3.up * 90 + Vector3.left * Random.Range(15, 30);
			spawnRotation = Quaternion.FromToRotation(enemy1.transform.forward, player.transform.position - spawnPoint);
			enemies.Add(Instantiate(enemy1, spawnPoint, spawnRotation));

			yield return new WaitForSeconds(Random.Range(spawnDelayMin, spawnDelayMax));
		}

		// isDead is set by Death before the object is destroyed.
		while (!shield.isDead) {
			yield return new WaitForSeconds(1);
		}

		button.SetActive(true);
	}
}
