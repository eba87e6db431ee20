/*
 * Shows the hideList objects only on the buying side, through Buttoned.
 */
using UnityEngine;

public class ShopBuySell : MonoBehaviour {

	public bool sell;
	public GameObject[] hideList;

	void Start () {
		Buttoned (!sell);
	}
	
	void Update () {
	
	}

	public void Buttoned(bool hide) {
		foreach (GameObject go in hideList) {
			go.SetActive(hide);
		}
	}
}
