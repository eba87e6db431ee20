/*
 * Leaderless ships head to backupTarget; minions take their leader's MinionsTarget slot. Both are
 * marked as following.
 */
using UnityEngine;

public class BasicRetreat : AbstractedRetreat {
	public override Vector3 GetRetreatTarget(GameObject leader, EnemyAI ai, Vector3 backupTarget) {
		if (leader == null) {
			ai.FollowingLeader(true);
			return backupTarget;
		}
		else {
			ai.FollowingLeader(true);
			return leader.GetComponent<EnemyAI>().MinionsTarget(gameObject);
		}
	}
}
