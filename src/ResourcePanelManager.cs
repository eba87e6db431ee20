/*
 * Slides the resource panel in and out the same way as the IFF panel and shows four sides'
 * resource totals as bars and labels. Update also lets Space toggle territory outlines once
 * GameManager is initialized, and UpdateSliders rewrites every bar from arrays the caller passes
 * in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourcePanelManager : MonoBehaviour 
{
	[HideInInspector]
	public static ResourcePanelManager instance;

	public float baseWidth;
	public float baseHeight;
	public float lerpSpeed;

	public Slider[] playerSliders;
	public Slider[] orangeSliders;
	public Slider[] greenSliders;
	public Slider[] purpleSliders;
	public Text[] playerText;

	public AudioSource territoryAudio;

	private float width;
	private float ratio;
	private Vector2 hiddenPos;

	private bool displayed;

	private bool toggled;

	// Use this for initialization
	void Start () 
	{
		instance = this;

		width = transform.GetComponent<RectTransform> ().rect.width;
		// Leaves Screen.width / baseWidth * 16 units of panel visible when hidden; 1920 over 1920
		// with width 400 gives hiddenPos.x of -384.
		ratio = 1.0f - (Screen.width / baseWidth * 16.0f) / width;
		hiddenPos = new Vector2 (-width * ratio, 0);
		transform.GetComponent<RectTransform> ().anchoredPosition = hiddenPos;
	}
	
	// Update is called once per frame
	void Update () 
	{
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

		// The null and initialization checks let the panel slide before GameManager is ready,
		// while Space is ignored until then.
		if (GameManager.instance != null) 
		{
			if(GameManager.instance.IsInitilized())
			{
				if(Input.GetKeyDown(KeyCode.Space))
				{
					territoryAudio.Play ();
					ToggleTerritoryOutline();
				}
			}
		}
	}
	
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
		gameObject.transform.SetAsLastSibling ();
	}

	/// <summary>
	/// All five arrays are indexed by resource, and each slider array, playerText and sigs need at
	/// least playerRes.Length entries.
	/// </summary>
	public void UpdateSliders(int[] playerRes, int[] orangeRes, int[] greenRes, int[] purpleRes, GameManager.Significance[] sigs)
	{
		for (int i = 0; i < playerRes.Length; i++) 
		{
			// Each bar is scaled against the largest of the four totals, so the leader reads full.
			// Example: 30, 60, 15, 0 gives 0.5, 1, 0.25, 0. If all four are 0 every bar reads 0.
			float max = Mathf.Max(1, playerRes[i], orangeRes[i], greenRes[i], purpleRes[i]);

			playerSliders[i].value = playerRes[i] / max;
			orangeSliders[i].value = orangeRes[i] / max;
			greenSliders[i].value = greenRes[i] / max;
			purpleSliders[i].value = purpleRes[i] / max;

			// Each slider's label is the first Text on the slider or its children, named through
			// GameManager.GetResourceName with the same flag for all four sides.
			playerSliders[i].GetComponentInChildren<Text>().text = GameManager.GetResourceName(sigs[i], true) + ": " + playerRes[i];
			orangeSliders[i].GetComponentInChildren<Text>().text = GameManager.GetResourceName(sigs[i], true) + ": " + orangeRes[i];
			greenSliders[i].GetComponentInChildren<Text>().text = GameManager.GetResourceName(sigs[i], true) + ": " + greenRes[i];
			purpleSliders[i].GetComponentInChildren<Text>().text = GameManager.GetResourceName(sigs[i], true) + ": " + purpleRes[i];

			playerText[i].text = GameManager.GetResourceName(sigs[i], true) + ": " + playerRes[i];
		}
	}

	public void ToggleTerritoryOutline()
	{
		// Flips toggled and passes the new value, so the first call passes true.
		GameManager.instance.ToggleTerritoryOutline (toggled = !toggled);
	}
}
