using UnityEngine;
using UnityEngine.UI;

// The "Shop" scene: the intro (ShopFade, ShopMoveCamera, ShopMovePlayer), the shop panel with a
// buy list and a sell list (ShopBuySell over ShopResources), and LeaveSystem (hold Tab).
// Players type: call BuyList Expand N | call BuyList Purchase Iridium 1 | call BuyList Confirm |
// call BuyList Cancel | call Sell Buttoned false | call Buy Buttoned true | call SellList ... | key Tab 2
public static partial class Scenes {

	static partial void RegisterShop () { Engine.RegisterScene ("Shop", BuildShop); }

	static void BuildShop () {
		// ShopFade's Start hides the shop panel, so it comes before the panel's scripts.
		GameObject shopPanel = new GameObject ("Shop Panel", typeof(RectTransform));
		GameObject intro = new GameObject ("Intro");
		ShopFade fade = intro.AddComponent<ShopFade> ();
		ShopMovePlayer movePlayer = intro.AddComponent<ShopMovePlayer> ();
		ShopMoveCamera moveCamera = intro.AddComponent<ShopMoveCamera> ();

		fade.cam = ShopCamera ("Intro Camera", true);
		fade.secondCam = ShopCamera ("Shop Camera", false);
		fade.screen = new GameObject ("Fade Screen", typeof(RectTransform)).AddComponent<RawImage> ();
		fade.sun = new GameObject ("Sun");
		fade.shopPanel = shopPanel;
		fade.beginWait = 1; fade.fovStart = 60; fade.fovEnd = 40; fade.fovTime = 0.5f;
		fade.fadeInTime = 1; fade.fadeWaitTime = 3; fade.fadeOutTime = 1;

		moveCamera.cam = fade.cam.transform;
		moveCamera.rotSpeed = 20; moveCamera.movSpeed = 2; moveCamera.lerpSpeed = 20;
		moveCamera.waitTimes = new float[] { 1, 2 };
		moveCamera.lookDirs = ShopLookPoints ("Camera Look", new Vector3 (0, 1, -10), 20);

		movePlayer.player = new GameObject ("Player Model").transform;
		movePlayer.lookSpeed = 30;
		movePlayer.waitTimes = new float[] { 1.5f, 2 };
		movePlayer.lookDirs = ShopLookPoints ("Player Look", Vector3.zero, 40);

		// The player's holdings, shared by both lists, then the sell side before the buy side, so
		// that the buy side's Start shows the buy list last.
		Text[] held = new Text[6];
		for (int i = 0; i < 6; i++)
			held[i] = ShopText ("Held", shopPanel.transform);
		Text credits = ShopText ("Credits", shopPanel.transform);
		ShopBuySell sell = Child (shopPanel.transform, "Sell").AddComponent<ShopBuySell> ();
		ShopBuySell buy = Child (shopPanel.transform, "Buy").AddComponent<ShopBuySell> ();
		sell.sell = true;
		// The sell list pays 0.8 of the buy list's price.
		ShopList ("Sell", "Selling", sell.transform, held, credits, 0.8f);
		ShopResources buyList = ShopList ("Buy", "Buying", buy.transform, held, credits, 1);
		sell.hideList = new GameObject[] { buyList.gameObject };
		buy.hideList = new GameObject[] { buyList.gameObject };

		LeaveSystem leave = new GameObject ("Leave").AddComponent<LeaveSystem> ();
		leave.holdTime = 1.5f;
		ShopText ("Leave Text", leave.transform);
		Slider slider = Child (leave.transform, "Leave Slider").AddComponent<Slider> ();
		slider.fillRect = Child (slider.transform, "Fill").GetComponent<RectTransform> ();
		slider.fillRect.gameObject.AddComponent<Image> ();
	}

	// Six resource panels stacked downwards, each with a Text and a Button named resourceName and
	// the option buttons Option1..3, each with a child Text.
	static ShopResources ShopList (string side, string resourceName, Transform parent, Text[] held, Text credits, float multiplyer) {
		ShopResources list = Child (parent, side + "List").AddComponent<ShopResources> ();
		list.resourceName = resourceName;
		list.otherButtonName = "Option";
		list.transitionDistance = 40; list.transitionSpeed = 5; list.baseHeight = 600;
		list.amounts = new int[] { 10, 25, 50 };
		list.costs = new int[] { 20, 45, 80 };
		list.multiplyer = new float[] { multiplyer, multiplyer, multiplyer, multiplyer, multiplyer, multiplyer };
		list.resourceAmounts = held;
		list.spaceBucksTexts = credits;
		list.spaceBucksAmounts = ShopText (side + "Total", list.transform);
		string[] names = GameManager.GetResourceNames ();
		list.resourcePanels = new GameObject[6];
		for (int i = 0; i < 6; i++) {
			GameObject panel = Child (list.transform, names[i]);
			panel.transform.position = new Vector3 (0, 300 - 60 * i, 0);
			ShopText (resourceName, panel.transform).gameObject.AddComponent<Button> ();
			for (int n = 1; n <= 3; n++)
				ShopText ("Offer", Child (panel.transform, "Option" + n).AddComponent<Button> ().transform);
			list.resourcePanels[i] = panel;
		}
		return list;
	}

	static Camera ShopCamera (string name, bool on) {
		Camera cam = new GameObject (name).AddComponent<Camera> ();
		cam.gameObject.AddComponent<AudioListener> ().enabled = on;
		cam.enabled = on;
		return cam;
	}

	// Index 0 is the start pose; the others turn by the given angle either way and move aside.
	static Transform[] ShopLookPoints (string name, Vector3 start, float angle) {
		Transform[] points = new Transform[3];
		for (int i = 0; i < 3; i++) {
			points[i] = new GameObject (name + " " + i).transform;
			points[i].position = start + Vector3.right * (i == 0 ? 0 : i == 1 ? 2 : -2);
			points[i].rotation = Quaternion.Euler (0, i == 0 ? 0 : i == 1 ? angle : -angle, 0);
		}
		return points;
	}

	static Text ShopText (string name, Transform parent) {
		return Child (parent, name).AddComponent<Text> ();
	}
}
