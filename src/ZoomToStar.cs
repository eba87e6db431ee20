/*
 * Moves the main camera between its starting view and a close-up of one star. A click, Zoom or
 * Unzoom sets the direction and starts the Zooming coroutine. For its one second, Update eases the
 * camera position, field of view, sector colours and border alpha toward the target while the UI
 * panels are hidden. Then the coroutine snaps everything to exact end values and shows the panels
 * again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ZoomToStar : MonoBehaviour {

	public GameObject star;
	public Animator anim;
	public float zDistance = -10;
	public float defaultFOV = 60, zoomedFOV;
	public EnterSystem systemCanvas;

	Camera cam;
	Vector3 defaultPos;
	bool zoomed = false, zooming = false;
	float lerpAmount = 5;
	AudioSource audioIn, audioOut;

	void Start () {
		cam = Camera.main;
		defaultPos = cam.transform.position;
		if (GameManager.instance != null) {
			// A child source named "Zoom In" plays on zooming in; any other child source becomes
			// the zoom-out sound, and the last one found wins.
			foreach (AudioSource a in GameManager.instance.GetComponentsInChildren<AudioSource>()) {
				if (a.name.Equals ("Zoom In")) {
					audioIn = a;
				} else {
					audioOut = a;
				}
			}
		}
	}

	void Update () {
		if (zooming) {
			int i = 0;
			if (zoomed) {
				cam.transform.position = Vector3.Lerp (cam.transform.position, star.transform.position + Vector3.forward * zDistance, lerpAmount * Time.deltaTime);
				// The field of view closes a fraction of its remaining gap each frame, clamped
				// between zoomedFOV and defaultFOV.
				cam.fieldOfView = Mathf.Clamp (cam.fieldOfView - lerpAmount * Time.deltaTime * (cam.fieldOfView - zoomedFOV), zoomedFOV, defaultFOV);
				foreach (Image sector in GameManager.instance.sectors) {
					sector.color = Color.Lerp (sector.color, GameManager.instance.sectorColorsA [i], lerpAmount * Time.deltaTime);
					i++;
				}
				GameManager.instance.border.color = Color.Lerp (GameManager.instance.border.color, new Color (1, 1, 1, 0), lerpAmount * Time.deltaTime);
			} else {
				cam.transform.position = Vector3.Lerp (cam.transform.position, defaultPos, lerpAmount * Time.deltaTime);
				cam.fieldOfView = Mathf.Clamp (cam.fieldOfView + lerpAmount * Time.deltaTime * (defaultFOV - cam.fieldOfView), zoomedFOV, defaultFOV);
				foreach (Image sector in GameManager.instance.sectors) {
					sector.color = Color.Lerp (sector.color, GameManager.instance.sectorColors [i], lerpAmount * Time.deltaTime);
					i++;
				}
				GameManager.instance.border.color = Color.Lerp (GameManager.instance.border.color, new Color (1, 1, 1, 1), lerpAmount * Time.deltaTime);
			}
		}
	}

	public void Buttoned () {
		// Clicks are ignored while a menu is open or a zoom is running. Zooming in needs the
		// camera exactly at its start position, which the coroutine's final snap restores.
		if (GameManager.instance.IsMenuClosed () && !zooming) {
			if (zoomed) {
				anim.SetTrigger ("Click");
				// SendMessageUpwards calls the named method on this object and its parents.
				SendMessageUpwards ("StopLookingAtSystem");
				zoomed = false;
				zooming = true;
				audioOut.Play ();
				StartCoroutine ("Zooming");
			} else if (cam.transform.position.Equals (defaultPos)) {
				anim.SetTrigger ("Click");
				SendMessageUpwards ("LookAtSystem");
				zoomed = true;
				zooming = true;
				audioIn.Play ();
				StartCoroutine ("Zooming");
			}
		}
	}

	public void Zoom () {
		zoomed = true;
		zooming = true;
		audioIn.Play ();
		StartCoroutine ("Zooming");
	}

	public void Unzoom () {
		zoomed = false;
		zooming = true;
		audioOut.Play ();
		StartCoroutine ("Zooming");
	}

	IEnumerator Zooming () {
		foreach (GameObject panel in GameManager.instance.GetUIPanels()) {
			panel.SetActive (false);
		}
		yield return new WaitForSeconds (1f);
		foreach (GameObject panel in GameManager.instance.GetUIPanels()) {
			panel.SetActive (true);
		}
		zooming = false;
		if (zoomed) {
			// Snapping removes what the easing leaves over, since easing never exactly reaches its
			// target.
			cam.transform.position = star.transform.position + Vector3.forward * zDistance;
			cam.fieldOfView = zoomedFOV;
			int i = 0;
			foreach (Image sector in GameManager.instance.sectors) {
				sector.color = GameManager.instance.sectorColorsA [i];
				i++;
			}
			GameManager.instance.border.color = new Color (1, 1, 1, 0);
		} else {
			cam.transform.position = defaultPos;
			cam.fieldOfView = defaultFOV;
			int i = 0;
			foreach (Image sector in GameManager.instance.sectors) {
				sector.color = GameManager.instance.sectorColors [i];
				i++;
			}
			GameManager.instance.border.color = new Color (1, 1, 1, 1);
		}
	}

}
