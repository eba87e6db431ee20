/*
 * Turns the player toward each lookDirs entry in turn, moving to the next after each waitTimes
 * duration, at lookSpeed degrees per second.
 */
using UnityEngine;

public class ShopMovePlayer : MonoBehaviour {

	public Transform player;
	public float lookSpeed;
	public Transform[] lookDirs;
	public float[] waitTimes;
	int index;
	float curWait;
	bool done = false;

	void Start () {
		index = 0;
		curWait = waitTimes[index];
	}
	
	void Update () {
		if(!done) {
			curWait -= Time.deltaTime;
			if(curWait <= 0) {
				index++;
				if(index < waitTimes.Length) {
					curWait = waitTimes[index];
				} else {
					done = true;
				}
			}
		}
		// ShopFade destroys this player at the end of its fade, and this check then stops the
		// rotation.
		if(player != null) {
			player.rotation = Quaternion.RotateTowards(player.rotation, 
			                                                  Quaternion.LookRotation(lookDirs[index].forward, lookDirs[index].up), 
			                                                  Time.deltaTime * lookSpeed);
		}
	}
}
