/*
 * Once SetEnemy supplies a target, each frame places the aiming marker ahead of the enemy along
 * its velocity. It turns the GameController indicator toward the enemy when the enemy lies more
 * than indicatorAngle degrees off the camera's forward, and deactivates the indicator otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetCanvasController : MonoBehaviour {
	public GameObject targetingObject;
	public GameObject aimingObject;
	GameObject enemy;
	GameObject player;
	GameController controller;
	public float mod = 0.01f;
	public float indicatorAngle = 30;
	
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag ("Player");
		controller = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController>();
	}
	
	// Update is called once per frame
	void Update () {
		if(enemy != null) {
			Vector3 enemyVelocity = enemy.GetComponent<Rigidbody>().velocity;
			float distance = Vector3.Distance(enemy.transform.position, player.transform.position);
			// The lead grows with distance from the player: velocity 10, distance 200 and mod 0.01
			// place the marker 20 units ahead.
			aimingObject.transform.position = enemy.transform.position + enemyVelocity * distance * mod;
			// Rebuilding localPosition from a Vector2 zeroes local z, keeping the marker on the
			// canvas plane.
			aimingObject.transform.localPosition = new Vector2 (aimingObject.transform.localPosition.x, aimingObject.transform.localPosition.y);
			
			Transform camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponentInChildren<Transform>();
			Vector3 forward = camera.forward;
			Vector3 enemyVec = (enemy.transform.position - camera.position);
			// Removing the forward part leaves the enemy's direction across the view.
			Vector3 enemyVecProj = Vector3.ProjectOnPlane(enemyVec, forward);
			
			Debug.DrawRay(camera.position, forward, Color.green);
			Debug.DrawRay(camera.position, enemyVec, Color.green);
			Debug.DrawRay(camera.position, enemyVecProj, Color.green);
			
			float angle = Vector3.Angle(forward, enemyVec);
			if(angle > indicatorAngle) {
				
				Quaternion upToEnemy = Quaternion.FromToRotation(camera.up, enemyVecProj);
				// Only the roll about the view axis is kept for the indicator.
				Quaternion toEnemy = Quaternion.Euler(new Vector3(0, 0, upToEnemy.eulerAngles.z));
				
				controller.SetIndicatorRotation(toEnemy);
			} else {
				controller.DeactivateIndicator();
			}
		}
	}
	
	public void SetEnemy(GameObject newEnemy) {
		enemy = newEnemy;
	}
}
