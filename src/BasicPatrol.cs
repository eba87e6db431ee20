/*
 * Patrol behaviour: each call looks for the nearest ship of another faction, falling back to the
 * Player-tagged object, and reports it up the leader chain if it is within maxSearchDis. It then
 * returns either the leader's formation slot or, for a leaderless ship, a point orbiting
 * backupTarget. Theta wraps at 2π and phi sweeps back and forth between ±π. The result is a circle
 * in the XY plane whose Z wobbles by patrolPhi times patrolRadius.
 */
using UnityEngine;

public class BasicPatrol : AbstractedPatrol {
	public float patrolSpeed = 1;
	public float patrolRadius;

	private float phiMod = 1;

	/// <summary>
	/// Orbit angles in radians, stored on this component, so every caller using the same instance
	/// reads the same angles.
	/// </summary>
	private float thetaTimer;
	private float phiTimer;
	/// <summary>
	/// Starts at -1 so the first call always advances the timers.
	/// </summary>
	private float timerTime = -1;

	GameObject GetNearestEnemy(EnemyAI ai) {
		GameObject go = null;
		// Only ships strictly closer than maxSearchDis can win.
		float dis = ai.maxSearchDis;
		foreach (GameObject g in GameObject.FindGameObjectsWithTag("Enemy")) {
			if (g.GetComponent<EnemyController>() != null && g.GetComponent<EnemyController>().faction != ai.controller.faction && Vector3.Distance(ai.transform.position, g.transform.position) < dis) {
				go = g;
				dis = Vector3.Distance(ai.transform.position, g.transform.position);
			}
		}

		if (go == null) {
			// The Player fallback can be at any distance; the caller checks the range again.
			go = GameObject.FindGameObjectWithTag("Player");
		}

		return go;
	}

	public override Vector3 GetPatrolTarget(GameObject leader, EnemyAI ai, Vector3 backupTarget, float patrolPhi, float thetaOffset) {
		GameObject aTarget = GetNearestEnemy(ai);
		// This range check is measured from this component's own position, not from ai's.
		if (aTarget != null && Vector3.Distance(transform.position, aTarget.transform.position) <= ai.maxSearchDis) {
			ai.InformLeaderOfEnemy(aTarget);
		}

		if (leader == null) {
			ai.FollowingLeader(true);

			if (patrolRadius != 0 && timerTime != Time.time) {
				// Angular speed equals patrolSpeed divided by radius, which keeps the linear speed
				// at patrolSpeed. A zero radius freezes the orbit. The timers advance once a frame,
				// however many minions a leader's patrol serves.
				thetaTimer += Time.deltaTime * patrolSpeed / patrolRadius;
			}

			if (patrolRadius != 0 && timerTime != Time.time) {
				phiTimer += Time.deltaTime * patrolSpeed * phiMod / patrolRadius;
			}
			timerTime = Time.time;

			if (thetaTimer >= 2*Mathf.PI) {
				thetaTimer = 0;
			}

			// phiTimer is not clamped, so it can overshoot π slightly by one frame's step before
			// it turns back.
			if (phiTimer >= Mathf.PI) {
				phiMod = -1;
			}

			if (phiTimer <= -Mathf.PI) {
				phiMod = 1;
			}

			// With theta, offset and phi all 0, the result is backupTarget + (patrolRadius, 0, 0).
			Vector3 patrolTarget = backupTarget + new Vector3(Mathf.Cos(thetaTimer + thetaOffset), Mathf.Sin(thetaTimer + thetaOffset), Mathf.Sin(phiTimer) * patrolPhi) * patrolRadius;

			return patrolTarget;
		}
		else {
			ai.FollowingLeader(true);
			return leader.GetComponent<EnemyAI>().MinionsTarget(gameObject);
		}
	}
}
