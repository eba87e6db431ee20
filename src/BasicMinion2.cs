/*
 * Places up to four minions in a flat V relative to this object. Slots 0 and 1 sit disFromLeader
 * right and left and half that behind; slots 2 and 3 sit twice as far out and a full disFromLeader
 * behind. Any other index gets a point 10 units behind.
 */
using UnityEngine;
using System.Collections;

public class BasicMinion2 : AbstractedMinion {
	public override Vector3 GetMinionTarget(GameObject minion, ArrayList minions, float disFromLeader) {
		switch(minions.IndexOf(minion)) {
			case 0:
				return transform.position + transform.right * disFromLeader - transform.forward * disFromLeader / 2f;
			case 1:
				return transform.position - transform.right * disFromLeader - transform.forward * disFromLeader / 2f;
			case 2:
				return transform.position + transform.right * disFromLeader * 2 - transform.forward * disFromLeader;
			case 3:
				return transform.position - transform.right * disFromLeader * 2 - transform.forward * disFromLeader;
		}

		return transform.position - transform.forward * 10;
	}
}
