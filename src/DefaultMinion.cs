/*
 * Lets each minion run its own behaviour for its current mode with a null leader, so it steers as
 * if leaderless. The list and distance are not used. For patrol, attack and retreat, the minion's
 * own GetTarget result serves as the backup point.
 */
using UnityEngine;
using System.Collections;

public class DefaultMinion : AbstractedMinion {
	public override Vector3 GetMinionTarget(GameObject minion, ArrayList minions, float disFromLeader) {
		EnemyAI minionAI = minion.GetComponent<EnemyAI>();

		switch (minionAI.GetAIType()) {
			case EnemyAI.AIType.Patrol:
				return minionAI.patrolAI.GetPatrolTarget(null, minionAI, minionAI.GetTarget(), 0, 0);
			case EnemyAI.AIType.Attack:
				return minionAI.attackAI.GetAttackTarget(null, minionAI, minionAI.GetTarget());
			case EnemyAI.AIType.Circle:
				return minionAI.circleAI.GetCircleTarget(null, minionAI);
			case EnemyAI.AIType.Retreat:
				return minionAI.retreatAI.GetRetreatTarget(null, minionAI, minionAI.GetTarget());
		}

		// Reached only for a mode value outside the four enum members; the minion holds still.
		return minion.transform.position;
	}
}
