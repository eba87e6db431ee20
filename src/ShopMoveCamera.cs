/*
 * Steps the camera through lookDirs on the schedule in waitTimes. At every step it eases rotation
 * and position toward the new target, with speeds that ramp up again from zero.
 */
using UnityEngine;

public class ShopMoveCamera : MonoBehaviour {

	public Transform cam;
	public float rotSpeed;
	public float movSpeed;
	public float lerpSpeed;
	public Transform[] lookDirs;
	public float[] waitTimes;
	int index;
	float curWait;
	bool done = false;
	float rot;
	float mov;

	void Start () {
		index = 0;
		curWait = waitTimes[index];
	}
	
	void Update () {
		if(!done) {
			curWait -= Time.deltaTime;
			if(curWait <= 0) {
				index++;
				rot = 0;
				mov = 0;
				if(index < waitTimes.Length) {
					curWait = waitTimes[index];
				} else {
					done = true;
				}
			}
		}
		if(index > 0) {
			if(rot < rotSpeed) {
				rot += Time.deltaTime * lerpSpeed;
			}
			if(mov < movSpeed) {
				mov += Time.deltaTime * lerpSpeed;
			}
			// When the schedule finishes, index equals waitTimes.Length, so lookDirs needs one
			// more entry than waitTimes.
			cam.rotation = Quaternion.RotateTowards(cam.rotation, lookDirs[index].rotation, Time.deltaTime * rot);
			cam.position = Vector3.Lerp (cam.position, lookDirs[index].position, Time.deltaTime * mov);
		}
	}
}
