/*
 * Firing loop for an enemy. While its AI is attacking a target within attackDistance, it fires
 * bursts from its spawn points in rotation, then waits about intervalWait before checking again.
 */
using UnityEngine;
using System.Collections;

public class Shooting : MonoBehaviour
{
	public GameObject laser;
	public Transform[] shotSpawn;
	public int gunsPerShot;
	public int shotsPerInterval;
	public float intervalWait;
	public float shotWait;
	public float attackDistance;

	private EnemyAI ai;
	private int nextGun;

	void Start ()
	{
		ai = GetComponent<EnemyAI> ();
		nextGun = 0;

		StartCoroutine (StartShooting());
	}

	IEnumerator StartShooting ()
	{
		while (true)
		{

			// Needs an EnemyAI on this object, and a target whenever the AI type is Attack.
			if (ai.GetAIType () == EnemyAI.AIType.Attack && Vector3.Distance(transform.position, ai.GetAttackTarget().transform.position) < attackDistance)
			{
				for (int shots = 0; shots < shotsPerInterval; ++shots)
				{
					for (int gun = 0; gun < gunsPerShot; ++gun)
					{
						GameObject shot = Instantiate(laser, shotSpawn[nextGun].position, shotSpawn[nextGun].rotation) as GameObject;
						shot.GetComponent<OnCollide>().SetShotFrom(gameObject);
						nextGun++;

						// Wrapping around ends the current volley early. With 4 spawn points and
						// gunsPerShot 3, volleys use guns 0 to 2, then only gun 3.
						if (nextGun >= shotSpawn.Length)
						{
							nextGun = 0;
							break;
						}
					}
					yield return new WaitForSeconds(shotWait);
				}
			}
			// Adds up to 10 percent jitter. For example, intervalWait 2 gives a wait between 1.8
			// and 2.2 seconds.
			yield return new WaitForSeconds (intervalWait + Random.Range(-intervalWait*0.1f, intervalWait*0.1f));
		}
	}
}
