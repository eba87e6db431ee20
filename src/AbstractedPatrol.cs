/*
 * Base for patrol behaviours that return the point a ship should steer toward.
 */
using UnityEngine;

public abstract class AbstractedPatrol : MonoBehaviour {
	public abstract Vector3 GetPatrolTarget(GameObject leader, EnemyAI ai, Vector3 backupTarget, float patrolPhi, float thetaOffset);
}
