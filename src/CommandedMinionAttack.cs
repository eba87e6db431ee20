/*
 * Attack formation where only the first surviving minion among slots 0–3 attacks. A later slot
 * whose earlier slots are not all null is switched back to Patrol and told to hold its current
 * position. Slot 0, and any index outside 0–3, always attacks.
 */
using UnityEngine;
using System.Collections;

public class CommandedMinionAttack : AbstractedMinion {
	public AbstractedAttack minionAI;

	public override Vector3 GetMinionTarget(GameObject minion, ArrayList minions, float disFromLeader) {
		switch (minions.IndexOf(minion)) {
			case 0:
				return GetAttackVector(minion);
			case 1:
				if (minions[0] == null) {
					return GetAttackVector(minion);
				}
				else {
					minion.GetComponent<EnemyAI>().SetAIType(EnemyAI.AIType.Patrol);
					return minion.transform.position;
				}
			case 2:
				if (minions[0] == null && minions[1] == null) {
					return GetAttackVector(minion);
				}
				else {
					minion.GetComponent<EnemyAI>().SetAIType(EnemyAI.AIType.Patrol);
					return minion.transform.position;
				}
			case 3:
				if (minions[0] == null && minions[1] == null && minions[2] == null) {
					return GetAttackVector(minion);
				}
				else {
					minion.GetComponent<EnemyAI>().SetAIType(EnemyAI.AIType.Patrol);
					return minion.transform.position;
				}
			default:
				return GetAttackVector(minion);
		}
	}

	/// <summary>
	/// Runs the attack behaviour with a null leader so the minion steers on its own, using this
	/// object's own GetTarget point as the backup.
	/// </summary>
	Vector3 GetAttackVector(GameObject minion) {
		return minionAI.GetAttackTarget(null, minion.GetComponent<EnemyAI>(), GetComponent<EnemyAI>().GetTarget());
	}
}
