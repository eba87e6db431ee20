/*
 * Leaving the system by holding Tab. Holding it for holdTime seconds fills a slider; reaching the
 * end reports the mission result to GameManager and loads the Galaxy scene. GameController calls
 * Toggle each frame to decide when the prompt is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaveSystem : MonoBehaviour {
	public float holdTime;
	
	private Text text;
	private Slider slider;
	private float timeHeld;
	private bool toggle = false;

	void Start ()
	{
		text = GetComponentInChildren<Text> ();
		slider = GetComponentInChildren<Slider> ();
		text.gameObject.SetActive (false);
		slider.gameObject.SetActive (false);
		timeHeld = 0;
		toggle = false;
	}

	void Update ()
	{
		if (Input.GetKey(KeyCode.Tab))
		{
			timeHeld += Time.deltaTime;
			// For example, with holdTime 2, holding for 1 second shows 0.5.
			slider.value = timeHeld/holdTime;
			if (timeHeld >= holdTime)
			{
			    slider.fillRect.GetComponent<Image>().color = Color.green;
                // If a GameController exists, success depends on its objectives; without one,
                // leaving counts as success.
                if (GameObject.FindGameObjectWithTag("GameController") != null)
                {
                    GameManager.instance.ReturnFromMission(GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().ObjectivesCompleted());
                }
                else
                {
                    GameManager.instance.ReturnFromMission(true);
                }
				Application.LoadLevel("Galaxy");
			}
		}
		else
		{
			// Letting go resets progress, so the hold has to be unbroken.
			timeHeld = 0;
			slider.value = timeHeld/holdTime;
		}
	}

	public void Toggle (bool set)
	{
		// Toggle can be called before Start has run, so the references are fetched here if still
		// missing.
		if (text == null)
			text = GetComponentInChildren<Text> ();
		if (slider == null)
			slider = GetComponentInChildren<Slider> ();
		
		// Pressing Tab always shows the prompt, even while the objective panel is hidden.
		if (Input.GetKeyDown (KeyCode.Tab))
		{
			text.gameObject.SetActive (true);
			slider.gameObject.SetActive (true);
			toggle = true;
		}

		if (Input.GetKeyUp (KeyCode.Tab) && toggle)
		{
			text.gameObject.SetActive (false);
			slider.gameObject.SetActive (false);
			toggle = false;
		}

		// When Tab isn't held, the caller's flag decides visibility. That includes the frame Tab
		// is released.
		if (!Input.GetKey(KeyCode.Tab))
		{
			toggle = set;
			text.gameObject.SetActive (toggle);
			slider.gameObject.SetActive (toggle);
		}
	}
}
