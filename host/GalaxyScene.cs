using UnityEngine;
using UnityEngine.UI;

// The "Galaxy" scene: the campaign map. GameManager keeps the galaxy across scenes (DontDestroyOnLoad):
// when this scene is built again, the new GameManager hands its scene objects (sectors, border, panels)
// to the first one and destroys itself, so the same builder serves the first load and every return.
public static partial class Scenes {

	static partial void RegisterGalaxy () { Engine.RegisterScene ("Galaxy", BuildGalaxy); }

	// Each sector, left to right on two rows: its shop, then its other systems' significances.
	// Designations count up from 1 in this order, so the systems are named, ... T-25.
	static readonly string[] GalaxySectors = {
		"A Shop Attack1 None", "B Shop Attack2 Fuel", "C Shop Attack3 Defense1", "F Shop Defense2 None",
		"L Shop Fuel Attack1", "M Shop Defense1 None", "R Shop Attack3 Defense2", "T Shop Attack2 None Fuel"
	};
	// A system's place around its sector's centre (mirrored on the lower row).
	static readonly Vector2[] SystemOffsets = { new Vector2 (0, 1.5f), new Vector2 (-2, -1), new Vector2 (2, -1), new Vector2 (0, -1) };
	const int StarHoverLayer = 8;

	// Assets (prefabs) outlive scene loads, and the first GameManager keeps using the first ones.
	static GameObject starPrefab;
	static LineRenderer pathLinePrefab;
	static RawImage[] sigImagePrefabs;

	static void BuildGalaxy () {
		LayerMask.SetLayerName (StarHoverLayer, "Star Hover");
		GameObject camera = new GameObject ("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera> ();
		camera.transform.position = new Vector3 (0, 0, -40);

		// Created before the GameManager: its Start fills the resource panel, and on a return the
		// carnage report's Start must not overwrite what the GameManager reports.
		BuildResourcePanel ();
		BuildIFFPanel ();
		BuildUpgradePanel ();
		BuildGalaxyController ();

		GameObject territory = new GameObject ("Territory");
		Image[] sectors = new Image[GalaxySectors.Length];
		for (int i = 0; i < sectors.Length; i++)
			sectors[i] = UI<Image> ("Territory " + GalaxySectors[i][0], territory.transform, false);
		Image border = UI<Image> ("Territory Border", territory.transform, false);

		GameObject managerObject = new GameObject ("GameManager");
		UI<AudioSource> ("Zoom In", managerObject.transform);
		UI<AudioSource> ("Zoom Out", managerObject.transform);
		GameManager manager = managerObject.AddComponent<GameManager> ();
		manager.stars = GalaxyStars ();
		manager.maxDistance = 6;
		manager.fuelMultiplier = 10;
		manager.startingControlledStars1 = new Vector3 (1, 10, 13);
		manager.startingControlledStars2 = new Vector3 (2, 11, 14);
		manager.startingControlledStars3 = new Vector3 (22, 23, 7);
		if (pathLinePrefab == null) {
			pathLinePrefab = Engine.Prefab (new GameObject ("Path Line")).AddComponent<LineRenderer> ();
			sigImagePrefabs = new RawImage[4];
			string[] icons = { "Attack Icon", "Defense Icon", "Fuel Icon", "Shop Icon" };
			for (int i = 0; i < icons.Length; i++)
				sigImagePrefabs[i] = Engine.Prefab (new GameObject (icons[i])).AddComponent<RawImage> ();
		}
		manager.pathLine = pathLinePrefab;
		manager.sigImages = sigImagePrefabs;
		manager.sectors = sectors;
		manager.border = border;

		// After the GameManager: its Start takes GameManager.instance, set in the GameManager's Start.
		GameObject allocationObject = new GameObject ("Allocation");
		allocationObject.tag = "Allocation";
		Allocation allocation = allocationObject.AddComponent<Allocation> ();
		allocation.panel = Child (allocationObject.transform, "Allocation Panel");
		allocation.title = UI<Text> ("Allocation Title", allocation.panel.transform);
		allocation.defenseText = UI<Text> ("Defense Chance", allocation.panel.transform);
		Slider[] sliders = new Slider[6];
		for (int i = 0; i < sliders.Length; i++) {
			sliders[i] = UI<Slider> ((i < 3 ? "Attacker " : "Defense ") + (i % 3 + 1), allocation.panel.transform);
			UI<Text> (sliders[i].name + " Text", sliders[i].transform);
		}
		allocation.slider1 = sliders[0];
		allocation.slider2 = sliders[1];
		allocation.slider3 = sliders[2];
		allocation.slider4 = sliders[3];
		allocation.slider5 = sliders[4];
		allocation.slider6 = sliders[5];
		allocation.panel.SetActive (false);
	}

	static GameManager.Star[] GalaxyStars () {
		if (starPrefab == null)
			starPrefab = StarPrefab ();
		Material skybox = new Material ();
		System.Collections.Generic.List<GameManager.Star> stars = new System.Collections.Generic.List<GameManager.Star> ();
		for (int s = 0; s < GalaxySectors.Length; s++) {
			string[] words = GalaxySectors[s].Split (' ');
			Vector2 centre = new Vector2 (-13.5f + 9 * (s % 4), s < 4 ? 3.5f : -3.5f);
			for (int i = 1; i < words.Length; i++) {
				Vector2 offset = SystemOffsets[i - 1];
				stars.Add (new GameManager.Star {
					prefab = starPrefab,
					owner = GameManager.Owner.Grey,
					pos = new Vector3 (centre.x + offset.x, centre.y + (s < 4 ? offset.y : -offset.y), 0),
					designation = (stars.Count + 1).ToString (),
					significance = (GameManager.Significance)System.Enum.Parse (typeof(GameManager.Significance), words[i]),
					sectorDesignation = words[0][0],
					skybox = skybox
				});
			}
		}
		return stars.ToArray ();
	}

	// A star system on the map: rings and panels tinted by owner, its texts, and a hover region on
	// its own layer for the mouse ray.
	static GameObject StarPrefab () {
		GameObject star = Engine.Prefab (new GameObject ("Star"));
		Animator anim = star.AddComponent<Animator> ();
		StarController controller = star.AddComponent<StarController> ();
		controller.systemText = UI<Text> ("System Text", star.transform);
		controller.enterText = UI<Text> ("Enter Text", star.transform);
		controller.enterText.text = "Enter";
		controller.outerPanel = UI<Image> ("Outer Panel", star.transform).gameObject;
		controller.innerPanel = Child (star.transform, "Inner Panel");
		UI<Text> ("Resource Text", controller.innerPanel.transform);
		UI<RawImage> ("Owner Ring", star.transform);
		UI<RawImage> ("Nonowner Ring", star.transform);
		GameObject region = Child (star.transform, "Hover Region");
		region.layer = StarHoverLayer;
		region.AddComponent<BoxCollider> ();
		region.AddComponent<AudioSource> ();
		MouseHoverStar hover = star.AddComponent<MouseHoverStar> ();
		hover.star = star;
		hover.hoverRegion = region;
		hover.anim = anim;
		hover.hoverBool = "Hover";
		ZoomToStar zoom = star.AddComponent<ZoomToStar> ();
		zoom.star = star;
		zoom.anim = anim;
		zoom.zoomedFOV = 30;
		return star;
	}

	static GameObject SlidingPanel (string name) {
		GameObject panel = new GameObject (name, typeof(RectTransform));
		panel.tag = "UI Panel";
		panel.GetComponent<RectTransform> ().sizeDelta = new Vector2 (300, 400);
		return panel;
	}

	static void BuildResourcePanel () {
		GameObject panel = SlidingPanel ("ResourcePanel");
		ResourcePanelManager resources = panel.AddComponent<ResourcePanelManager> ();
		resources.baseWidth = 1024;
		resources.lerpSpeed = 5;
		resources.territoryAudio = panel.AddComponent<AudioSource> ();
		resources.playerSliders = ResourceBars ("Player", panel.transform);
		resources.orangeSliders = ResourceBars ("Orange", panel.transform);
		resources.greenSliders = ResourceBars ("Green", panel.transform);
		resources.purpleSliders = ResourceBars ("Purple", panel.transform);
		GameObject bar = new GameObject ("Resource Bar");
		resources.playerText = new Text[7];
		for (int i = 0; i < 7; i++)
			resources.playerText[i] = UI<Text> ("Your " + GameManager.GetResourceName (GameManager.Faction.ToArray ()[i], true), bar.transform);
	}

	static Slider[] ResourceBars (string faction, Transform panel) {
		Slider[] bars = new Slider[7];
		for (int i = 0; i < 7; i++) {
			bars[i] = UI<Slider> (faction + " " + GameManager.GetResourceName (GameManager.Faction.ToArray ()[i], true), panel);
			UI<Text> (bars[i].name, bars[i].transform);
		}
		return bars;
	}

	static void BuildIFFPanel () {
		GameObject panel = SlidingPanel ("IFFPanel");
		IFFPanelManager iff = panel.AddComponent<IFFPanelManager> ();
		iff.baseWidth = 1024;
		iff.lerpSpeed = 5;
		iff.orangeSliders = StageBars ("Orange", panel.transform, out iff.orangeAnim);
		iff.greenSliders = StageBars ("Green", panel.transform, out iff.greenAnim);
		iff.purpleSliders = StageBars ("Purple", panel.transform, out iff.purpleAnim);
	}

	static Slider[] StageBars (string faction, Transform panel, out Animator anim) {
		anim = UI<Animator> (faction + " Standing", panel);
		Slider[] bars = new Slider[8];
		for (int i = 0; i < 8; i++)
			bars[i] = UI<Slider> (faction + " Stage " + (i + 1), anim.transform);
		return bars;
	}

	// Upgrades 0 to 3 are the ship's attack, 4 to 6 its defense (GameManager's upgrade indexes).
	// Each level is a picture; every four levels are paid in the next resource of the tab.
	static void BuildUpgradePanel () {
		GameObject panel = SlidingPanel ("UpgradePanel");
		UpgradePanelManager upgrades = panel.AddComponent<UpgradePanelManager> ();
		upgrades.baseWidth = 1024;
		upgrades.lerpSpeed = 5;
		upgrades.startingCost = 20;
		upgrades.defaultImage = new Texture ();
		upgrades.selectedImage = new Texture ();
		upgrades.defaultColor = Color.white;
		upgrades.highlightedColor = Color.green;
		upgrades.deniedColor = Color.red;
		upgrades.confirmedColor = Color.cyan;
		upgrades.attackText = new Text[3];
		upgrades.defenseText = new Text[2];
		for (int i = 0; i < 5; i++) {
			Text cost = UI<Text> (GameManager.GetResourceName (GameManager.Faction.ToArray ()[i]) + " Cost", panel.transform);
			if (i < 3)
				upgrades.attackText[i] = cost;
			else
				upgrades.defenseText[i - 3] = cost;
		}
		upgrades.tabs = new[] { Child (panel.transform, "Attack Tab"), Child (panel.transform, "Defense Tab") };
		for (int u = 0; u < 7; u++) {
			UpgradeController upgrade = UI<UpgradeController> ("Upgrade" + u, upgrades.tabs[u < 4 ? 0 : 1].transform);
			upgrade.upgradeNum = u;
			upgrade.attackUpgrades = u < 4;
			upgrade.costIndexes = u < 4 ? new[] { 0, 1, 2 } : new[] { 3, 4 };
			upgrade.upgradeImages = new RawImage[upgrade.costIndexes.Length * 4];
			for (int level = 0; level < upgrade.upgradeImages.Length; level++)
				upgrade.upgradeImages[level] = UI<RawImage> ("Level " + (level + 1), upgrade.transform);
		}
	}

	// The "GameController"-tagged canvas: entering the looked-at system, the victory panel, and the
	// carnage report (up as built; the first GameManager hides it at the campaign's start).
	static void BuildGalaxyController () {
		GameObject controller = new GameObject ("GameController");
		controller.tag = "GameController";
		EnterSystem enter = controller.AddComponent<EnterSystem> ();
		enter.victoryPanel = Child (controller.transform, "Victory Panel");
		UI<Text> ("Victory Text", enter.victoryPanel.transform).text = "Victory: no faction holds a system";
		enter.victoryPanel.SetActive (false);

		CarnageReport report = controller.AddComponent<CarnageReport> ();
		report.open = controller.AddComponent<AudioSource> ();
		report.close = controller.AddComponent<AudioSource> ();
		report.hidePanel = Child (controller.transform, "Carnage Report");
		report.title = UI<Text> ("Report Title", report.hidePanel.transform);
		report.gained = UI<Text> ("Report Gained", report.hidePanel.transform);
		report.gained.text = "Gained in ";
		report.resourceGainedTexts = new Text[7];
		report.resourceCollectedTexts = new Text[7];
		for (int i = 0; i < 7; i++) {
			report.resourceGainedTexts[i] = UI<Text> ("Gained " + (i + 1), report.hidePanel.transform);
			report.resourceCollectedTexts[i] = UI<Text> ("Collected " + (i + 1), report.hidePanel.transform);
		}
		CloseReportButton close = UI<CloseReportButton> ("CloseReport", report.hidePanel.transform);
		close.report = report;
	}

	// The report's close button: its two OnClick listeners hide the report and tell CarnageReport.
	class CloseReportButton : MonoBehaviour {
		public CarnageReport report;

		void CarnageReportClosed () {
			report.hidePanel.SetActive (false);
			report.CarnageReportClosed ();
		}
	}

	static T UI<T> (string name, Transform parent, bool enabled = true) where T : Component {
		T component = Child (parent, name).AddComponent<T> ();
		if (component is Behaviour behaviour)
			behaviour.enabled = enabled;
		return component;
	}
}
