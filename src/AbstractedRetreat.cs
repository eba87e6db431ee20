/*
 * Base for retreat behaviours that return the point a ship should steer toward.
 */
using UnityEngine;

public abstract class AbstractedRetreat : MonoBehaviour {
	public abstract Vector3 GetRetreatTarget(GameObject leader, EnemyAI ai, Vector3 backupTarget);
}
