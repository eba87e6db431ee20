/*
 * Manages one row of upgrade slots, where a slot can only be bought together with every unbought
 * slot below it. Hover highlights a slot and the free slots beneath it, adding each price to a
 * shared cost counter in UpgradePanelManager; EndHover takes those prices back off. Select marks
 * highlighted slots as chosen. Confirm makes them owned, pays through the panel manager and
 * reports the owned count. Cancel drops choices and clears the pending cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeController : MonoBehaviour {

	public RawImage[] upgradeImages;
	public int[] costIndexes;
	public bool attackUpgrades;
	public int upgradeNum;

	/// <summary>
	/// Selected means chosen but unpaid; confirmed means owned. SetUpgrades may run before Start,
	/// so whichever runs first creates the confirmed array.
	/// </summary>
	bool[] upgradesSelected, upgradesConfirmed;

	// Use this for initialization
	void Start () {
		upgradesSelected = new bool[upgradeImages.Length];
		if (upgradesConfirmed == null) {
			upgradesConfirmed = new bool[upgradeImages.Length];
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Confirm () {
		for (int i = 0; i < upgradeImages.Length; i++) {
			if (upgradesSelected [i]) {
				upgradesSelected [i] = false;
				upgradesConfirmed [i] = true;
				upgradeImages [i].color = UpgradePanelManager.instance.confirmedColor;
			}
		}
		if (attackUpgrades) {
			UpgradePanelManager.instance.ResetAttackCost (true);
		} else {
			UpgradePanelManager.instance.ResetDefenseCost (true);
		}
		UpgradePanelManager.instance.UpdateUpgrades (upgradeNum, GetUpgrades());
	}

	public void Cancel () {
		for (int i = 0; i < upgradeImages.Length; i++) {
			if (upgradesSelected [i]) {
				upgradesSelected [i] = false;
				upgradeImages [i].texture = UpgradePanelManager.instance.defaultImage;
				upgradeImages [i].color = UpgradePanelManager.instance.defaultColor;
			}
		}
		if (attackUpgrades) {
			UpgradePanelManager.instance.ResetAttackCost (false);
		} else {
			UpgradePanelManager.instance.ResetDefenseCost (false);
		}
	}

	public void StartHover (int index) {
		Hover (index);
	}

	/// <summary>
	/// The recursion reaches index 0 first, so prices are added bottom-up. A slot is denied if any
	/// lower slot was denied or its cost group exceeds the Neutral resources. Hovering index 2 with
	/// slots 0 and 1 free adds the prices of 0, 1 and 2.
	/// </summary>
	bool Hover (int index) {
		if (index >= 0) {
			if (!upgradesSelected [index] && !upgradesConfirmed [index]) {
				upgradeImages [index].texture = UpgradePanelManager.instance.defaultImage;
				upgradeImages [index].transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
				bool lowerAllowed = Hover (index - 1);
				// Every four slots share one cost counter, so index 5 uses costIndexes[1].
				UpgradePanelManager.instance.IncreaseCost (costIndexes [(int)(index / 4f)], UpgradePanelManager.instance.GetCostFromIndex (index));
				if (!lowerAllowed || UpgradePanelManager.instance.IsCostHigh (costIndexes [(int)(index / 4f)])) {
					upgradeImages [index].color = UpgradePanelManager.instance.deniedColor;
					return false;
				} else {
					upgradeImages [index].color = UpgradePanelManager.instance.highlightedColor;
					return true;
				}
			} else {
				return true;
			}
		}
		return true;
	}

	public void EndHover (int index) {
		if (!upgradesSelected [index] && !upgradesConfirmed [index]) {
			// Only slots that Hover coloured had their price added, so only those are subtracted.
			if (upgradeImages [index].color != UpgradePanelManager.instance.defaultColor) {
				UpgradePanelManager.instance.DecreaseCost (costIndexes [(int)(index / 4f)], UpgradePanelManager.instance.GetCostFromIndex (index));
			}
			upgradeImages [index].color = UpgradePanelManager.instance.defaultColor;
			upgradeImages [index].texture = UpgradePanelManager.instance.defaultImage;
			upgradeImages [index].transform.localScale = new Vector3(1f, 1f, 1f);
			if (index > 0) {
				if (!upgradesSelected [index - 1] && !upgradesConfirmed [index - 1]) {
					EndHover (index - 1);
				}
			}
		}
	}

	public void Select (int index) {
		if (!upgradesConfirmed [index]) {
			if (!upgradesSelected [index]) {
				upgradeImages [index].texture = UpgradePanelManager.instance.selectedImage;
				// A slot becomes selected only if Hover left it highlighted; a denied slot gets
				// the selected texture but stays unselected.
				if (upgradeImages [index].color == UpgradePanelManager.instance.highlightedColor) {
					upgradesSelected [index] = true;
				}
				upgradeImages [index].transform.localScale = new Vector3(1f, 1f, 1f);
				if (index > 0) {
					if (!upgradesSelected [index - 1] && !upgradesConfirmed [index - 1]) {
						Select (index - 1);
					}
				}
			} else {
				upgradeImages [index].texture = UpgradePanelManager.instance.defaultImage;
				upgradeImages [index].color = UpgradePanelManager.instance.defaultColor;
				upgradesSelected [index] = false;
				// Deselecting also deselects each selected slot above, which keeps chosen slots
				// contiguous from the bottom.
				UpgradePanelManager.instance.DecreaseCost (costIndexes [(int)(index / 4f)], UpgradePanelManager.instance.GetCostFromIndex (index));
				if (index < upgradeImages.Length - 1) {
					if (upgradesSelected [index + 1]) {
						Select (index + 1);
					}
				}
			}
		}
	}

	public void SetUpgrades (int upgrades) {
		if (upgradesConfirmed == null) {
			upgradesConfirmed = new bool[upgradeImages.Length];
		}
		for (int i = 0; i < upgrades && i < upgradesConfirmed.Length; i++) {
			upgradesConfirmed [i] = true;
			upgradeImages [i].texture = UpgradePanelManager.instance.selectedImage;
			upgradeImages [i].color = UpgradePanelManager.instance.confirmedColor;
		}
	}

	public int GetUpgrades () {
		int count = 0;
		foreach (bool b in upgradesConfirmed) {
			if (b) {
				count++;
			}
		}
		return count;
	}
}
