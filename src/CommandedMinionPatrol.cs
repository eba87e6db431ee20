/*
 * While the leader patrols, slots 0–3 orbit this object, each in its own phase. When the leader
 * attacks, the first slot whose earlier slots are all null is switched to Attack on the leader's
 * target and holds its position for that call. Later slots keep patrolling until every earlier
 * slot is gone. Any index outside 0–3 gets a point 100 units ahead of this object.
 */
using UnityEngine;
using System.Collections;

public class CommandedMinionPatrol : AbstractedMinion {
	public AbstractedPatrol minionAI;

	public override Vector3 GetMinionTarget(GameObject minion, ArrayList minions, float disFromLeader) {
		switch (minions.IndexOf(minion)) {
			case 0:
				// Slot 0 has no earlier slots, so only the leader's mode matters here.
				if (GetComponent<EnemyAI>().GetAIType() == EnemyAI.AIType.Attack) {
					minion.GetComponent<EnemyAI>().SetAIType(EnemyAI.AIType.Attack, GetComponent<EnemyAI>().GetAttackTarget());
					return minion.transform.position;
				}
				return GetPatrolVector(minion, 0);
			case 1:
				if (minions[0] == null && GetComponent<EnemyAI>().GetAIType() == EnemyAI.AIType.Attack) {
					minion.GetComponent<EnemyAI>().SetAIType(EnemyAI.AIType.Attack, GetComponent<EnemyAI>().GetAttackTarget());
					return minion.transform.position;
				}
				else {
					return GetPatrolVector(minion, 1);
				}
			case 2:
				if (minions[0] == null && minions[1] == null && GetComponent<EnemyAI>().GetAIType() == EnemyAI.AIType.Attack) {
					minion.GetComponent<EnemyAI>().SetAIType(EnemyAI.AIType.Attack, GetComponent<EnemyAI>().GetAttackTarget());
					return minion.transform.position;
				}
				else {
					return GetPatrolVector(minion, 2);
				}
			case 3:
				if (minions[0] == null && minions[1] == null && minions[2] == null && GetComponent<EnemyAI>().GetAIType() == EnemyAI.AIType.Attack) {
					minion.GetComponent<EnemyAI>().SetAIType(EnemyAI.AIType.Attack, GetComponent<EnemyAI>().GetAttackTarget());
					return minion.transform.position;
				}
				else {
					return GetPatrolVector(minion, 3);
				}
			default:
				return transform.position + transform.forward * 100;
		}
	}

	Vector3 GetPatrolVector(GameObject minion, int slot) {
		// Sets the following flag on this object's own EnemyAI, not on the minion's.
		GetComponent<EnemyAI>().FollowingLeader(true);
		switch (slot) {
			case 0:
				// A null leader makes the patrol behaviour orbit this object's position rather
				// than defer to a leader. Theta offsets π and 0 put slots 0 and 1 on opposite
				// sides of a flat circle; π/2 and 3π/2 put slots 2 and 3 a quarter turn off, with
				// a Z wobble from patrolPhi 1.
				return minionAI.GetPatrolTarget(null, minion.GetComponent<EnemyAI>(), transform.position, 0, Mathf.PI);
			case 1:
				return minionAI.GetPatrolTarget(null, minion.GetComponent<EnemyAI>(), transform.position, 0, 0);
			case 2:
				return minionAI.GetPatrolTarget(null, minion.GetComponent<EnemyAI>(), transform.position, 1, Mathf.PI / 2);
			case 3:
				return minionAI.GetPatrolTarget(null, minion.GetComponent<EnemyAI>(), transform.position, 1, 3 * Mathf.PI / 2);
			default:
				return minionAI.GetPatrolTarget(null, minion.GetComponent<EnemyAI>(), transform.position, 0, Mathf.PI);
		}
	}
}
