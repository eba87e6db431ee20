/*
 * Fills a line between two points with randomly chosen moving prefabs, grouped under a new parent
 * object. Any prefab that gets within warpDis of the end point is moved back to the start, so the
 * lane loops forever.
 */
using UnityEngine;
using System.Collections.Generic;

public class TravelLane : MonoBehaviour {
	public Transform startPoint;
	public Transform endPoint;
	public GameObject[] travelingPrefabs;
	public Vector2 distance;
	public float speed;
	public float warpDis;

	private List<Transform> travelingList;
	private GameObject parent;

	// Use this for initialization
	void Start ()
	{	travelingList = new List<Transform> ();
		// For example, 100 units apart with distance (10, 20) gives 80. Spawning continues until
		// the random gaps add up to more than that, and the do-while places at least one object.
		float dis = Vector3.Distance (startPoint.position, endPoint.position) - distance.y;
		Vector3 startLocation = startPoint.position;
		parent = new GameObject();
		parent.name = name + " Group";

		do
		{
			travelingList.Add((Instantiate(travelingPrefabs[Random.Range(0, travelingPrefabs.Length)], startLocation, Quaternion.LookRotation(endPoint.position - startPoint.position)) as GameObject).transform);
			travelingList[travelingList.Count-1].parent = parent.transform;
			// Each prefab needs a Mover component, and its editor speed is multiplied by this
			// lane's speed.
			travelingList[travelingList.Count - 1].GetComponent<Mover>().speed *= speed;
			float distancedMoved = Random.Range(distance.x, distance.y);
			// Each new spawn point moves toward the end by a random gap between distance.x and
			// distance.y.
			startLocation = Vector3.MoveTowards(startLocation, endPoint.position, distancedMoved);
			dis -= distancedMoved;
		}
		while (dis > 0);
	}
	
	// Update is called once per frame
	void Update ()
	{
		foreach (Transform t in travelingList) 
		{
			if (Vector3.Distance(t.position, endPoint.position) < warpDis)
				t.position = startPoint.position;
		}
	}
}
