/*
 * Places up to four minions in a cross relative to this object: slots 0 and 1 above and below,
 * slots 2 and 3 to the right and left. Each sits disFromLeader out and half that behind. Any other
 * index, including -1 for a minion not in the list, gets a point 10 units behind.
 */
using UnityEngine;
using System.Collections;

public class BasicMinion1 : AbstractedMinion {
	public override Vector3 GetMinionTarget(GameObject minion, ArrayList minions, float disFromLeader) {
		switch(minions.IndexOf(minion)) {
			case 0:
				return transform.position + transform.up * disFromLeader - transform.forward * disFromLeader / 2f;
			case 1:
				return transform.position - transform.up * disFromLeader - transform.forward * disFromLeader / 2f;
			case 2:
				return transform.position + transform.right * disFromLeader - transform.forward * disFromLeader / 2f;
			case 3:
				return transform.position - transform.right * disFromLeader - transform.forward * disFromLeader / 2f;
		}

		return transform.position - transform.forward * 10;
	}
}
