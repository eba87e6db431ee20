/*
 * Slides a side panel between a mostly off-screen rest position and fully shown, and mirrors three
 * factions' IFF stage and progress in animators and eight-slider tracks. Start measures the panel
 * and parks it, Update eases it toward the target chosen by the displayed flag, and Buttoned flips
 * that flag and tells GameManager a menu opened or closed. Until SetStages has run once, Update
 * asks GameManager for stages every frame, so the data arrives through GameManager calling back
 * into SetStages.
 */
using UnityEngine;
using UnityEngine.UI;

public class IFFPanelManager : MonoBehaviour 
{
	[HideInInspector]
	public static IFFPanelManager instance;

	/// <summary>
	/// Reference screen width; Start divides Screen.width by it to size the strip left visible
	/// while the panel is hidden.
	/// </summary>
	public float baseWidth;
	public float baseHeight;
	public float lerpSpeed;

	public Slider[] orangeSliders;
	public Slider[] greenSliders;
	public Slider[] purpleSliders;

	public Animator orangeAnim;
	public Animator greenAnim;
	public Animator purpleAnim;

	private float width;
	private float ratio;
	private Vector2 hiddenPos;

	private bool displayed;

	/// <summary>
	/// Set by the first SetStages call and never cleared, which ends the per-frame requests made in
	/// Update.
	/// </summary>
	private bool set;

	// Use this for initialization
	void Start () 
	{
		instance = this;

		width = transform.GetComponent<RectTransform> ().rect.width;
		// Chosen so that hiddenPos.x equals -width + Screen.width / baseWidth * 16, leaving that
		// many units of panel showing. Example: Screen.width 1920, baseWidth 1920 and width 400
		// give ratio 0.96 and hiddenPos.x -384, so 16 units stay visible.
		ratio = 1.0f - (Screen.width / baseWidth * 16.0f) / width;
		hiddenPos = new Vector2 (-width * ratio, 0);
		transform.GetComponent<RectTransform> ().anchoredPosition = hiddenPos;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Up lowers and Down raises the Orange value by 0.1 per key press, whether or not the
		// panel is shown.
		if (Input.GetKeyDown (KeyCode.UpArrow)) 
		{
			GameManager.instance.UpdateIFF (GameManager.Owner.Orange, -.1f);
		}
		if (Input.GetKeyDown (KeyCode.DownArrow))
		{
			GameManager.instance.UpdateIFF (GameManager.Owner.Orange, .1f);
		}

		// Each frame covers a Time.deltaTime * lerpSpeed share of the remaining gap, so the panel
		// slows as it nears its target. Example: lerpSpeed 6 at 60 fps covers 10% of the gap per
		// frame.
		if (displayed) 
		{
			transform.GetComponent<RectTransform> ().anchoredPosition = Vector2.Lerp (transform.GetComponent<RectTransform> ().anchoredPosition, 
				Vector2.zero, Time.deltaTime * lerpSpeed);
		} 
		else 
		{
			transform.GetComponent<RectTransform> ().anchoredPosition = Vector2.Lerp (transform.GetComponent<RectTransform> ().anchoredPosition, 
				hiddenPos, Time.deltaTime * lerpSpeed);
		}

		// Needs GameManager.instance to exist already; the request repeats each frame until the
		// callback arrives.
		if (!set) 
		{
			GameManager.instance.SendIFFStages ();
		}
	}

	/// <summary>
	/// Takes stage (1 to 7) and progress for Orange, Green and Purple in that order, and each
	/// slider array needs at least eight entries. A stage outside 1 to 7 still reaches the
	/// animators but leaves that faction's sliders as they were.
	/// </summary>
	public void SetStages(int OS, float OP, int GS, float GP, int PS, float PP)
	{
		set = true;

		orangeAnim.SetInteger ("Stage", OS);
		greenAnim.SetInteger ("Stage", GS);
		purpleAnim.SetInteger ("Stage", PS);

		// Each faction fills the first four sliders as 1 - progress, draining its current stage.
		switch (OS) {
		case 1:
			orangeSliders [0].value = 1 - OP;
			orangeSliders [1].value = 1;
			orangeSliders [2].value = 1;
			orangeSliders [3].value = 1;
			orangeSliders [4].value = 0;
			orangeSliders [5].value = 0;
			orangeSliders [6].value = 0;
			orangeSliders [7].value = 0;
			break;
		// Example: stage 2 with progress 0.3 gives 0, 0.7, 1, 1 and zeros for sliders 4 to 7.
		case 2:
			orangeSliders [0].value = 0;
			orangeSliders [1].value = 1 - OP;
			orangeSliders [2].value = 1;
			orangeSliders [3].value = 1;
			orangeSliders [4].value = 0;
			orangeSliders [5].value = 0;
			orangeSliders [6].value = 0;
			orangeSliders [7].value = 0;
			break;
		case 3:
			orangeSliders [0].value = 0;
			orangeSliders [1].value = 0;
			orangeSliders [2].value = 1 - OP;
			orangeSliders [3].value = 1;
			orangeSliders [4].value = 0;
			orangeSliders [5].value = 0;
			orangeSliders [6].value = 0;
			orangeSliders [7].value = 0;
			break;
		// Stage 4 is the crossover: slider 3 drains to 1 - progress while slider 4 fills with
		// progress.
		case 4:
			orangeSliders [0].value = 0;
			orangeSliders [1].value = 0;
			orangeSliders [2].value = 0;
			orangeSliders [3].value = 1 - OP;
			orangeSliders [4].value = OP;
			orangeSliders [5].value = 0;
			orangeSliders [6].value = 0;
			orangeSliders [7].value = 0;
			break;
		// From stage 5 on, the first four stay empty, slider 4 and any slider before the current
		// one read full, and the current slider fills with progress. Example: stage 6 with
		// progress 0.4 gives 0, 0, 0, 0, 1, 1, 0.4, 0.
		case 5:
			orangeSliders [0].value = 0;
			orangeSliders [1].value = 0;
			orangeSliders [2].value = 0;
			orangeSliders [3].value = 0;
			orangeSliders [4].value = 1;
			orangeSliders [5].value = OP;
			orangeSliders [6].value = 0;
			orangeSliders [7].value = 0;
			break;
		case 6:
			orangeSliders [0].value = 0;
			orangeSliders [1].value = 0;
			orangeSliders [2].value = 0;
			orangeSliders [3].value = 0;
			orangeSliders [4].value = 1;
			orangeSliders [5].value = 1;
			orangeSliders [6].value = OP;
			orangeSliders [7].value = 0;
			break;
		case 7:
			orangeSliders [0].value = 0;
			orangeSliders [1].value = 0;
			orangeSliders [2].value = 0;
			orangeSliders [3].value = 0;
			orangeSliders [4].value = 1;
			orangeSliders [5].value = 1;
			orangeSliders [6].value = 1;
			orangeSliders [7].value = OP;
			break;
		}

		// Same layout as Orange, driven by the green stage and progress.
		switch (GS) {
		case 1:
			greenSliders [0].value = 1 - GP;
			greenSliders [1].value = 1;
			greenSliders [2].value = 1;
			greenSliders [3].value = 1;
			greenSliders [4].value = 0;
			greenSliders [5].value = 0;
			greenSliders [6].value = 0;
			greenSliders [7].value = 0;
			break;
		case 2:
			greenSliders [0].value = 0;
			greenSliders [1].value = 1 - GP;
			greenSliders [2].value = 1;
			greenSliders [3].value = 1;
			greenSliders [4].value = 0;
			greenSliders [5].value = 0;
			greenSliders [6].value = 0;
			greenSliders [7].value = 0;
			break;
		case 3:
			greenSliders [0].value = 0;
			greenSliders [1].value = 0;
			greenSliders [2].value = 1 - GP;
			greenSliders [3].value = 1;
			greenSliders [4].value = 0;
			greenSliders [5].value = 0;
			greenSliders [6].value = 0;
			greenSliders [7].value = 0;
			break;
		case 4:
			greenSliders [0].value = 0;
			greenSliders [1].value = 0;
			greenSliders [2].value = 0;
			greenSliders [3].value = 1 - GP;
			greenSliders [4].value = GP;
			greenSliders [5].value = 0;
			greenSliders [6].value = 0;
			greenSliders [7].value = 0;
			break;
		case 5:
			greenSliders [0].value = 0;
			greenSliders [1].value = 0;
			greenSliders [2].value = 0;
			greenSliders [3].value = 0;
			greenSliders [4].value = 1;
			greenSliders [5].value = GP;
			greenSliders [6].value = 0;
			greenSliders [7].value = 0;
			break;
		case 6:
			greenSliders [0].value = 0;
			greenSliders [1].value = 0;
			greenSliders [2].value = 0;
			greenSliders [3].value = 0;
			greenSliders [4].value = 1;
			greenSliders [5].value = 1;
			greenSliders [6].value = GP;
			greenSliders [7].value = 0;
			break;
		case 7:
			greenSliders [0].value = 0;
			greenSliders [1].value = 0;
			greenSliders [2].value = 0;
			greenSliders [3].value = 0;
			greenSliders [4].value = 1;
			greenSliders [5].value = 1;
			greenSliders [6].value = 1;
			greenSliders [7].value = GP;
			break;
		}

		// Same layout again for purple.
		switch (PS) {
		case 1:
			purpleSliders [0].value = 1 - PP;
			purpleSliders [1].value = 1;
			purpleSliders [2].value = 1;
			purpleSliders [3].value = 1;
			purpleSliders [4].value = 0;
			purpleSliders [5].value = 0;
			purpleSliders [6].value = 0;
			purpleSliders [7].value = 0;
			break;
		case 2:
			purpleSliders [0].value = 0;
			purpleSliders [1].value = 1 - PP;
			purpleSliders [2].value = 1;
			purpleSliders [3].value = 1;
			purpleSliders [4].value = 0;
			purpleSliders [5].value = 0;
			purpleSliders [6].value = 0;
			purpleSliders [7].value = 0;
			break;
		case 3:
			purpleSliders [0].value = 0;
			purpleSliders [1].value = 0;
			purpleSliders [2].value = 1 - PP;
			purpleSliders [3].value = 1;
			purpleSliders [4].value = 0;
			purpleSliders [5].value = 0;
			purpleSliders [6].value = 0;
			purpleSliders [7].value = 0;
			break;
		case 4:
			purpleSliders [0].value = 0;
			purpleSliders [1].value = 0;
			purpleSliders [2].value = 0;
			purpleSliders [3].value = 1 - PP;
			purpleSliders [4].value = PP;
			purpleSliders [5].value = 0;
			purpleSliders [6].value = 0;
			purpleSliders [7].value = 0;
			break;
		case 5:
			purpleSliders [0].value = 0;
			purpleSliders [1].value = 0;
			purpleSliders [2].value = 0;
			purpleSliders [3].value = 0;
			purpleSliders [4].value = 1;
			purpleSliders [5].value = PP;
			purpleSliders [6].value = 0;
			purpleSliders [7].value = 0;
			break;
		case 6:
			purpleSliders [0].value = 0;
			purpleSliders [1].value = 0;
			purpleSliders [2].value = 0;
			purpleSliders [3].value = 0;
			purpleSliders [4].value = 1;
			purpleSliders [5].value = 1;
			purpleSliders [6].value = PP;
			purpleSliders [7].value = 0;
			break;
		case 7:
			purpleSliders [0].value = 0;
			purpleSliders [1].value = 0;
			purpleSliders [2].value = 0;
			purpleSliders [3].value = 0;
			purpleSliders [4].value = 1;
			purpleSliders [5].value = 1;
			purpleSliders [6].value = 1;
			purpleSliders [7].value = PP;
			break;
		}
	}

	/// <summary>
	/// Only flips the target; the panel itself moves over later frames in Update.
	/// </summary>
	public void Buttoned()
	{
		displayed = !displayed;
		if (displayed) 
		{
			GameManager.instance.MenuOpened ();
		} 
		else 
		{
			GameManager.instance.MenuClosed ();
		}
		// As the last sibling the panel renders above its UI siblings, so the most recently
		// toggled panel is drawn on top.
		gameObject.transform.SetAsLastSibling ();
	}
}
