/*
 * Plays the shop intro once beginWait runs out: cam zooms from fovStart toward fovEnd while a
 * white overlay fades away, a pause of fadeWaitTime follows, and the overlay then fades to black.
 * The fade field steps 0 to 4 through these stages. Stage 3 swaps to secondCam and the shop panel,
 * and destroys the player held by ShopMovePlayer on this GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopFade : MonoBehaviour {

	public Camera cam;
	public Camera secondCam;
	public RawImage screen;
	public GameObject sun;
	public GameObject shopPanel;
	public float beginWait;
	public float fovStart;
	public float fovEnd;
	public float fovTime;
	public float fadeInTime;
	public float fadeOutTime;
	public float fadeWaitTime;
	float timer;
	int fade = 0;

	void Start () {
		timer = fadeWaitTime;
		fade = 0;
		cam.fieldOfView = fovStart;
		screen.enabled = true;
		shopPanel.SetActive (false);
	}
	
	void Update () {
		beginWait = Mathf.Clamp (beginWait - Time.deltaTime, 0, beginWait);

		if(beginWait == 0) {
			if(cam.fieldOfView > fovEnd) {
				// Example: fovStart 60, fovEnd 40 and fovTime 0.5 change the view by -10 degrees
				// per second, so it reaches 40 in two seconds.
				cam.fieldOfView = cam.fieldOfView + Time.deltaTime * fovTime * (fovEnd - fovStart);
			} else {
				cam.fieldOfView = fovEnd;
			}
			if(fade == 0) {
				screen.color = new Color(1,1,1,screen.color.a - Time.deltaTime * fadeInTime);
				if(screen.color.a <= 0) {
					fade++;
				}
			} else if(fade == 1) {
				timer -= Time.deltaTime;
				if(timer <= 0) {
					fade++;
				}
			} else if(fade == 2) {
				screen.color = new Color(0,0,0,screen.color.a + Time.deltaTime * fadeOutTime);
				if(screen.color.a >= 1) {
					fade++;
				}
			} else if(fade == 3) {
				shopPanel.SetActive(true);
				secondCam.enabled = true;
				cam.GetComponent<AudioListener>().enabled = false;
				secondCam.GetComponent<AudioListener>().enabled = true;
				cam.enabled = false;
				screen.enabled = false;
				Destroy(GetComponent<ShopMovePlayer>().player.gameObject);
				fade++;
			}
		}
	}
}
