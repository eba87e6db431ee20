/*
 * Without a leader, BasicCircle flies through three waypoints that make a rectangle with the spot
 * where the loop began, then puts the AI back into attack mode. With a leader it follows the
 * leader's minion target instead.
 */
using UnityEngine;

public abstract class AbstractedCircle : MonoBehaviour {

	public abstract Vector3 GetCircleTarget (GameObject leader, EnemyAI ai);
}

public class BasicCircle : AbstractedCircle {
	public float radius = 25;

	Vector3 circlePoint;
	Vector3 circleForward, circleRight;
	int point, dir;
	float resetTimer;

	public override Vector3 GetCircleTarget (GameObject leader, EnemyAI ai) {
		if (leader == null) {
			ai.FollowingLeader (false);
			resetTimer += Time.deltaTime;
			if (point == 0) {
				dir = Random.Range (0f, 1f) > 0.5f ? 1 : -1;
				circlePoint = transform.position;
				circleForward = transform.forward;
				circleRight = transform.right;
				point = 1;
				resetTimer = 0;
			}
			// The loop ends once waypoint 3 is reached or after 10 seconds. Setting point back to
			// 0 makes the next call start a fresh loop.
			if (point == 4 || resetTimer > 10) {
				resetTimer = 0;
				point = 0;
				ai.SetAIType (EnemyAI.AIType.Attack, null);
			}
			Vector3 target = circlePoint;
			switch (point) {
			case 1:
				// With radius 25 and dir 1, waypoint 1 is 50 units to the right and waypoint 2
				// adds 75 units behind.
				target += circleRight * radius * dir * 2f;
				break;
			case 2:
				target += circleRight * radius * dir * 2f + circleForward * radius * -3;
				break;
			case 3:
				target += circleForward * radius * -3;
				break;
			}
			if (Vector3.Distance (target, transform.position) < 20 && point != 0) {
				point++;
			}
			return target;
		} else {
			ai.FollowingLeader (true);
			return leader.GetComponent<EnemyAI> ().MinionsTarget (gameObject);
		}
	}
}
