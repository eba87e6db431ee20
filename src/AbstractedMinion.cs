/*
 * Base for leader scripts that turn a minion's list slot into a target point.
 */
using UnityEngine;
using System.Collections;

public abstract class AbstractedMinion : MonoBehaviour {
	public abstract Vector3 GetMinionTarget(GameObject minion, ArrayList minions, float disFromLeader);
}
