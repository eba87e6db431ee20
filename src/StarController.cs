/*
 * Drives one star on the map. Initialize names the star, collects its rings and resource label,
 * and sets the owner, which colours the rings and panels and decides whether the system can be
 * entered. Once a GameManager exists, Update fetches this star's fuel cost and adds it to the
 * label. Entering needs the star enabled and currently viewed on the EnterSystem canvas.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StarController : MonoBehaviour {
	private List<RawImage> ownerRing = new List<RawImage>();
	private List<RawImage> nonownerRing = new List<RawImage>();

	public string starDesignation;
	public GameManager.Owner currentOwner;
	public GameManager.Significance significance;
	public GameObject outerPanel, innerPanel;
	public Text enterText, systemText;

	GameManager manager;
	EnterSystem systemCanvas;
	Text resourceText;
	bool disabled;
	int fuelCost;

	void Start () {	
		
	}

	void Update () {
		// manager stays null until Initialize has set resourceText and a GameManager exists, so
		// the fuel cost is fetched and appended once.
		if (manager == null) {
			if (resourceText != null && GameManager.instance != null) {
				manager = GameManager.instance;
				SetFuelCost (manager.GetFuelCost (transform));
			}
		}
	}

	public void Initialize(string des, char secDes, GameManager.Owner owner, GameManager.Significance sig) {
		// For des "12" and secDes 'A' the name is "A-12"; EnterSystem later strips the first two
		// characters to pass "12".
		name = secDes + "-" + des;
		systemText.text += name;
		starDesignation = secDes + "-" + des;
		significance = sig;

		systemCanvas = GameObject.FindGameObjectWithTag("GameController").GetComponent<EnterSystem>();
		RawImage[] rings = GetComponentsInChildren<RawImage>();
		foreach (RawImage ring in rings) {
			// Contains is case-sensitive, so names containing "Nonowner Ring" land only in the
			// second list.
			if (ring.name.Contains("Owner Ring")) {
				ownerRing.Add(ring);
			}
			if (ring.name.Contains("Nonowner Ring")) {
				nonownerRing.Add(ring);
			}
		}
		Text[] texts = innerPanel.GetComponentsInChildren<Text>();
		foreach (Text t in texts) {
			if (t.name.Equals("Resource Text")) {
				resourceText = t;
				break;
			}
		}
		resourceText.text = GameManager.GetResourceName(significance, false);

		SetOwner(owner);
	}

	public void DisableSystem (bool dis) {
		// A system beyond the player's fuel stays refused, whoever owns it.
		disabled = dis || GameManager.instance.GetFaction (GameManager.Owner.Neutral).resources [GameManager.Significance.Fuel] < fuelCost;
		enterText.enabled = !disabled;
	}

	public void SetOwner(GameManager.Owner newOwner) {
		currentOwner = newOwner;
		Color c = GameManager.instance.GetFaction (currentOwner).color;
		foreach (RawImage r in ownerRing) {
			r.color = c;
		}
		foreach (Image i in outerPanel.GetComponentsInChildren<Image>()) {
			i.color = c;
		}
		// Neutral systems are refused unless they are shops; either way DisableSystem still
		// applies the fuel check.
		if (newOwner == GameManager.Owner.Neutral && significance != GameManager.Significance.Shop) {
			DisableSystem (true);
		} else {
			DisableSystem (false);
		}
	}

	public void SetNonowner(GameManager.Owner newNonowner) {
		Color c = GameManager.instance.GetFaction (newNonowner).color;
		foreach (RawImage r in nonownerRing) {
			r.color = c;
		}
	}

	public GameManager.Owner GetOwner() {
		return currentOwner;
	}

	public string GetDesignation() {
		return starDesignation;
	}

	public void LookAtSystem() {
		systemCanvas.LookAtSystem (starDesignation);
	}

	public void StopLookingAtSystem() {
		systemCanvas.StopLookingAtSystem ();
	}

	public void EnterSystem() {
		if (!disabled) {
			if (systemCanvas.GetCurrentSystem ().Equals (starDesignation)) {
				GameManager.instance.EnterSystem(starDesignation.Substring(2));
			}
		}
	}

	public void SetFuelCost (int cost) {
		resourceText.text += "\nFuel: " + cost;
		fuelCost = cost;
		// This only disables and never re-enables, so a star with enough fuel keeps the state
		// SetOwner gave it.
		if (GameManager.instance.GetFaction (GameManager.Owner.Neutral).resources [GameManager.Significance.Fuel] < cost) {
			DisableSystem (true);
		}
	}

	public int GetFuelCost () {
		return fuelCost;
	}
}
