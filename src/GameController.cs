/*
 * Runs the mission HUD and flow. It shows speed, the objective panel, timed messages and the
 * target indicator, and it keeps the player inside a cube around the origin. It steps through
 * objectives in order, showing Victory after the last one or Defeat once the player object is
 * gone. Hits on enemies are collected into per-faction IFF changes, which are handed to
 * GameManager when the mission ends. Each frame it also drives LeaveSystem's prompt from whether
 * the objective panel is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
	public Text velocityText;
	public Image targetIndicator;
	public float sceneClamp;
	public float indicatorWait;
	public float messageTime;
	public Image objectiveBorder;
	public RawImage objectiveCompletion;
	public Text completionText;
	public Text objectiveName;
	public Text objectiveDescription;
	public Text objHintText;
	public Text messageText;
	public AbstractObjective[] objectives;

	private GameObject player;
	private LeaveSystem leave;
	/// <summary>
	/// Reference screen height; font sizes set in the editor are scaled by Screen.height divided by
	/// this.
	/// </summary>
	private float textScaler = 424;
	private float textScale;
	private int curObjective;
	private float indicatorTimer;
	private float messageTimer;
	private bool objectivesVisible = true;
	/// <summary>
	/// The objective hint hides on its own after this many seconds, or at once when Back is
	/// pressed.
	/// </summary>
	private float objHintTimer = 10;
	/// <summary>
	/// Builds up the reputation change for each faction from the player's attacks during this
	/// mission.
	/// </summary>
	private Dictionary<GameManager.Owner, float> IFFChange;

	void Start ()
	{
		player = GameObject.FindGameObjectWithTag("Player");
		// For example, an 848-pixel-high screen gives a scale of 2, so a 14-point font becomes 28.
		textScale = Screen.height / textScaler;
		velocityText.fontSize = (int)(velocityText.fontSize * textScale);
		completionText.fontSize = (int)(completionText.fontSize * textScale);
		objectiveName.fontSize = (int)(objectiveName.fontSize * textScale);

        if (objectives.Length > 0)
		{
			objectives [curObjective].StartObjective();
			objectiveDescription.fontSize = (int)(objectiveDescription.fontSize * textScale);
			completionText.text = objectives [curObjective].GetCompletionString();
			objectiveName.text =  objectives[curObjective].objectiveName;
			objectiveDescription.text = objectives[curObjective].objectiveDescription;
		}

		messageText.text = string.Empty;
		messageTimer = 0;
		if (GameManager.instance != null)
		{
			// Uses the skybox of the star system currently selected in GameManager.
			GameObject.FindGameObjectWithTag("MainCamera").GetComponentInChildren<Skybox>().material = GameManager.instance.stars[GameManager.instance.currentStar].skybox;
			GameManager.Owner [] opposition = GameManager.instance.GetOpposition();
		    print("Factions in Encounter: " + opposition[0] + ", " + opposition[1] + ", " + opposition[2] + ", " +
		          opposition[3]);
		    // When the next situation contains "0", all four faction slots get the first opposing
		    // faction. Otherwise the objective receives the full opposition array.
		    if (objectives.Length > 0 && GameManager.instance.GetNextSituation().Contains("0"))
		    {
                GameManager.Owner[] factions = { opposition[0], opposition[0], opposition[0], opposition[0] };
                objectives[curObjective].SetFactions(factions);
                
            }
            else if (objectives.Length > 0 && GameManager.instance.GetNextSituation().Contains("bandits"))
			{
                
                objectives[curObjective].SetFactions(opposition);
			}
			else if (objectives.Length > 0)
			{
                objectives[curObjective].SetFactions(opposition);
            }
		}

		// Only these four factions have entries, so WasAttacked expects the attacked faction and
		// the opposition to be among them.
		IFFChange = new Dictionary<GameManager.Owner, float>();
		IFFChange[GameManager.Owner.Orange] = 0;
		IFFChange[GameManager.Owner.Green] = 0;
		IFFChange[GameManager.Owner.Purple] = 0;
		IFFChange[GameManager.Owner.Grey] = 0;

		// Looks for LeaveSystem among the children of this object's parent, not on this object.
		leave = transform.parent.GetComponentInChildren<LeaveSystem>();
	}

	void Update()
	{
		if (player != null)
		{
			if (velocityText.isActiveAndEnabled)
			{
				velocityText.text = Mathf.RoundToInt (player.GetComponent<Rigidbody> ().velocity.magnitude) + " m/s";
			}

			if (objectives.Length > 0 && curObjective < objectives.Length)
			{
				completionText.text = objectives [curObjective].GetCompletionString ();
				// Maps completion into the range 0.1 to 0.9, so the bar never looks fully empty or
				// full. For example, 0.5 stays 0.5 and 1 becomes 0.9.
				float percent = objectives [curObjective].GetPercentCompletion () * 0.8f + 0.1f;
				objectiveCompletion.rectTransform.localScale = new Vector3(1, percent, 1);
				objectiveCompletion.uvRect = new Rect (0, 0, 1, percent);
			}

			// SetMessage starts the timer at twice messageTime. For messageTime 2, the text stays
			// fully opaque for 2 seconds, then fades from 1 to 0 over the next second, because the
			// timer drops at double speed.
			if (messageTimer > 0)
			{
				if (messageTimer > messageTime)
				{
					messageTimer -= Time.deltaTime;
				}
				else
				{
					messageTimer -= Time.deltaTime * 2;
					messageText.color = new Color (messageText.color.r, messageText.color.g, messageText.color.b, messageTimer / messageTime);
				}
			}


			// Back flips the objective panel and hides the hint for good.
			if (Input.GetButtonDown ("Back"))
			{
				objHintText.enabled = false;
				ToggleObjectives (!objectivesVisible);
				if (objectives.Length > 0 && curObjective < objectives.Length)
					objectives [curObjective].StopFade ();
			}
			if (objHintTimer > 0)
			{
				objHintTimer -= Time.deltaTime;
				if (objHintTimer <= 0)
					objHintText.enabled = false;
			}

			if (indicatorTimer > 0)
			{
				indicatorTimer -= Time.deltaTime;
				if (indicatorTimer <= 0)
					DeactivateIndicator ();
			}

			// Keeps the player within plus or minus sceneClamp on each axis.
			player.transform.position = new Vector3 (Mathf.Clamp(player.transform.position.x, -sceneClamp, sceneClamp), Mathf.Clamp(player.transform.position.y, -sceneClamp, sceneClamp), Mathf.Clamp(player.transform.position.z, -sceneClamp, sceneClamp));

			// Moves on at most one objective per frame. Once curObjective equals the length, this
			// block and the completion display stop running.
			if (objectives.Length > 0 && curObjective < objectives.Length && objectives[curObjective].ObjectiveFinished ())
			{
				curObjective++;
				if (curObjective == objectives.Length)
				{
					objectiveName.text = "Victory";
					objectiveDescription.text = "Hold Tab or [Back] at any time to leave system";
					ToggleObjectives (true);

				    // Runs once, on the frame the last objective finishes.
				    GameManager.instance.SetIFFChange(IFFChange);
				}
				else
				{
					ToggleObjectives (true);
					objectives [curObjective].StartObjective ();
					objectiveName.text = objectives[curObjective].objectiveName;
					objectiveDescription.text = objectives[curObjective].objectiveDescription;
				}
			}
		}
		else
		{
			// A missing player means defeat. This branch runs every frame from then on, so
			// SetIFFChange is called again each frame.
			objectiveName.text = "Defeat";
			objectiveDescription.text = "Hold Tab or [Back] at any time to retreat from the system";
			ToggleObjectives(true);

		    GameManager.instance.SetIFFChange(IFFChange);
		}

		// While Tab isn't held, the leave prompt shows exactly when the objective panel is
		// visible.
		if (leave != null)
			leave.Toggle(objectivesVisible);
	}

	public void DeactivateIndicator ()
	{
		indicatorTimer = 0;
		targetIndicator.enabled = false;
	}

	/// <summary>
	/// Shows the indicator for indicatorWait seconds. Each call restarts the countdown that Update
	/// uses to hide it.
	/// </summary>
	public void SetIndicatorRotation (Quaternion rotation)
	{
		indicatorTimer = indicatorWait;
		targetIndicator.enabled = true;
		targetIndicator.GetComponent<RectTransform> ().localRotation = rotation;
	}
    
	/// <summary>
	/// Also sets message alpha to 1 and stops its timer, so a current message stays fully opaque
	/// instead of fading.
	/// </summary>
	public void ToggleObjectives(bool visible)
	{
		objectivesVisible = visible;
		objectiveBorder.enabled = visible;
		objectiveCompletion.enabled = visible;
		objectiveName.enabled = visible;
		objectiveDescription.enabled = visible;
		completionText.enabled = visible;
		messageText.enabled = visible;
		messageText.color = new Color (messageText.color.r, messageText.color.g, messageText.color.b, 1);
		messageTimer = 0;
	}

	public void SetObjectivesAlpha(float alpha)
	{
		objectiveBorder.color = new Color(objectiveBorder.color.r, objectiveBorder.color.g, objectiveBorder.color.b, alpha);
		objectiveCompletion.color = new Color(objectiveCompletion.color.r, objectiveCompletion.color.g, objectiveCompletion.color.b, alpha);
		objectiveName.color = new Color(objectiveName.color.r, objectiveName.color.g, objectiveName.color.b, alpha);
		objectiveDescription.color = new Color(objectiveDescription.color.r, objectiveDescription.color.g, objectiveDescription.color.b, alpha);
		completionText.color = new Color(completionText.color.r, completionText.color.g, completionText.color.b, alpha);
	}

	public bool IsObjectiveVisible ()
	{
		return objectivesVisible;
	}

	/// <summary>
	/// Leaves the mission as a success with the owner set to Neutral, then loads the Galaxy scene.
	/// </summary>
	public void Buttoned ()
	{
        print("New Owner: " + GameManager.Owner.Neutral);
	    GameManager.instance.SetNewOwner(GameManager.Owner.Neutral);
	    GameManager.instance.ReturnFromMission(true);
		Application.LoadLevel("Galaxy");
	}

	/// <summary>
	/// True when there are no objectives or every objective reports finished. This is used as the
	/// success flag when leaving through LeaveSystem.
	/// </summary>
	public bool ObjectivesCompleted ()
	{
		if (objectives.Length == 0)
			return true;

		foreach (AbstractObjective obj in objectives)
		{
			if (!obj.ObjectiveFinished ())
				return false;
		}
		return true;
	}

	public void SetMessage (string message)
	{
		SetMessage (message, Color.white);
	}
	public void SetMessage (string message, Color color)
	{
		messageText.text = message;
		messageText.color = color;
		messageTimer = messageTime * 2;
		messageText.enabled = true;
	}

	/// <summary>
	/// A kill adds 0.01 to the victim's faction and takes 0.005 from each opposition slot holding
	/// another faction. A plain hit uses a tenth of those values. A faction in several slots is
	/// reduced once per slot.
	/// </summary>
	public void WasAttacked (GameManager.Owner faction, bool destroyed)
	{
		print (faction + " was " + (destroyed ? "destroyed" : "attacked"));
		IFFChange[faction] += destroyed ? 0.01f : 0.001f;
		for (int x = 0; x < 4; ++x)
		{
			if (GameManager.instance.GetOpposition (x) != faction)
				IFFChange [GameManager.instance.GetOpposition (x)] -= destroyed ? 0.005f : 0.0005f;
		}
	}

}
