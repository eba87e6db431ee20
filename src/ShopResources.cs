/*
 * Runs a buy or sell screen for six resources. Start gathers each panel's label and buttons, and
 * scales prices by the standing of the current star's owner. Tier buttons call Purchase, which
 * adds to the pending quantities, cost and IFF change. Confirm hands these to GameManager and
 * Cancel drops them; both then clear them and refresh the labels. Expand opens one panel, and
 * Update eases the panels into place and shows only the open panel's tier buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopResources : MonoBehaviour {
	
	public GameObject[] resourcePanels;
	public Text[] resourceAmounts;
	public Text spaceBucksTexts;
	public Text spaceBucksAmounts;
	public string resourceName;
	public string buttonName;
	public string otherButtonName;
	public float transitionDistance;
	public float transitionSpeed;
	public float baseHeight;
	public int[] costs;
	public int[] amounts;
	public float[] multiplyer;
	List<Text> resourceText;
	List<Button> buttonList;
	List<Vector3> positionList;
	List<List<Button>> buttonsLists;
	/// <summary>
	/// Pending quantity per panel, in the resource order that UpdateText and Purchase use.
	/// </summary>
	List<int> purchasingList;
	int cost;
	/// <summary>
	/// Panel whose tier buttons are shown. Starting at the last panel leaves Expand's first loop
	/// empty on the first call.
	/// </summary>
	int expanded;
	/// <summary>
	/// Panel shift scaled by screen height: transitionDistance 100 with baseHeight 1080 on a
	/// 540-pixel screen gives 50.
	/// </summary>
	float scaledDistance;
	float IFFChange;
	bool sell;
	
	void Start () {
		resourceText = new List<Text> ();
		buttonList = new List<Button> ();
		positionList = new List<Vector3> ();
		buttonsLists = new List<List<Button>> ();
		purchasingList = new List<int> ();
		expanded = resourcePanels.Length - 1;
		scaledDistance = transitionDistance * Screen.height / baseHeight;
		IFFChange = 0;
		
		// The parent's ShopBuySell decides whether Confirm subtracts or adds resources.
		sell = GetComponentInParent<ShopBuySell> ().sell;
		
		// Calculate multiplyer
		if(GameManager.instance != null) {
			float mult = 0.75f;
			if(GameManager.instance.stars[GameManager.instance.currentStar].owner == GameManager.Owner.Neutral) {
				mult = 1.0f;
			} else if(GameManager.instance.stars[GameManager.instance.currentStar].owner == GameManager.Owner.Neutral){
				mult = 0.75f;
			} else {
				// For an owned star, playerIFF 4 gives 1.15 and each step moves the price by 0.15,
				// so playerIFF 2 gives 0.85 and playerIFF 6 gives 1.45.
				mult = 1.15f + (GameManager.instance.GetFaction(GameManager.instance.stars[GameManager.instance.currentStar].owner).playerIFF - 4) * 0.15f;
			}
			// Scales the array itself, so every later cost reads the adjusted values.
			for(int i = 0; i < multiplyer.Length; i++) {
				multiplyer[i] *= mult;
			}
		}
		
		int count = 0;
		foreach (GameObject go in resourcePanels) {
			// Set up positions
			positionList.Add (go.transform.position);
			buttonsLists.Add (new List<Button>());
			purchasingList.Add (0);
			
			// Grab Texts
			foreach(Text text in go.GetComponentsInChildren<Text>()) {
				// The panel's first Text named resourceName shows its pending quantity.
				if(text.name.Equals(resourceName)) {
					resourceText.Add (text);
					break;
				}
			}
			
			foreach(Button button in go.GetComponentsInChildren<Button>()) {
				if(button.name.Equals(resourceName)) {
					buttonList.Add (button);
				} else if(button.name.Contains(otherButtonName)) {
					buttonsLists[buttonsLists.Count - 1].Add (button);
					// Reparenting to this object, with world position kept, lets Update show, hide
					// and reorder these buttons among this object's children.
					button.transform.SetParent (transform, true);
					button.transform.SetSiblingIndex (9);
					// The digit in the name picks the tier, while multiplyer is indexed by panel:
					// costs[0] of 100 on a panel with multiplier 1.15 shows Cost: 115.
					if(button.name.Contains("1")) {
						button.GetComponentInChildren<Text>().text = "Amount: " + amounts[0] + "\nCost: " + Mathf.RoundToInt(costs[0] * multiplyer[count]);
					}
					if(button.name.Contains("2")) {
						button.GetComponentInChildren<Text>().text = "Amount: " + amounts[1] + "\nCost: " + Mathf.RoundToInt(costs[1] * multiplyer[count]);
					}
					if(button.name.Contains("3")) {
						button.GetComponentInChildren<Text>().text = "Amount: " + amounts[2] + "\nCost: " + Mathf.RoundToInt(costs[2] * multiplyer[count]);
					}
				}
			}
			count++;
		}
		UpdateText ();
	}
	
	void Update () {
		
		// Interpolate positions
		float max = 0;
		for(int i = 0; i < resourcePanels.Length; i++) {
			// Each frame closes the fraction deltaTime times transitionSpeed of the remaining gap,
			// so panels ease in and approach their targets without a fixed end time.
			resourcePanels[i].transform.position = Vector3.Lerp(resourcePanels[i].transform.position, positionList[i], Time.deltaTime * transitionSpeed);
			max = Mathf.Max (max, Vector3.Distance (resourcePanels[i].transform.position, positionList[i]));
		}
		
		for(int i = 0; i < buttonsLists.Count; i++) {
			foreach(Button button in buttonsLists[i]) {
				button.gameObject.SetActive (i == expanded);
			}
		}
		// While the furthest panel is between 2 and 4 units from its target, the open panel's
		// buttons are moved to the end of the child order.
		if(max < 4 && max > 2) {
			foreach(Button button in buttonsLists[expanded]) {
				button.transform.SetAsLastSibling ();
			}
		}
	}
	
	public void UpdateText() {
		
		// Singleton Debug
		resourceAmounts [0].text = (GameManager.instance != null) ? GameManager.GetResourceName(GameManager.Significance.Attack1, false) + ": " + GameManager.instance.GetResource (GameManager.Owner.Neutral, GameManager.Significance.Attack1).ToString () : "Iridium: 1000";
		resourceAmounts [1].text = (GameManager.instance != null) ? GameManager.GetResourceName(GameManager.Significance.Attack2, false) + ": " + GameManager.instance.GetResource (GameManager.Owner.Neutral, GameManager.Significance.Attack2).ToString () : "Platinum: 1000";
		resourceAmounts [2].text = (GameManager.instance != null) ? GameManager.GetResourceName(GameManager.Significance.Attack3, false) + ": " + GameManager.instance.GetResource (GameManager.Owner.Neutral, GameManager.Significance.Attack3).ToString () : "Tungsten: 1000";
		resourceAmounts [3].text = (GameManager.instance != null) ? GameManager.GetResourceName(GameManager.Significance.Defense1, false) + ": " + GameManager.instance.GetResource (GameManager.Owner.Neutral, GameManager.Significance.Defense1).ToString () : "Palladium: 1000";
		resourceAmounts [4].text = (GameManager.instance != null) ? GameManager.GetResourceName(GameManager.Significance.Defense2, false) + ": " + GameManager.instance.GetResource (GameManager.Owner.Neutral, GameManager.Significance.Defense2).ToString () : "Titanium: 1000";
		resourceAmounts [5].text = (GameManager.instance != null) ? GameManager.GetResourceName(GameManager.Significance.Fuel, false) + ": " + GameManager.instance.GetResource (GameManager.Owner.Neutral, GameManager.Significance.Fuel).ToString () : "Fuel: 1000";

		// Pending quantities per resource, shown next to the stock above.
		resourceText [0].text = ((GameManager.instance != null) ? GameManager.GetResourceName(GameManager.Significance.Attack1, false) : "Iridium") + ": " + purchasingList[0];
		resourceText [1].text = ((GameManager.instance != null) ? GameManager.GetResourceName(GameManager.Significance.Attack2, false) : "Platinum") + ": " + purchasingList[1];
		resourceText [2].text = ((GameManager.instance != null) ? GameManager.GetResourceName(GameManager.Significance.Attack3, false) : "Tungsten") + ": " + purchasingList[2];
		resourceText [3].text = ((GameManager.instance != null) ? GameManager.GetResourceName(GameManager.Significance.Defense1, false) : "Palladium") + ": " + purchasingList[3];
		resourceText [4].text = ((GameManager.instance != null) ? GameManager.GetResourceName(GameManager.Significance.Defense2, false) : "Titanium") + ": " + purchasingList[4];
		resourceText [5].text = ((GameManager.instance != null) ? GameManager.GetResourceName(GameManager.Significance.Fuel, false) : "Fuel") + ": " + purchasingList[5];
		// spaceBucksTexts shows the Shop resource held, and spaceBucksAmounts the pending total
		// cost.
		spaceBucksTexts.text = (GameManager.instance != null) ? GameManager.instance.GetResource (GameManager.Owner.Neutral, GameManager.Significance.Shop).ToString () : "10000";
		spaceBucksAmounts.text = cost + "";
	}
	
	public void Expand(int index) {
		foreach(GameObject go in resourcePanels) {
			go.transform.SetAsLastSibling();
		}
		// First undoes the previous opening, then opens the new one. With six panels, expanded 2
		// and index 4, panels 3 to 5 rise and panel 5 drops again, leaving panels 3 and 4 raised
		// and panel 5 where it was.
		for(int i = expanded + 1; i < resourcePanels.Length; i++) {
			positionList[i] += Vector3.up * scaledDistance;
		}
		for(int i = index + 1; i < resourcePanels.Length; i++) {
			positionList[i] -= Vector3.up * scaledDistance;
		}
		
		expanded = index;
	}
	
	public void Confirm() {
		// Without a GameManager the pending order is only cleared.
		if(GameManager.instance != null) {
			if(sell) {
				GameManager.instance.SubResources(purchasingList, cost, IFFChange);
			} else {
				GameManager.instance.AddResources(purchasingList, cost, IFFChange);
			}
		}
		for(int i = 0; i < resourcePanels.Length; i++) {
			purchasingList[i] = 0;
			cost = 0;
		}
		IFFChange = 0;
		UpdateText ();
	}
	
	public void Cancel() {
		for(int i = 0; i < resourcePanels.Length; i++) {
			purchasingList[i] = 0;
			cost = 0;
			IFFChange = 0;
		}
		UpdateText ();
	}
	
	private void Purchasing(int index, int tier) {
		// Quantity comes from the tier, and price from the tier and the resource's own multiplier:
		// index 1, tier 2 with costs[2] of 300 and multiplier 0.85 adds 255.
		purchasingList[index] += amounts[tier];
		cost += Mathf.RoundToInt(costs[tier] * multiplyer[index]);
		// Divided as floating point: amount 50 at cost 100 lowers IFF by 0.01.
		IFFChange -= ((float)amounts[tier]/costs[tier])/50f;
	}

	// For buttons
	public void Purchase(string option) {
		print (option);
		// Tier comes from the first of 1, 2 or 3 found and the resource from its name, each
		// defaulting to 0. So "Platinum3" gives index 1, tier 2, and an unmatched string buys the
		// first tier of Iridium.
		int index = 0;
		int tier = 0;
		if(option.Contains ("1")) {
			tier = 0;
		} else if(option.Contains ("2")) {
			tier = 1;
		} else if(option.Contains ("3")) {
			tier = 2;
		}
		if(option.Contains ("Iridium")) {
			index = 0;
		} else if(option.Contains ("Platinum")) {
			index = 1;
		} else if(option.Contains ("Tungsten")) {
			index = 2;
		} else if(option.Contains ("Palladium")) {
			index = 3;
		} else if(option.Contains ("Titanium")) {
			index = 4;
		} else if(option.Contains ("Fuel")) {
			index = 5;
		}
		Purchasing (index, tier);
		UpdateText ();
	}
}
