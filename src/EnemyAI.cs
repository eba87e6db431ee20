/*
 * Per-ship AI state: a mode (Patrol, Attack, Circle or Retreat), a target object, an optional
 * leader and a list of minions, turned into a steering point by GetTarget. GetTarget asks this
 * ship's behaviour component for the point. The patrol and retreat behaviours shown hand a
 * minion's request to its leader's MinionsTarget, which passes the minion list to the formation
 * component for that mode. Mode changes cascade from a leader to its live minions, and enemy
 * sightings travel up the leader chain.
 */
using UnityEngine;
using System.Collections;

public class EnemyAI : MonoBehaviour {
	public enum AIType {
		Patrol, Attack, Circle, Retreat
	};

	public AbstractedPatrol patrolAI;
	public AbstractedAttack attackAI;
	public AbstractedCircle circleAI;
	public AbstractedRetreat retreatAI;

	public AbstractedMinion minionPatrolAI;
	public AbstractedMinion minionAttackAI;
	public AbstractedMinion minionCircleAI;
	public AbstractedMinion minionRetreatAI;

	public int maxMinions;
	public GameObject[] defaultMinions;

	public Vector3 moveTarget;

	[HideInInspector]
	public EnemyController controller;

	private GameObject target;
	private GameObject leader;
	/// <summary>
	/// A minion's index here is its formation slot. Dead minions are left as null entries so the
	/// other slots keep their indices.
	/// </summary>
	private ArrayList minions;

	private float aiTimer;
	/// <summary>
	/// Drives the retry of FindLeader every 10 seconds while leaderless.
	/// </summary>
	private float leaderTimer;

	private bool followingLeader;
	/// <summary>
	/// Gates CanGainMinions, so no ship can join this one as a minion until its Start has run.
	/// </summary>
	private bool initilized = false;

	public AIType ai;
	public int rank = 1;
	public float maxSearchDis = 100;
	public float disFromLeader = 20;

	void Start() {
		controller = GetComponent<EnemyController>();

		target = null;
		ai = AIType.Patrol;

		minions = new ArrayList();
		aiTimer = 0f;
		leaderTimer = 0f;

		// Finding a leader runs before the default minions attach, so this ship can be both a
		// minion and a leader. A leader whose Start ran first may have taken this ship already.
		if (leader == null)
			FindLeader();

		if (defaultMinions.Length > 0) {
			minions = new ArrayList();
			// i is advanced to SetLeader's return value, the list count after adding. Three
			// defaults give 1, 2 and 3, and the loop ends. This relies on the list starting empty,
			// which the line above ensures.
			for (int i = 0; i < defaultMinions.Length; i = defaultMinions[i].GetComponent<EnemyAI>().SetLeader(gameObject)) ;
		}

		initilized = true;
	}

	void Update() {
		aiTimer += Time.deltaTime;
		leaderTimer += Time.deltaTime;

		// While leaderless, retries FindLeader every 10 seconds.
		if (leader == null && leaderTimer > 10) {
			leaderTimer = 0;
			FindLeader();
		}
	}

	void FindLeader() {
		// Candidates must share the faction, have a strictly higher rank, have room for minions
		// and be within maxSearchDis. The lowest such rank wins, and ties go to the nearest. For a
		// rank 1 ship with candidates rank 3 at 50, rank 2 at 80 and rank 2 at 60, the result is
		// rank 2 at 60 in any order. Ranks above 100 are never picked.
		float dis = maxSearchDis;
		int maxRank = 100;
		GameObject aLeader = null;
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Enemy")) {
			EnemyAI ai = go.GetComponent<EnemyAI>();
			if (ai != null && ai.controller != null && controller.faction == ai.controller.faction && ai.rank > rank && ai.CanGainMinions() && Vector3.Distance(transform.position, go.transform.position) <= maxSearchDis) {
				if (ai.rank < maxRank) {
					dis = Vector3.Distance(transform.position, go.transform.position);
					aLeader = go;
					maxRank = ai.rank;
				}
				else if (Vector3.Distance(transform.position, go.transform.position) <= dis && ai.rank == maxRank) {
					dis = Vector3.Distance(transform.position, go.transform.position);
					aLeader = go;
				}
			}
		}
		if (aLeader != null)
			SetLeader(aLeader);
	}

	public Vector3 GetTarget() {
		// A lost target drops this ship, and every live minion under it, back to Patrol.
		if (target == null) {
			SetAIType(AIType.Patrol);
		}

		switch (ai) {
			case AIType.Patrol:
				// Patrol centre: the target if one is set, otherwise moveTarget. A zero moveTarget
				// means the ship patrols around its current position.
				return patrolAI.GetPatrolTarget(leader, this, (target != null) ? target.transform.position : (moveTarget == Vector3.zero) ? transform.position : moveTarget, 0, 0);
			case AIType.Attack:
				return attackAI.GetAttackTarget(leader, this, target.transform.position);
			case AIType.Circle:
				return circleAI.GetCircleTarget(leader, this);
			case AIType.Retreat:
				return retreatAI.GetRetreatTarget(leader, this, target.transform.position);
		}

		ai = AIType.Patrol;
		return patrolAI.GetPatrolTarget(leader, this, target.transform.position, 0, 0);
	}

	/// <summary>
	/// Called on the leader. Patrol formations use half of disFromLeader (20 gives 10); other modes
	/// use the full distance.
	/// </summary>
	public Vector3 MinionsTarget(GameObject minion) {
		switch (minion.GetComponent<EnemyAI>().GetAIType()) {
			case AIType.Patrol:
				return minionPatrolAI.GetMinionTarget(minion, minions, disFromLeader / 2f);
			case AIType.Attack:
				return minionAttackAI.GetMinionTarget(minion, minions, disFromLeader);
			case AIType.Circle:
				return minionCircleAI.GetMinionTarget(minion, minions, disFromLeader);
			case AIType.Retreat:
				return minionRetreatAI.GetMinionTarget(minion, minions, disFromLeader);
		}

		// A mode outside the enum resets the minion to Patrol.
		minion.GetComponent<EnemyAI>().SetAIType(AIType.Patrol);
		return minionPatrolAI.GetMinionTarget(minion, minions, disFromLeader);
	}

	/// <summary>
	/// A null newTarget keeps the current target. The call recurses into every non-null minion, so
	/// a whole subtree switches together.
	/// </summary>
	public void SetAIType(AIType type, GameObject newTarget = null) {
		if (newTarget != null) {
			target = newTarget;
		}
		// AddMinion can call this on a minion before the minion's Start has created its list.
		if (minions == null) {
			minions = new ArrayList();
		}

		ai = type;
		foreach (GameObject go in minions) {
			if (go != null)
				go.GetComponent<EnemyAI>().SetAIType(type, newTarget);
		}
	}

	public AIType GetAIType() {
		return ai;
	}

	public GameObject GetAttackTarget() {
		return target;
	}

	public bool CanGainMinions() {
		if (minions == null) {
			minions = new ArrayList();
		}

		// Counts null entries of dead minions too, so dead slots still use up maxMinions.
		return  (initilized && minions.Count < maxMinions) ? true : false;
	}

	/// <summary>
	/// The new minion takes the leader's mode, and takes the target only when attacking. The
	/// returned count drives the default-minion loop in Start.
	/// </summary>
	public int AddMinion(GameObject newMinion) {
		minions.Add(newMinion);
		newMinion.GetComponent<EnemyAI>().SetAIType(ai, (ai == AIType.Attack) ? target : null);
		return minions.Count;
	}

	public bool FollowingLeader() {
		return followingLeader;
	}

	public void FollowingLeader(bool isFollowing) {
		followingLeader = isFollowing;
	}

	/// <summary>
	/// Walks up to the topmost leader, which then switches its whole tree to Attack.
	/// </summary>
	public void InformLeaderOfEnemy(GameObject enemy) {
		if (leader == null) {
			SetAIType(AIType.Attack, enemy);
		}
		else {
			leader.GetComponent<EnemyAI>().InformLeaderOfEnemy(enemy);
		}
	}

	public void AnnounceDeath() {
		if (leader != null) {
			leader.GetComponent<EnemyAI>().AnnounceDeath(gameObject);
		}
	}

	public void AnnounceDeath(GameObject minion) {
		// Sets the entry to null rather than removing it, so the slots of later minions don't
		// shift down.
		minions[minions.IndexOf(minion)] = null;
	}

	public int SetLeader(GameObject newLeader) {
		leader = newLeader;
		// Returns the leader's new minion count.
		return leader.GetComponent<EnemyAI>().AddMinion(gameObject);
	}
}
