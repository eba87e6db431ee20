/*
 * Drives the shop scene through typed TestWorld commands and checks the intro, buying, selling,
 * prices, standing changes and leaving by Tab. Each test calls EnterShop first, which loads the
 * Galaxy, enters star A-1 and sets that star's owner and the player's IFF with it. The tests then
 * call methods on BuyList, SellList, Buy and Sell. They read the results back from the Credits and
 * total texts, the Neutral resource stock and the faction's playerIFFPrc. The expected numbers
 * work out to 100 credits and 100 of each resource at the start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Owner = GameManager.Owner;
using Sig = GameManager.Significance;

// The "Shop" scene entered from the Galaxy, driven by typed commands.
public class ShopTests {

	static GameManager GM { get { return GameManager.instance; } }

	// Enters the shop A-1, where the player starts, from the Galaxy by its enter button; hands it
	// to owner at the given standing and, when open, runs the intro until the shop panel shows.
	static void EnterShop (Owner owner = Owner.Orange, int iff = 4, bool open = true) {
		TestWorld.Start ("Galaxy");
		TestWorld.Run ("wait 1", "hover A-1", "click", "wait 1.1", "call A-1 EnterSystem", "wait 0.2");
		Assert.Equal ("Shop", Engine.LoadedScene);
		// Owner and standing are set after the scene loads but before any pick, so the prices and
		// standing changes checked later follow them.
		GM.stars[GM.currentStar].owner = owner;
		GM.GetFaction (owner).playerIFF = iff;
		// Seven seconds clears the intro, whose shop panel the intro test already sees at 6.5
		// seconds.
		if (open)
			TestWorld.Run ("wait 7");
	}

	static string Text (string name) { return GameObject.Find (name).GetComponent<Text> ().text; }

	/// <summary>
	/// Purchases and sales change the stock kept under Owner.Neutral, so that is where the tests
	/// read it.
	/// </summary>
	static int Held (Sig sig) { return GM.GetResource (Owner.Neutral, sig); }

	[Fact]
	public void IntroFadesSweepsTurnsThenShowsTheShopThroughTheSecondCamera () {
		EnterShop (open: false);
		Camera cam = GameObject.Find ("Intro Camera").GetComponent<Camera> ();
		Camera second = GameObject.Find ("Shop Camera").GetComponent<Camera> ();
		RawImage screen = GameObject.Find ("Fade Screen").GetComponent<RawImage> ();
		Transform player = GameObject.Find ("Player Model").transform;
		// Before the intro has run there is no panel, the fade screen is on and the intro camera
		// is at a 60 degree field of view.
		Assert.True (GameObject.Find ("Shop Panel") == null && screen.enabled && cam.fieldOfView == 60);
		TestWorld.Run ("wait 3");
		Assert.Equal (40f, cam.fieldOfView);
		Assert.True (screen.color.a <= 0);
		// At 3 seconds the zoom to 40 is done and the fade is fully clear. The camera has swept to
		// about 20 degrees of yaw, while the model faces 40.
		Assert.InRange (cam.transform.eulerAngles.y, 19, 21);
		Assert.Equal (40f, player.eulerAngles.y, 1);
		TestWorld.Run ("wait 2.5");
		// By 5.5 seconds the screen is partly faded again, and both the camera and the model have
		// turned past 300 degrees.
		Assert.InRange (screen.color.a, 0.1f, 0.9f);
		Assert.InRange (cam.transform.eulerAngles.y, 300, 359);
		Assert.InRange (player.eulerAngles.y, 300, 359);
		Assert.Null (GameObject.Find ("Shop Panel"));
		TestWorld.Run ("wait 1");
		Assert.NotNull (GameObject.Find ("Shop Panel"));
		Assert.True (second.enabled && second.GetComponent<AudioListener> ().enabled);
		Assert.False (cam.enabled || cam.GetComponent<AudioListener> ().enabled || screen.enabled);
		// Unity's overloaded == reports a destroyed object as null, so this checks that the model
		// is gone once the shop camera takes over.
		Assert.True (player == null);
	}

	[Fact]
	public void BuyingExpandsAPanelAddsUpConfirmsAndCancels () {
		EnterShop (Owner.Neutral);
		float platinumY = GameObject.Find ("BuyList").transform.Find ("Platinum").position.y;
		TestWorld.Run ("call BuyList Expand 0", "wait 2");
		// Expanding entry 0 pushes Platinum down by 40 units scaled by 768/600, which is 51.2.
		Assert.Equal (platinumY - 40 * 768 / 600f, GameObject.Find ("BuyList").transform.Find ("Platinum").position.y, 1);
		Assert.Equal (new[] { "Amount: 10\nCost: 20", "Amount: 25\nCost: 45", "Amount: 50\nCost: 80" }, Offers ("BuyList"));
		// Tier 1 gives 10 for 20 and tier 2 gives 25 for 45, so the two picks add up to 35 Iridium
		// for 65.
		TestWorld.Run ("call BuyList Purchase Iridium 1", "call BuyList Purchase Iridium 2");
		Assert.Contains ("Buying: Iridium: 35", TestWorld.Run ("screen"));
		Assert.Equal ("65", Text ("BuyTotal"));
		TestWorld.Run ("call BuyList Confirm");
		// Confirm adds the 35 to the 100 held and takes 65 of the 100 credits, then clears the
		// total.
		Assert.Equal (135, Held (Sig.Attack1));
		Assert.Equal ("35", Text ("Credits"));
		Assert.Equal ("0", Text ("BuyTotal"));
		// Cancel drops the Fuel pick, so the Confirm after it changes nothing.
		TestWorld.Run ("call BuyList Purchase Fuel 3", "call BuyList Cancel", "call BuyList Confirm");
		Assert.Equal (35, Held (Sig.Shop));
		Assert.Contains ("Buying: Fuel: 0", TestWorld.Run ("screen"));
	}

	/// <summary>
	/// Collects the texts of the list's buttons whose names start with Option, in child order.
	/// </summary>
	static string[] Offers (string list) {
		return GameObject.Find (list).GetComponentsInChildren<Button> ().Where (b => b.name.StartsWith ("Option"))
			.Select (b => b.GetComponentInChildren<Text> ().text).ToArray ();
	}

	// 1.15 + 0.15 * (the owner's IFF - 4) in a shop the player doesn't hold, on the sell side too.
	[Fact]
	public void PricesFollowTheShopsOwnerAndTheStandingWithIt () {
		// IFF 6 gives a factor of 1.15 + 0.15 * 2 = 1.45. The tier-1 buy price of 20 becomes 29,
		// and the sell price of 16 becomes 23.2, shown as 23.
		EnterShop (Owner.Orange, 6);
		TestWorld.Run ("call BuyList Purchase Iridium 1", "call SellList Purchase Iridium 1");
		Assert.Equal ("29", Text ("BuyTotal"));
		Assert.Equal ("23", Text ("SellTotal"));
	}

	[Fact]
	public void SellingHidesTheBuyListTakesResourcesAndGivesCredits () {
		EnterShop (Owner.Neutral);
		TestWorld.Run ("call Sell Buttoned false", "call SellList Expand 1", "wait 1");
		Assert.Null (GameObject.Find ("BuyList"));
		Assert.Equal (new[] { "Amount: 10\nCost: 16", "Amount: 25\nCost: 36", "Amount: 50\nCost: 64" }, Offers ("SellList"));
		TestWorld.Run ("call SellList Purchase Platinum 3", "call SellList Confirm");
		Assert.Equal (50, Held (Sig.Attack2));
		Assert.Equal ("164", Text ("Credits"));
		TestWorld.Run ("call Buy Buttoned true");
		Assert.NotNull (GameObject.Find ("BuyList"));
	}

	// Each pick lowers the progress of the standing with the shop's owner by amount / cost / 50,
	// buying or selling.
	[Fact]
	public void TradingMovesTheStandingWithTheShopsOwner () {
		EnterShop (Owner.Purple);
		TestWorld.Run ("call BuyList Purchase Iridium 1", "call BuyList Confirm");
		// From 0.5, the tier-1 purchase of 10 takes 10 / 20 / 50 = 0.01, leaving 0.49. The tier-3
		// sale of 50 then takes 50 / 80 / 50 = 0.0125, giving 0.4775. The divisors match the
		// unscaled buy costs.
		Assert.Equal (0.49f, GM.GetFaction (Owner.Purple).playerIFFPrc, 4);
		TestWorld.Run ("call Sell Buttoned false", "call SellList Purchase Fuel 3", "call SellList Confirm");
		Assert.Equal (0.4775f, GM.GetFaction (Owner.Purple).playerIFFPrc, 4);
		Assert.Equal (0.5f, GM.GetFaction (Owner.Orange).playerIFFPrc);
	}

	// A pick without a tier digit takes tier 1, an unknown name Iridium; Cancel also drops the
	// standing change, and a Confirm after a Confirm adds nothing.
	[Fact]
	public void PurchasesAddUpByNameAndTierAndResetOnConfirmOrCancel () {
		EnterShop (Owner.Green);
		TestWorld.Run ("call BuyList Purchase Titanium 3", "call BuyList Purchase Titanium", "call BuyList Cancel",
			"call BuyList Purchase Gold", "call BuyList Confirm", "call BuyList Confirm");
		// The Titanium picks were cancelled, so only Gold counts, taken as tier-1 Iridium. That
		// adds 10 Iridium, leaves Defense2 untouched and spends 23 credits (20 * 1.15 at the
		// default IFF 4). The second Confirm adds nothing.
		Assert.Equal (110, Held (Sig.Attack1));
		Assert.Equal (100, Held (Sig.Defense2));
		Assert.Equal (77, Held (Sig.Shop));
		Assert.Equal (0.49f, GM.GetFaction (Owner.Green).playerIFFPrc, 4);
	}

	[Fact]
	public void HoldingTabLeavesForTheGalaxyWhoseReportShowsThatVisitsCredits () {
		EnterShop (Owner.Neutral);
		// Holding Tab for one second keeps the shop open; holding it for two seconds leaves.
		TestWorld.Run ("call BuyList Purchase Fuel 2", "call BuyList Confirm", "key Tab 1");
		Assert.Equal ("Shop", Engine.LoadedScene);
		string screen = TestWorld.Run ("key Tab 2", "screen");
		Assert.Equal ("Galaxy", Engine.LoadedScene);
		Assert.Contains ("Report Gained: Gained in Shop", screen);
		// The 45 paid for 25 Fuel shows as -45 in the visit's report.
		Assert.Contains ("Gained 7: Space Bucks: -45", screen);

		// Closing the report and entering A-1 again starts a new visit, whose report shows 0
		// because nothing is bought.
		TestWorld.Run ("call CloseReport CarnageReportClosed", "wait 16", "hover A-1", "click", "wait 1.1", "call A-1 EnterSystem", "wait 7.2");
		Assert.Contains ("Gained 7: Space Bucks: 0", TestWorld.Run ("key Tab 2", "screen"));
	}
}
