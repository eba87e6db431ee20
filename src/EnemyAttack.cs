/*
 * Two interchangeable ways for an enemy in attack mode to pick where to steer. With a leader, both
 * ask the leader's EnemyAI for a minion target. Without one, both head for the backup target, and
 * BasicAttack also switches to circling once near it.
 */
using UnityEngine;

public abstract class AbstractedAttack : MonoBehaviour {
	public abstract Vector3 GetAttackTarget (GameObject leader, EnemyAI ai, Vector3 backupTarget);
}

public class BasicAttack : AbstractedAttack {

	public override Vector3 GetAttackTarget (GameObject leader, EnemyAI ai, Vector3 backupTarget) {
		if (leader == null) {
			ai.FollowingLeader (false);
			// Within 50 units of the backup target, the basic strategy hands over to circle mode,
			// passing a null leader.
			if (Vector3.Distance (backupTarget, ai.transform.position) < 50) {
				ai.SetAIType (EnemyAI.AIType.Circle, null);
			}
			return backupTarget;
		} else {
			ai.FollowingLeader (true);
			return leader.GetComponent<EnemyAI> ().MinionsTarget (gameObject);
		}
	}
}

public class PassiveAttack : AbstractedAttack {
	public override Vector3 GetAttackTarget (GameObject leader, EnemyAI ai, Vector3 backupTarget) {
		if (leader == null) {
			ai.FollowingLeader (false);
			return backupTarget;
		} else {
			ai.FollowingLeader (true);
			return leader.GetComponent<EnemyAI> ().MinionsTarget (gameObject);
		}
	}
}
