/*
 * Fills a 3D grid of cells, spaced width units apart and centred on startPos, with numAsteroids
 * random asteroid prefabs under one group object per cell. Every frame it then keeps only the
 * renderNum groups nearest the player active. Placement uses rejection sampling: a candidate
 * inside a cube of half-size currentSpawnRadius is kept only if nothing already in the group lies
 * within objectRadius. After failedMax rejections the cube grows by spawnRadius.
 */
using UnityEngine;
using System.Collections;

public class AsteroidSpawner : MonoBehaviour {
	public GameObject[] asteroids;
	public Vector3 startPos;
	public Vector3 dim;
	public int numAsteroids;
	public int spawnRadius;

	public float objectRadius;

	public float renderNum;

	private GameObject player;

	private GameObject[] spawnedAsteroids;

	private int failedAttempts;
	private int failedMax = 100;

	private int currentSpawnRadius;
	private int width = 700;

	private Vector3 pos;

	void Start () {
		int index = 0;
		player = GameObject.FindGameObjectWithTag("Player");

		// One slot per cell; dim (2,2,2) gives 8 groups.
		spawnedAsteroids = new GameObject[(int) (dim.x * dim.y * dim.z)];

		currentSpawnRadius = spawnRadius;
		// Centres the grid on startPos: with dim.x 3 and width 700, cells sit at -700, 0 and +700
		// along x.
		pos.x = startPos.x - ((dim.x - 1f) * width) / 2f;
		for (int x = 0; x < dim.x; x++) {
			pos.y = startPos.y - ((dim.y - 1f) * width) / 2f;
			for (int y = 0; y < dim.y; y++) {
				pos.z = startPos.z - ((dim.z - 1f) * width) / 2f;
				for (int z = 0; z < dim.z; z++) {
					GameObject group = new GameObject();
					group.transform.position = pos;
					group.name = "Asteroid Group " + index;

					for (int i = 0; i < numAsteroids; i++) {
						bool canSpawn = false;
						Vector3 position = Vector3.zero;

						while (!canSpawn) {
							// The rejection count carries over between asteroids of the same cell
							// until the cell is done, so the cube only ever grows within a cell.
							if (failedAttempts >= failedMax) {
								failedAttempts = 0;
								currentSpawnRadius += spawnRadius;
							}

							canSpawn = true;

							position = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * currentSpawnRadius + pos;

							if (canSpawn) {
								// The group is still active here, and its own transform at the
								// cell centre is included, so candidates within objectRadius of
								// the centre are rejected too.
								foreach (Transform otherGO in group.GetComponentsInChildren<Transform>()) {
									if (otherGO != null && Vector3.Distance(otherGO.position, position) < objectRadius) {
										canSpawn = false;
										break;
									}
								}
							}

							if (!canSpawn)
								failedAttempts++;
						}

						GameObject obj = Instantiate(asteroids[Random.Range(0, asteroids.Length)], position, Quaternion.identity) as GameObject;
						obj.transform.SetParent(group.transform);
					}

					spawnedAsteroids[index++] = group;

					// Each new cell starts again from the base radius.
					failedAttempts = 0;
					currentSpawnRadius = spawnRadius;
					pos.z += width;
					// Groups start hidden; the first Update chooses which ones to show.
					group.SetActive(false);
				}
				pos.y += width;
			}
			pos.x += width;
		}
	}

	void Update () {
		// Insertion sort by distance to the player: each group goes before the first one farther
		// away, otherwise at the end. Distances 5, 3, 8 end up as [3, 5, 8].
		ArrayList distance = new ArrayList();
		Vector3 playerPos = player.transform.position;

		foreach (GameObject go in spawnedAsteroids) {
			float dis = Vector3.Distance(go.transform.position, playerPos);

			int i = 0;
			for (; i < distance.Count; i++) {
				if (Vector3.Distance((distance[i] as GameObject).transform.position, playerPos) > dis) {
					distance.Insert(i, go);
					break;
				}
			}

			if (i == distance.Count) {
				distance.Add(go);
			}
		}

		int index = 0;
		// renderNum is a float, so 2.5 activates three groups (indices 0, 1 and 2 are below 2.5).
		for (; index < renderNum && index < distance.Count; index++) {
			(distance[index] as GameObject).SetActive(true);
		}

		for (; index < distance.Count; index++) {
			(distance[index] as GameObject).SetActive(false);
		}
	}
}
