/*
 * Runs the sliding upgrade panel and the shared pending-cost table that UpgradeController rows
 * write into. Each frame the panel eases toward its shown or hidden position and every cost label
 * is redrawn, red when it exceeds the matching Neutral resource. Costs are indexed with attack
 * slots first, then defense slots. Confirming deducts them from the Neutral faction and refreshes
 * the resource sliders. Upgrade levels are read from GameManager into the rows at start and
 * written back after each confirm.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradePanelManager : MonoBehaviour {
	[HideInInspector]
	public static UpgradePanelManager instance;

	public float baseWidth, baseHeight, lerpSpeed;
	public GameObject[] tabs;
	public Texture defaultImage, selectedImage;
	public Color defaultColor, highlightedColor, deniedColor, confirmedColor, disabledColor;
	public Text[] attackText, defenseText;
	public int startingCost;

	float width, ratio;
	Vector2 hiddenPos;
	bool displayed, toggled;
	int[] costs;
	int[] upgrades;

	// Use this for initialization
	void Start () {
		// instance is set here, so other scripts can only use it after this Start has run.
		instance = this;
		width = (GetComponent<RectTransform> ()).rect.width;
		// With Screen.width equal to baseWidth and a 400-wide panel, ratio is 1 - 16/400 = 0.96,
		// so the panel hides 384 units to the right with 16 units still showing.
		ratio = 1 - Screen.width / baseWidth * 16 / width;
		hiddenPos = new Vector2 (width * ratio, 0);
		(GetComponent<RectTransform> ()).anchoredPosition = hiddenPos;
		costs = new int[attackText.Length + defenseText.Length];
		// Holds upgrade levels, indexed by each row's upgradeNum.
		upgrades = new int[7];
		if (GameManager.instance != null) {
			SetUpgrades ();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (displayed) {
			(GetComponent<RectTransform> ()).anchoredPosition = Vector2.Lerp ((GetComponent<RectTransform> ()).anchoredPosition, Vector2.zero, Time.deltaTime * lerpSpeed);
		} else {
			(GetComponent<RectTransform> ()).anchoredPosition = Vector2.Lerp ((GetComponent<RectTransform> ()).anchoredPosition, hiddenPos, Time.deltaTime * lerpSpeed);
		}
		for (int i = 0; i < attackText.Length; i++) {
			attackText [i].text = "" + costs [i];
			if (IsCostHigh (i)) {
				attackText [i].color = Color.red;
			} else {
				attackText [i].color = Color.black;
			}
		}
		for (int i = 0; i < defenseText.Length; i++) {
			defenseText [i].text = "" + costs [attackText.Length + i];
			if (IsCostHigh (attackText.Length + i)) {
				defenseText [i].color = Color.red;
			} else {
				defenseText [i].color = Color.black;
			}
		}
	}

	public void Buttoned () {
		displayed = !displayed;
		if (displayed) {
			GameManager.instance.MenuOpened ();
		} else {
			GameManager.instance.MenuClosed ();
		}
	}

	public void Tabbed (int tab) {
		tabs [tab].transform.SetAsLastSibling ();
	}

	public int GetCostFromIndex (int index) {
		// Price grows by half of startingCost per slot: with startingCost 10, indexes 0, 1 and 2
		// cost 10, 15 and 20.
		return (int)(startingCost + startingCost * index / 2f);
	}

	public void IncreaseCost (int index, int cost) {
		costs [index] += cost;
	}

	public void DecreaseCost (int index, int cost) {
		costs [index] -= cost;
	}

	public void ResetAttackCost (bool confirmed = false) {
		for (int i = 0; i < attackText.Length; i++) {
			if (confirmed) {
				// GetSigFromIndex maps cost index i to a resource, and the sliders are refreshed
				// after each deduction.
				GameManager.instance.GetFaction (GameManager.Owner.Neutral).resources [GetSigFromIndex (i)] -= costs [i];
				ResourcePanelManager.instance.UpdateSliders (GameManager.instance.GetFaction (GameManager.Owner.Neutral).GetResources (), GameManager.instance.GetFaction (GameManager.Owner.Orange).GetResources (), GameManager.instance.GetFaction (GameManager.Owner.Green).GetResources (), GameManager.instance.GetFaction (GameManager.Owner.Purple).GetResources (), GameManager.Faction.ToArray());
			}
			costs [i] = 0;
		}
	}

	public void ResetDefenseCost (bool confirmed = false) {
		for (int i = attackText.Length; i < costs.Length; i++) {
			if (confirmed) {
				GameManager.instance.GetFaction (GameManager.Owner.Neutral).resources [GetSigFromIndex (i)] -= costs [i];
				ResourcePanelManager.instance.UpdateSliders (GameManager.instance.GetFaction (GameManager.Owner.Neutral).GetResources (), GameManager.instance.GetFaction (GameManager.Owner.Orange).GetResources (), GameManager.instance.GetFaction (GameManager.Owner.Green).GetResources (), GameManager.instance.GetFaction (GameManager.Owner.Purple).GetResources (), GameManager.Faction.ToArray());
			}
			costs [i] = 0;
		}
	}

	public bool IsCostHigh (int index) {
		// Compares against the resource array at the same index, so the cost table's order has to
		// line up with the order GetResources returns.
		return costs [index] > GameManager.instance.GetFaction (GameManager.Owner.Neutral).GetResources () [index];
	}

	public void SetUpgrades () {
		int i = 0;
		// Levels are copied by position; each row then receives the level at its own upgradeNum.
		foreach (int u in GameManager.instance.GetUpgrades()) {
			upgrades [i] = u;
			i++;
		}
		foreach (UpgradeController ug in GetComponentsInChildren<UpgradeController>()) {
			ug.SetUpgrades (upgrades [ug.upgradeNum]);
		}
	}

	public void UpdateUpgrades (int upgradeNum, int level) {
		upgrades [upgradeNum] = level;
		GameManager.instance.SetUpgrades (upgrades);
	}

	GameManager.Significance GetSigFromIndex (int index) {
		switch (index) {
		case 0:
			return GameManager.Significance.Attack1;
		case 1:
			return GameManager.Significance.Attack2;
		case 2:
			return GameManager.Significance.Attack3;
		case 3:
			return GameManager.Significance.Defense1;
		case 4:
			return GameManager.Significance.Defense2;
		default:
			return GameManager.Significance.None;
		}
	}
}
