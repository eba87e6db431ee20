/*
 * Runs the galaxy map as a persistent singleton that keeps the star list, five faction records and
 * the player's stock across scene loads. The Neutral faction's records double as the player's own,
 * since fuel, purchases and allocation menus all draw on them. Start builds the factions on first
 * load and then calls Initialize. On every later load, a second GameManager hands its scene
 * references to the existing instance, which collects resources and calls Initialize again.
 * Initialize spawns the stars and starts AdvanceFactions, which resolves each AI faction's attack
 * and then has SetNextTargets pick new targets. EnterSystem runs CheckForPlayerConflict, which
 * commits resources and loads a scenario scene; ReturnFromMission, AddResources and SetIFFChange
 * record outcomes that the next Initialize applies.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton component; the first instance keeps itself alive through DontDestroyOnLoad in
/// Initialize, and later copies destroy themselves in Start.
/// </summary>
public class GameManager : MonoBehaviour {

    /// <summary>
    /// Inspector-defined star. Its data survives scene loads, while its scene object in star is
    /// spawned anew on each Initialize.
    /// </summary>
    [System.Serializable]
    public class Star {

        public GameObject prefab;
        public Owner owner;
        public Vector3 pos;
        public string designation;
        public Significance significance;
        /// <summary>
        /// Only the letters A, B, C, F, L, M, R and T place the star in a sector group. A star with
        /// any other letter is left unparented and is skipped by all per-sector counting.
        /// </summary>
        public char sectorDesignation;
        public Material skybox;
        
        /// <summary>
        /// Filled by Initialize with the instantiated prefab that carries the StarController.
        /// </summary>
        [HideInInspector]
        public GameObject star;

    }

    /// <summary>
    /// Per-owner game state: stars held, candidate targets, stock, current attack and the player's
    /// standing with this owner.
    /// </summary>
    [System.Serializable]
    public class Faction {

        public Owner owner;
        public Star origin;
        public Star target;
        /// <summary>
        /// Holds Star entries, not StarControllers. Reset replaces it, and Initialize refills it
        /// from each star's owner.
        /// </summary>
        public ArrayList controlled;
        public ArrayList destination;
        /// <summary>
        /// line[0] spans origin to target; line[1] is the moving segment whose end Update slides
        /// along that path.
        /// </summary>
        public LineRenderer[] line;
        public Vector3 linePos;

        /// <summary>
        /// One entry per kind in ToArray order; the Shop entry is the currency shown as Space Bucks
        /// or Credits.
        /// </summary>
        public Dictionary<Significance, int> resources;
        public Color color;

        /// <summary>
        /// Cooldown in turns. A lost battle adds 2 and each Reset subtracts 1 while it is not
        /// negative, so it can reach -1. A random destination is taken only at exactly 0, and a
        /// negative value gets 4 or 5 added by SetNextTargets.
        /// </summary>
        public int waitTime;

        /// <summary>
        /// Holds the attack entries this faction commits through AllocateOffense and the defense
        /// entries that its current target's owner commits against it through AllocateDefense.
        /// AdvanceFactions reads both from the attacker's record.
        /// </summary>
        public Dictionary<Significance, int> resourcesAllocated;
        /// <summary>
        /// Defense the player assigned against this faction in DoneAllocating; it is used when this
        /// faction attacks a Neutral star and is cleared after the battle.
        /// </summary>
        public int playerDefense;
        /// <summary>
        /// Player standing stage, kept between 1 and 7 by UpdateIFF. At 3 or below, this faction
        /// leaves Neutral stars alone: it never targets them, and GetContested counts them as
        /// settled.
        /// </summary>
        public int playerIFF;
        /// <summary>
        /// Progress within the current stage, from 0 to 1.
        /// </summary>
        public float playerIFFPrc;

        /// <summary>
        /// startResources needs at least seven values in ToArray order. controlled, destination and
        /// line stay null until Reset runs, which Initialize does before any use.
        /// </summary>
        public Faction(Owner faction, int[] startResources, Color factionColor) {
            owner = faction;
            color = factionColor;
            resources = new Dictionary<Significance, int> ();
            resources.Add (Significance.Attack1, startResources[0]);
            resources.Add (Significance.Attack2, startResources[1]);
            resources.Add (Significance.Attack3, startResources[2]);
            resources.Add (Significance.Defense1, startResources[3]);
            resources.Add (Significance.Defense2, startResources[4]);
            resources.Add (Significance.Fuel, startResources[5]);
            resources.Add (Significance.Shop, startResources[6]);
            waitTime = 0;

            resourcesAllocated = new Dictionary<Significance, int> ();
            resourcesAllocated.Add (Significance.Attack1, 0);
            resourcesAllocated.Add (Significance.Attack2, 0);
            resourcesAllocated.Add (Significance.Attack3, 0);
            resourcesAllocated.Add (Significance.Defense1, 0);
            resourcesAllocated.Add (Significance.Defense2, 0);
            playerDefense = 0;
            playerIFF = 4;
            playerIFFPrc = 0.5f;
        }

        /// <summary>
        /// Runs once per Initialize, giving the faction empty star lists and an empty line pair
        /// before the stars are spawned again.
        /// </summary>
        public void Reset() {
            controlled = new ArrayList ();
            destination = new ArrayList ();
            line = new LineRenderer[2];
            linePos = Vector3.zero;
            if (waitTime >= 0)
                waitTime--;
        }

        /// <summary>
        /// Returns the sector groups in which this faction holds at least one star but has not yet
        /// settled the rest of the group.
        /// </summary>
        public List<Transform> GetContested(Transform[] sectorGroups) {
            List<Transform> contested = new List<Transform> ();
            foreach (Transform group in sectorGroups) {
                int owned = 0;
                int lastIndex = - 1;
                int settledNeutral = 0;
                foreach (StarController star in group.GetComponentsInChildren<StarController> ()) {
                    lastIndex += 1;
                    if (star.currentOwner == owner)
                        owned += 1;
                    if (star.currentOwner == Owner.Neutral && playerIFF <= 3)
                        settledNeutral += 1;
                }
                // lastIndex ends at one less than the star count, shop included. In a group of
                // five stars, owning 2 gives 2 < 4 and the group is contested; owning 4 gives 4 <
                // 4 and it is not.
                if (owned > 0 && owned + settledNeutral < lastIndex)
                    contested.Add (group);
            }
            return contested;
        }

        /// <summary>
        /// Picks a random star in targetSector that is not a shop and not this faction's, skipping
        /// Neutral stars unless playerIFF is above 3, and maps it back to its Star through the
        /// singleton. Returns null when targetSector is not one of the groups.
        /// </summary>
        public Star GetUncontrolledStarInSector(Transform[] sectorGroups, Transform targetSector) {
            foreach (Transform group in sectorGroups) {
                if (group.Equals (targetSector)) {
                    ArrayList uncontrolled = new ArrayList ();
                    foreach (StarController star in group.GetComponentsInChildren<StarController> ()) {
                        if (star.significance != Significance.Shop && star.currentOwner != owner) {
                            if (star.currentOwner != Owner.Neutral || playerIFF > 3)
                                uncontrolled.Add (star);
                        }
                    }
                    return GameManager.instance.GetStarFromController (uncontrolled [Random.Range (0, uncontrolled.Count)] as StarController);
                }
            }
            return null;
        }

        /// <summary>
        /// Same seven-entry order as ToArray and the constructor, which is the order UpdateSliders
        /// receives.
        /// </summary>
        public int[] GetResources() {
            return new int[] {
                resources[Significance.Attack1],
                resources[Significance.Attack2],
                resources[Significance.Attack3],
                resources[Significance.Defense1],
                resources[Significance.Defense2],
                resources[Significance.Fuel],
                resources[Significance.Shop]
            };
        }

        /// <summary>
        /// Canonical order of the seven resource kinds; None is left out.
        /// </summary>
        public static Significance[] ToArray() {
            return new Significance[] {
                Significance.Attack1,
                Significance.Attack2,
                Significance.Attack3,
                Significance.Defense1,
                Significance.Defense2,
                Significance.Fuel,
                Significance.Shop
            };
        }

    }

    /// <summary>
    /// Grey stars lead to the bandit scenarios in GetStarSituation, and Neutral's records stand for
    /// the player.
    /// </summary>
    public enum Owner {
        Grey,
        Orange,
        Green,
        Purple,
        Neutral
    }

    /// <summary>
    /// What a star yields each turn. None yields nothing, and Shop stars are never targeted;
    /// CheckShopOwners decides their owner.
    /// </summary>
    public enum Significance {
        None,
        Attack1,
        Attack2,
        Attack3,
        Defense1,
        Defense2,
        Fuel,
        Shop
    }

    [HideInInspector]
    public static GameManager instance;

    /// <summary>
    /// Star indices are referenced by currentStar and by the three startingControlledStars vectors.
    /// </summary>
    public Star[] stars;
    /// <summary>
    /// Index into stars of the system the player is at, or most recently entered.
    /// </summary>
    public int currentStar;

    public bool inGalaxy;

    /// <summary>
    /// Adjacency radius: stars this close count as neighbors for targeting, path lines and debug
    /// rays.
    /// </summary>
    public float maxDistance;

    /// <summary>
    /// Each vector packs three star indices in x, y and z, which SetStartingStars casts to int and
    /// hands to the first, second and third empire.
    /// </summary>
    public Vector3 startingControlledStars1;
    public Vector3 startingControlledStars2;
    public Vector3 startingControlledStars3;

    /// <summary>
    /// Template only. CreateLine rewrites its endpoints, and callers Instantiate a copy.
    /// </summary>
    public LineRenderer pathLine;

    /// <summary>
    /// Index 0 is used for attack kinds, 1 for defense kinds, 2 for fuel and 3 for shops.
    /// </summary>
    public RawImage[] sigImages;

    /// <summary>
    /// One image per sector, in the same order as sectorGroups, so at least eight are needed.
    /// </summary>
    public Image[] sectors;
    public Image border;

    public float fuelMultiplier;

    /// <summary>
    /// Written by SetSectorColors. sectorColorsA holds the same colors with alpha zero.
    /// </summary>
    [HideInInspector]
    public Color[] sectorColors;
    [HideInInspector]
    public Color[] sectorColorsA;

    /// <summary>
    /// Holds all five owners, so factions[star.owner] never misses a key.
    /// </summary>
    private Dictionary<Owner, Faction> factions;
    /// <summary>
    /// Net change to the player's stock since the last Initialize, kept by AddResources,
    /// SubResources and AddCredits. Initialize reports its Shop part and then zeroes every entry.
    /// </summary>
    private Dictionary<Significance, int> resourceChange;
    /// <summary>
    /// Pending IFF deltas per owner, applied once by the next Initialize and then cleared.
    /// </summary>
    private Dictionary<Owner, float> IFFChange;

    /// <summary>
    /// Neighbor path lines from SetNextTargets. They start hidden, and the O key toggles them.
    /// </summary>
    private ArrayList linePaths;
    private ArrayList uiPanels;

    private Transform[] sectorGroups;

    private int[] upgrades;

    /// <summary>
    /// Count of open menus; IsMenuClosed is true only when it is zero.
    /// </summary>
    private int menuOpen;

    /// <summary>
    /// Cleared at the start of Initialize and set again at the end of SetNextTargets; Update does
    /// nothing while it is false.
    /// </summary>
    private bool initialized;
    /// <summary>
    /// AdvanceFactions polls this flag until CarnageReportClosed sets it.
    /// </summary>
    private bool reportClosed;

    private bool victory;

    /// <summary>
    /// CheckForPlayerConflict polls this flag until DoneAllocating clears it.
    /// </summary>
    private bool allocating;

    /// <summary>
    /// Slot 0 is the defender of the entered star and slots 1 to 3 are its attackers. Slots past
    /// the attacker count keep whatever they held before.
    /// </summary>
    private Owner[] opposition;
    private string nextSituation;

    /// <summary>
    /// The first instance builds all state. A later copy, created when the galaxy scene loads
    /// again, passes its scene references to the instance and removes itself.
    /// </summary>
    void Start () {
        if (instance == null) {
            instance = this;

            // The six cases are the six orderings of the three empires, so each empire's starting
            // stars are chosen at random.
            switch (Random.Range (0, 6)) { //control stars
                case 0: SetStartingStars(Owner.Orange, Owner.Green, Owner.Purple); break;
                case 1: SetStartingStars (Owner.Orange, Owner.Purple, Owner.Green); break;
                case 2: SetStartingStars (Owner.Green, Owner.Purple, Owner.Orange); break;
                case 3: SetStartingStars (Owner.Green, Owner.Orange, Owner.Purple); break;
                case 4: SetStartingStars (Owner.Purple, Owner.Orange, Owner.Green); break;
                case 5: SetStartingStars (Owner.Purple, Owner.Green, Owner.Orange); break;
            }

            uiPanels = new ArrayList ();
            foreach (GameObject uiPanel in GameObject.FindGameObjectsWithTag ("UI Panel")) {
                uiPanels.Add (uiPanel);
            }
            // No report is shown on the first start, and reportClosed is set so AdvanceFactions
            // does not wait.
            GameObject.FindGameObjectWithTag ("GameController").GetComponentInChildren<CarnageReport>().hidePanel.SetActive(false);
            reportClosed = true;

            factions = new Dictionary<Owner, Faction> ();
            // Colors are given in 0 to 255 units and divided into Unity's 0 to 1 range.
            factions [Owner.Orange] = new Faction (Owner.Orange, new int[] {
                200, 200, 200, 200, 200, 200, 200
            }, new Color (255/255.0f, 125/255.0f, 0/255.0f));
            factions [Owner.Green] = new Faction (Owner.Green, new int[] {
                200, 200, 200, 200, 200, 200, 200
            }, Color.green);
            factions [Owner.Purple] = new Faction (Owner.Purple, new int[] {
                200, 200, 200, 200, 200, 200, 200
            }, new Color (150/255.0f, 0/255.0f, 255/255.0f));
            // Grey starts with nothing and Neutral (the player) with 100 of each kind.
            factions[Owner.Grey] = new Faction(Owner.Grey, new int[] {
                0, 0, 0, 0, 0, 0, 0
            }, new Color(100/255.0f, 100/255.0f, 100/255.0f));
            factions[Owner.Neutral] = new Faction(Owner.Neutral, new int[] {
                100, 100, 100, 100, 100, 100, 100
            }, Color.white);

            resourceChange = new Dictionary<Significance, int>();
            resourceChange[Significance.Attack1] = 0;
            resourceChange[Significance.Attack2] = 0;
            resourceChange[Significance.Attack3] = 0;
            resourceChange[Significance.Defense1] = 0;
            resourceChange[Significance.Defense2] = 0;
            resourceChange[Significance.Fuel] = 0;
            resourceChange[Significance.Shop] = 0;

            upgrades = new int[7];

            Initialize ();
            // On this first run no faction has a target yet, so AdvanceFactions reaches
            // SetNextTargets before its first yield.
            initialized = true;

            ResourcePanelManager.instance.UpdateSliders(factions[Owner.Neutral].GetResources(), 
                factions[Owner.Orange].GetResources(), factions[Owner.Green].GetResources(), factions[Owner.Purple].GetResources(), Faction.ToArray());
        } else if (instance != this) {
            // Scene objects from the reloaded scene replace the stale ones the persistent instance
            // still holds. The instance's sectors array must be at least as long as this one's.
            for (int i=0; i<sectors.Length; i++) {
                instance.sectors [i] = sectors [i];
            }
            instance.uiPanels = new ArrayList ();
            foreach (GameObject uiPanel in GameObject.FindGameObjectsWithTag ("UI Panel")) {
                instance.uiPanels.Add (uiPanel);
            }
            instance.border = border;
            // Makes the next AdvanceFactions count the report as an open menu and wait until it is
            // closed.
            instance.reportClosed = false;

            // Must come before Initialize, because the Reset calls inside Initialize empty the
            // controlled lists that this income is based on.
            instance.ObtainResources();

            instance.Initialize ();
            DestroyImmediate (gameObject);
        }
	}
	
	/// <summary>
	/// Neighbor rays are drawn from both ends, each halfway, so every pair shows as one green
	/// segment in the Scene view.
	/// </summary>
	void Update () {
        if (!initialized)
            return;
        foreach (Star star0 in stars) {
            foreach (Star star1 in stars) {
                if (star0 != star1) {
                    if (Vector3.Distance (star0.pos, star1.pos) <= maxDistance) {
                        Debug.DrawRay (star0.pos, (star1.pos - star0.pos) / 2.0f, Color.green);
                    }
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.O)) {
            foreach (LineRenderer line in linePaths) {
                line.enabled = !line.enabled;
            }
        }

        foreach (Faction faction in factions.Values) {
            // Grey never gets a target, so it has no line to animate.
            if (faction.owner == Owner.Grey)
                continue;
            // line[0] is set only when SetNextTargets or HoverStar gave this faction a path.
            if (faction.line[0] != null) {
                // The step is the whole origin-to-target vector per second, so one pass takes
                // about one second whatever the length. Past the target, the end jumps back to
                // origin and the pass repeats.
                faction.linePos += (faction.target.pos - faction.origin.pos) * Time.deltaTime;
                if (Vector3.Distance (faction.origin.pos, faction.linePos) > Vector3.Distance (faction.origin.pos, faction.target.pos))
                    faction.linePos = faction.origin.pos;
                faction.line [1].SetPosition (1, faction.linePos);
            }
        }
	}

    /// <summary>
    /// Rebuilds the galaxy from the persistent data: it resets factions, creates the sector groups,
    /// applies the last mission's result, spawns the stars, reports gains, applies pending IFF
    /// changes and starts the next round.
    /// </summary>
    public void Initialize () {
        Cursor.visible = true;
        initialized = false;
        DontDestroyOnLoad (this);
        factions[Owner.Orange].Reset();
        factions[Owner.Green].Reset();
        factions[Owner.Purple].Reset();
        factions[Owner.Grey].Reset();
        factions[Owner.Neutral].Reset();

        linePaths = new ArrayList ();

        // New sector groups are created on each call, indexed in the same order as the sectors
        // images and the switch below.
        sectorGroups = new Transform[8];
        sectorColors = new Color[8];
        sectorColorsA = new Color[8];

        opposition = new Owner[4];

        menuOpen = 0;

        sectorGroups [0] = new GameObject ("Sector A").transform;
        sectorGroups [1] = new GameObject ("Sector B").transform;
        sectorGroups [2] = new GameObject ("Sector C").transform;
        sectorGroups [3] = new GameObject ("Sector F").transform;
        sectorGroups [4] = new GameObject ("Sector L").transform;
        sectorGroups [5] = new GameObject ("Sector M").transform;
        sectorGroups [6] = new GameObject ("Sector R").transform;
        sectorGroups [7] = new GameObject ("Sector T").transform;

        Owner owner = Owner.Neutral;
        // After a won mission at a non-shop star, the star passes to Neutral before spawning, so
        // the player's controlled list already includes it. The previous owner is kept so it can
        // pay the winnings below.
        if (victory) {
            if (stars [currentStar].significance != Significance.Shop) {
                owner = stars [currentStar].owner;
                stars [currentStar].owner = Owner.Neutral;
            }
        }
        foreach (Star star in stars) {
            star.star = Instantiate (star.prefab, star.pos, Quaternion.identity) as GameObject;
            star.star.GetComponent<StarController> ().Initialize (star.designation, star.sectorDesignation, star.owner, star.significance);
            // Registers the star with its owner, which is how controlled lists are rebuilt after
            // Reset.
            factions [star.owner].controlled.Add (star);
            // Each producing star gets a copy of its icon, placed up and right on its panel at
            // twice the scale.
            if (star.significance != Significance.None) {
                GameObject panel = star.star.GetComponent<StarController> ().innerPanel;
                GameObject img = (Instantiate (GetSigImage (star.significance)) as RawImage).gameObject;
                img.transform.SetParent (panel.transform, false);
                img.transform.localPosition = Vector3.up + Vector3.right;
                img.transform.localScale *= 2.0f;
            }
            switch (star.sectorDesignation) {
                case 'A': star.star.transform.SetParent (sectorGroups [0]); break;
                case 'B': star.star.transform.SetParent (sectorGroups [1]); break;
                case 'C': star.star.transform.SetParent (sectorGroups [2]); break;
                case 'F': star.star.transform.SetParent (sectorGroups [3]); break;
                case 'L': star.star.transform.SetParent (sectorGroups [4]); break;
                case 'M': star.star.transform.SetParent (sectorGroups [5]); break;
                case 'R': star.star.transform.SetParent (sectorGroups [6]); break;
                case 'T': star.star.transform.SetParent (sectorGroups [7]); break;
            }
        }

        inGalaxy = true;
        Dictionary<Significance, int> gained = GetSigDict ();
        if (owner != Owner.Neutral) {
            // The loser has already lost the star at this point. An owner left with 5 stars and
            // 200 Attack1 pays 200 / 7 = 28.
            gained = GetVictoryWinnings (Owner.Neutral, owner);
        }
        // Only the Shop entry of resourceChange is added to the report before all entries are
        // zeroed.
        gained[Significance.Shop] += resourceChange[Significance.Shop];
        GameObject.FindGameObjectWithTag ("GameController").GetComponentInChildren<CarnageReport> ().UpdateGained (gained.Values);
        resourceChange = GetSigDict ();

        if (IFFChange != null) {
            foreach (Owner faction in IFFChange.Keys) {
                UpdateIFF (faction, IFFChange [faction]);
            }
            IFFChange = null;
        }

        // Started by name; it runs synchronously until its first yield.
        StartCoroutine ("AdvanceFactions");
    }

    /// <summary>
    /// One round of AI moves. It waits for the report, resolves each empire's attack with camera
    /// zooms between them, then updates shops, targets and sliders and checks whether all empires
    /// are gone.
    /// </summary>
    public IEnumerator AdvanceFactions() {
        if (!reportClosed)
            MenuOpened ();
        while (!reportClosed) {
            yield return new WaitForSeconds (.5f);
        }

        // Only Orange, Green and Purple attack, and only when SetNextTargets gave them a target.
        foreach (Faction faction in factions.Values) {
            if (faction.target != null && faction.owner != Owner.Grey && faction.owner != Owner.Neutral) {
                // The player's mission decides a battle at the star they just visited. A player
                // loss lets the attacker take it; a player win counts as the attacker's defeat.
                if (faction.target.Equals (stars[currentStar])) {
                    yield return new WaitForSeconds (1.0f);
                    faction.target.star.GetComponentInChildren <ZoomToStar>().Zoom();
                    if (!victory) {
                        GetVictoryWinnings (faction.owner, faction.target.owner);
                        // The old owner is marked as non-owner and dropped from its list before
                        // the star and controller switch to the attacker, keeping owner fields and
                        // controlled lists in step.
                        faction.target.star.GetComponent<StarController> ().SetNonowner (faction.target.owner);
                        factions [faction.target.owner].controlled.Remove (faction.target);
                        faction.target.owner = faction.owner;
                        faction.controlled.Add (faction.target);
                        faction.target.star.GetComponent<StarController> ().SetOwner (faction.owner);
                        faction.target.star.GetComponentInChildren<Animator>().SetTrigger("Victory");
                    } else {
                        faction.waitTime += 2;
                        faction.target.star.GetComponent<StarController> ().SetNonowner (faction.owner);
                        faction.target.star.GetComponentInChildren<Animator>().SetTrigger("Defeat");
                    }
                } else {
                    // Automatic restocking: each kind below 50 costs 200 Shop for 100 more, while
                    // Shop exceeds 200. With Attack1 at 40, Attack2 at 30 and Shop at 450, both
                    // kinds are restocked and Shop ends at 50.
                    foreach (Significance res in Faction.ToArray ()) {
                        if (res == Significance.Shop)
                            continue;
                        if (faction.resources [res] < 50 && faction.resources [Significance.Shop] > 200) {
                            faction.resources [res] += 100;
                            faction.resources [Significance.Shop] -= 200;
                        }
                    }

                    // Offense is the three attack entries; defense is what the target's owner
                    // committed, stored on this attacker by AllocateDefense.
                    float offenseResourcesAllocated = faction.resourcesAllocated [Significance.Attack1] + faction.resourcesAllocated [Significance.Attack2] + faction.resourcesAllocated [Significance.Attack3];
                    float defenseResourcesAllocated = faction.resourcesAllocated [Significance.Defense1] + faction.resourcesAllocated [Significance.Defense2];

                    yield return new WaitForSeconds (1.0f);
                    faction.target.star.GetComponentInChildren <ZoomToStar>().Zoom();
                    // A Neutral target is defended by the player's allocation, and a Grey one
                    // always by 30.
                    if (faction.target.owner == Owner.Neutral)
                        defenseResourcesAllocated = faction.playerDefense;
                    else if (faction.target.owner == Owner.Grey)
                        defenseResourcesAllocated = 30;
                    faction.playerDefense = 0;

                    // The roll is uniform on [-T, T] with T = offense + defense, and the attacker
                    // wins below 1.5 × (offense - defense). For offense 60 and defense 30, T is
                    // 90, the threshold is 45 and the win chance is 135 / 180 = 0.75. With both at
                    // zero the roll is 0 and the attacker loses.
                    float success  = Random.Range (-(offenseResourcesAllocated + defenseResourcesAllocated), offenseResourcesAllocated + defenseResourcesAllocated);
                    if (success < (offenseResourcesAllocated - defenseResourcesAllocated) * 1.5f) {
                        GetVictoryWinnings (faction.owner, faction.target.owner);
                        faction.target.star.GetComponent<StarController> ().SetNonowner (faction.target.owner);
                        factions [faction.target.owner].controlled.Remove (faction.target);
                        faction.target.owner = faction.owner;
                        faction.controlled.Add (faction.target);
                        faction.target.star.GetComponent<StarController> ().SetOwner (faction.owner);
                        faction.target.star.GetComponentInChildren<Animator>().SetTrigger("Victory");
                    } else {
                        // A loss keeps the star with its owner and delays the faction's next
                        // random attack by two turns.
                        faction.waitTime += 2;
                        faction.target.star.GetComponent<StarController> ().SetNonowner (faction.owner);
                        faction.target.star.GetComponentInChildren<Animator>().SetTrigger("Defeat");
                    }
                }
                yield return new WaitForSeconds (3.0f);
                faction.target.star.GetComponentInChildren <ZoomToStar>().Unzoom();

                yield return new WaitForSeconds (.5f);
            }
        }

        CheckShopOwners ();

        SetNextTargets ();

        yield return new WaitForSeconds (.5f);

        ResourcePanelManager.instance.UpdateSliders(factions[Owner.Neutral].GetResources(), 
            factions[Owner.Orange].GetResources(), factions[Owner.Green].GetResources(), factions[Owner.Purple].GetResources(), Faction.ToArray());

        // Victory is shown once none of the three empires holds any star.
        if (factions[Owner.Orange].controlled.Count == 0 && factions[Owner.Green].controlled.Count == 0 && factions[Owner.Purple].controlled.Count == 0)
            GameObject.FindGameObjectWithTag ("GameController").GetComponent<EnterSystem> ().victoryPanel.SetActive (true);
    }

    /// <summary>
    /// Gives each sector's shop to the owner of all of its other stars, checking Orange, Green,
    /// Purple and then Neutral, and otherwise to Grey. It expects every sector group to hold a shop
    /// star. A group with only its shop gives the shop to Orange, since 0 equals a count of 0.
    /// </summary>
    private void CheckShopOwners() {
        foreach (Transform group in sectorGroups) {
            Star shop = null;
            int count = 0;
            Dictionary<Owner, int> owners = new Dictionary<Owner, int> ();
            owners.Add (Owner.Orange, 0);
            owners.Add (Owner.Green, 0);
            owners.Add (Owner.Purple, 0);
            owners.Add (Owner.Grey, 0);
            owners.Add (Owner.Neutral, 0);
            foreach (StarController star in group.GetComponentsInChildren<StarController> ()) {
                if (star.significance != Significance.Shop) {
                    count += 1;
                    owners [star.currentOwner] += 1;
                } else
                    shop = GetStarFromController (star);
            }
            if (owners [Owner.Orange] == count) {
                shop.owner = Owner.Orange;
                shop.star.GetComponent<StarController>().SetOwner(Owner.Orange);
            } else if (owners [Owner.Green] == count) {
                shop.owner = Owner.Green;
                shop.star.GetComponent<StarController>().SetOwner(Owner.Green);
            } else if (owners [Owner.Purple] == count) {
                shop.owner = Owner.Purple;
                shop.star.GetComponent<StarController>().SetOwner(Owner.Purple);
            } else if (owners [Owner.Neutral] == count) {
                shop.owner = Owner.Neutral;
                shop.star.GetComponent<StarController>().SetOwner(Owner.Neutral);
            } else {
                shop.owner = Owner.Grey;
                shop.star.GetComponent<StarController>().SetOwner(Owner.Grey);
            }
        }
    }

    /// <summary>
    /// Builds each empire's candidate targets from neighbor pairs, then picks one target per empire
    /// and draws its attack path.
    /// </summary>
    private void SetNextTargets () {
        foreach (Star star0 in stars) {
            if (star0.significance != Significance.Shop) {
                foreach (Star star1 in stars) {
                    if (star0 != star1) {
                        if (star1.significance != Significance.Shop) {
                            if (Vector3.Distance (star0.pos, star1.pos) <= maxDistance) {
                                foreach (Faction faction in factions.Values) {
                                    if (faction.owner != Owner.Grey && faction.owner != Owner.Neutral) {
                                        if (faction.controlled.Contains (star0) && !faction.controlled.Contains (star1)) {
                                            // A neighbor is a candidate if it is not Neutral, or
                                            // if the faction's stage with the player is above 3.
                                            if (star1.owner != Owner.Neutral || faction.playerIFF > 3) {
                                                // The check keeps destinations unique, but a path
                                                // line is added for every bordering pair and
                                                // faction.
                                                if (!faction.destination.Contains (star1))
                                                    faction.destination.Add (star1);
                                                // CreateLine returns the shared template, so it must
                                                // be copied before the next CreateLine call changes
                                                // it.
                                                linePaths.Add (Instantiate(CreateLine (star0.pos, star1.pos)));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        foreach (LineRenderer line in linePaths) {
            line.enabled = false;
        }

        foreach (Faction faction in factions.Values) {
            // Clears every owner's path, including Neutral's, before new ones are chosen.
            faction.origin = null;
            faction.target = null;
            if (faction.owner != Owner.Grey && faction.owner != Owner.Neutral) {
                if (faction.controlled.Count > 0) {
                    List<Transform> contested = faction.GetContested (sectorGroups);
                    Transform targetSector = null;
                    // Contested sectors come first, then a random destination when the cooldown is
                    // exactly 0, otherwise the cooldown is pushed on.
                    if (contested.Count > 0) {
                        targetSector = contested [Random.Range (0, contested.Count)];
                        faction.target = faction.GetUncontrolledStarInSector (sectorGroups, targetSector);
                    } else if (faction.waitTime == 0 && faction.destination.Count > 0) {
                        faction.target = faction.destination [Random.Range (0, faction.destination.Count)] as Star;
                        // The search starts at the star's own object, so this is never null.
                        // targetSector only serves below as a flag that a target exists.
                        targetSector = faction.target.star.GetComponentInParent<Transform> ();
                    } else if (faction.waitTime < 0) {
                        faction.waitTime += Random.Range (4, 6);
                    }
                    if (targetSector != null) {
                        // The origin is the nearest non-shop star held within twice maxDistance;
                        // with maxDistance 10, only stars closer than 20 qualify.
                        float minDist = maxDistance * 2;
                        Star originStar = null;
                        foreach (Star star in faction.controlled) {
                            if (Vector3.Distance (star.pos, faction.target.pos) < minDist && star.significance != Significance.Shop) {
                                minDist = Vector3.Distance (star.pos, faction.target.pos);
                                originStar = star;
                            }
                        }
                        faction.origin = originStar;
                        faction.line [0] = Instantiate(CreateLine (faction.origin.pos, faction.target.pos));
                        faction.line [1] = Instantiate(CreateLine (faction.origin.pos, faction.origin.pos));
                        faction.linePos = faction.origin.pos;
                        if (faction.target.owner == Owner.Neutral)
                            faction.target.star.GetComponent<StarController> ().DisableSystem (false);
                    }
                }
            }
        }

        // The player's hover line in Update starts from the current star.
        factions [Owner.Neutral].origin = (this.stars [currentStar]);

        SetSectorColors();
        initialized = true;
    }

    /// <summary>
    /// Tints each sector with its leading owner's color, with alpha equal to half that owner's
    /// share of the stars.
    /// </summary>
    private void SetSectorColors() {
        int s = 0;
        foreach (Transform group in sectorGroups) {
            int[] owners = new int[4];
            float total = 0;
            foreach (StarController controller in group.GetComponentsInChildren<StarController>()) {
                // Grey stars count toward total but toward no owner.
                switch (controller.currentOwner) {
                    case Owner.Orange:  owners[0]++; break;
                    case Owner.Green:   owners[1]++; break;
                    case Owner.Purple:  owners[2]++; break;
                    case Owner.Neutral: owners[3]++; break;
                }
                total++;
            }
            Color color = factions[Owner.Orange].color;
            float max = owners[0];
            // Strict greater-than means ties go to the earlier owner in the order Orange, Green,
            // Purple, Neutral.
            if (owners[1] > max) {
                color = factions[Owner.Green].color;
                max = owners[1];
            } if (owners[2] > max) {
                color = factions[Owner.Purple].color;
                max = owners[2];
            } if (owners[3] > max) {
                color = factions[Owner.Neutral].color;
                max = owners[3];
            } if (max == 0) {
                color = factions[Owner.Grey].color;
                max = total;
            }
            color.a = max / total * 0.5f;
            sectors[s].color = color;
            sectorColors[s] = color;
            sectorColorsA[s] = new Color(color.r, color.g, color.b, 0.0f);
            s++;
        }
    }

    /// <summary>
    /// Linear search comparing controllers; returns null when no spawned star carries cont.
    /// </summary>
    public Star GetStarFromController (StarController cont) {
        foreach (Star star in stars) {
            if (star.star.GetComponent<StarController> ().Equals (cont))
                return star;
        }
        return null;
    }

    public Faction GetFaction (Owner owner) { return factions [owner]; }

    /// <summary>
    /// Changes only the stored owner; the spawned controller keeps its state until the next
    /// Initialize spawns it again.
    /// </summary>
    public void SetNewOwner (Owner newOwner) { stars [currentStar].owner = newOwner; }

    /// <summary>
    /// Sets the player's target and starts the entry sequence for every star whose designation
    /// matches.
    /// </summary>
    public void EnterSystem(string designation) {
        for (int i=0; i<stars.Length; i++) {
            if (stars [i].designation.Equals (designation)) {
                factions [Owner.Neutral].target = stars [i];
                StartCoroutine ("CheckForPlayerConflict", i);
            }
        }
    }

    /// <summary>
    /// For each kind, the defender loses resources / (stars held + 2), using integer division, to
    /// the attacker. A defender with 200 Fuel and 3 stars loses 40.
    /// </summary>
    private Dictionary<Significance, int> GetVictoryWinnings (Owner attackers, Owner defenders) {
        Dictionary<Significance, int> winnings = GetSigDict ();
        foreach (Significance res in Faction.ToArray()) {
            winnings [res] += factions [defenders].resources [res] / (factions [defenders].controlled.Count + 2);
            factions [defenders].resources [res] -= winnings [res];
            factions [attackers].resources [res] += winnings [res];
        }
        return winnings;
    }

    /// <summary>
    /// Before the player enters star i, each empire commits offense and the player or the defending
    /// empire commits defense. Then fuel is paid, currentStar moves and the scenario loads.
    /// </summary>
    private IEnumerator CheckForPlayerConflict (int i) {
        foreach (Faction faction in factions.Values) {
            if (faction.owner == Owner.Grey || faction.owner == Owner.Neutral)
                continue;
            // Clears the last round's commitments so AdvanceFactions reads only this round's
            // values.
            faction.resourcesAllocated [Significance.Attack1] = 0;
            faction.resourcesAllocated [Significance.Attack2] = 0;
            faction.resourcesAllocated [Significance.Attack3] = 0;
            faction.resourcesAllocated [Significance.Defense1] = 0;
            faction.resourcesAllocated [Significance.Defense2] = 0;
            if (faction.target != null) {
                AllocateOffense (faction.owner, faction.target.owner);
                if (faction.target.owner == Owner.Neutral) {
                    // The star being entered is skipped, because the mission decides that battle.
                    // For any other player star, the coroutine waits for the allocation menu.
                    if (!faction.target.Equals (stars [i])) {
                        allocating = true;
                        MenuOpened ();
                        GameObject.FindGameObjectWithTag ("Allocation").GetComponent<Allocation> ().OpenMenu (faction.owner, faction.target.star.name);
                        while (allocating) {
                            yield return new WaitForSeconds (0.5f);
                        }
                        MenuClosed ();
                    }
                } else if (faction.target.owner != Owner.Grey) {
                    AllocateDefense (faction.target.owner, faction.owner);
                }
            }
        }
        yield return new WaitForSeconds (0.1f);
        factions [Owner.Neutral].resources [Significance.Fuel] -= stars [i].star.GetComponent<StarController> ().GetFuelCost();
        currentStar = i;
        inGalaxy = false;
		EnterSystemBasedOnSituation (GetStarSituation (stars [i]));
    }

    /// <summary>
    /// resources[0], [1] and [2] come from the player's Attack3, Defense1 and Defense2. Their sum
    /// becomes the defense against faction, and clearing allocating releases the waiting coroutine.
    /// </summary>
    public void DoneAllocating (Owner faction, int[] resources) {
        factions [faction].playerDefense = resources [0] + resources [1] + resources [2];
        factions [Owner.Neutral].resources [Significance.Attack3] -= resources [0];
        factions [Owner.Neutral].resources [Significance.Defense1] -= resources [1];
        factions [Owner.Neutral].resources [Significance.Defense2] -= resources [2];
        allocating = false;
    }

	/// <summary>
	/// Names the encounter at star: "shop", or "bandits" or "faction" followed by the number of
	/// empires targeting it. A Grey star targeted by two empires gives "bandits2".
	/// </summary>
	public string GetStarSituation(Star star) {
		int attackers = 0;
		opposition [0] = star.owner;
		print ("Defender: " + opposition [0].ToString());
        if (star.significance == Significance.Shop) {
            return "shop";
        }
        foreach (Owner faction in factions.Keys) {
            if (faction != Owner.Grey && faction != Owner.Neutral) {
                if (factions [faction].target != null && factions [faction].target == star) {
                    attackers++;
                    opposition [attackers] = faction;
					print ("Attacker " + attackers + ": " + opposition [attackers].ToString());
                }
            }
        }
        if (star.significance == Significance.Shop) {
            return "shop";
        }
        if (attackers == 0) {
            if (star.owner == Owner.Grey)
                return "bandits0";
            else
                return "faction0";
        } else {
            if (star.owner == Owner.Grey)
                return "bandits" + attackers;
            else
                return "faction" + attackers;
        }
    }

    /// <summary>
    /// There are at most three attackers, so the only "0" a situation can contain is a zero count.
    /// With no attackers, bandits lead to an escort scenario 30% of the time.
    /// </summary>
    public void EnterSystemBasedOnSituation (string situation) {
		print ("Situation: " + situation);
        nextSituation = situation;
        if (situation == "shop") {
            Application.LoadLevel ("Shop");
        } else if (situation.Contains ("bandits")) {
            if (situation.Contains ("0")) {
                if (Random.Range (0.0f, 1.0f) < 0.3f)
                    Application.LoadLevel ("Scenario - Escort");
                else
                    Application.LoadLevel ("Scenario - Eliminate 1 Bandits");
            } else
                Application.LoadLevel ("Scenario - Eliminate 2 Bandits");
        } else if (situation.Contains ("0")) {
            Application.LoadLevel ("Scenario - Eliminate 1");
        } else
            Application.LoadLevel ("Scenario - Eliminate 2");
    }

    public string GetNextSituation () {
        return nextSituation;
    }

    /// <summary>
    /// Returns the template icon for sig, or null for None.
    /// </summary>
    public RawImage GetSigImage (Significance sig) {
        RawImage img = null;
        if (sig == Significance.Attack1 || sig == Significance.Attack2 || sig == Significance.Attack3)
            img = sigImages [0];
        if (sig == Significance.Defense1 || sig == Significance.Defense2)
            img = sigImages [1];
        if (sig == Significance.Fuel)
            img = sigImages [2];
        if (sig == Significance.Shop)
            img = sigImages [3];
        return img;
    }

    /// <summary>
    /// The hover path is only created while the player has no target, and it starts at the current
    /// star.
    /// </summary>
    public void HoverStar (GameObject target) {
        if (factions [Owner.Neutral].target == null) {
            foreach (Star star in stars) {
                if (star.star.Equals (target)) {
                    factions [Owner.Neutral].target = star;

                    factions [Owner.Neutral].line [0] = Instantiate(CreateLine (stars [currentStar].pos, factions [Owner.Neutral].target.pos));
                    factions [Owner.Neutral].line [1] = Instantiate(CreateLine (stars [currentStar].pos, stars [currentStar].pos));
                    factions [Owner.Neutral].linePos = stars [currentStar].pos;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Only the star that created the hover path can remove it; both line objects are destroyed.
    /// </summary>
    public void StopHovering (GameObject target) {
        if (factions [Owner.Neutral].target != null) {
            if (factions [Owner.Neutral].target.star.Equals (target)) {
                factions [Owner.Neutral].target = null;
                Destroy (factions [Owner.Neutral].line [0].gameObject);
                Destroy (factions [Owner.Neutral].line [1].gameObject);
                factions [Owner.Neutral].linePos = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Overwrites the inspector owners of nine stars, three per vector.
    /// </summary>
    private void SetStartingStars(Owner owner1, Owner owner2, Owner owner3) {
        stars [(int)startingControlledStars1.x].owner = owner1;
        stars [(int)startingControlledStars1.y].owner = owner2;
        stars [(int)startingControlledStars1.z].owner = owner3;
        stars [(int)startingControlledStars2.x].owner = owner1;
        stars [(int)startingControlledStars2.y].owner = owner2;
        stars [(int)startingControlledStars2.z].owner = owner3;
        stars [(int)startingControlledStars3.x].owner = owner1;
        stars [(int)startingControlledStars3.y].owner = owner2;
        stars [(int)startingControlledStars3.z].owner = owner3;
    }

    /// <summary>
    /// Rewrites and returns the shared template itself, so every caller Instantiates the result at
    /// once to keep its own endpoints.
    /// </summary>
    private LineRenderer CreateLine(Vector3 pos0, Vector3 pos1) {
        LineRenderer line = pathLine;
        line.SetPosition (0, pos0);
        line.SetPosition (1, pos1);
        return line;
    }

    /// <summary>
    /// Commits the same amount from each of the three attack kinds, capped by the smallest stock.
    /// Against Grey it commits 15; otherwise round(2√min). With min 200 that is 28 each, or 84 in
    /// total. Returns the amount times 3.
    /// </summary>
    private float AllocateOffense(Owner owner, Owner target) {
        float bonusPerResourceAllocated = 0;
        int count = 0;
        int min = Mathf.Min (new int[] {
            factions [owner].resources [Significance.Attack1],
            factions [owner].resources [Significance.Attack2],
            factions [owner].resources [Significance.Attack3]
        });
        if (target == Owner.Grey) {
			count = 15;
            count = Mathf.Clamp(count, 0, min);
            factions [owner].resources [Significance.Attack1] -= count;
            factions [owner].resourcesAllocated [Significance.Attack1] = count;
            factions [owner].resources [Significance.Attack2] -= count;
            factions [owner].resourcesAllocated [Significance.Attack2] = count;
            factions [owner].resources [Significance.Attack3] -= count;
            factions [owner].resourcesAllocated [Significance.Attack3] = count;
            bonusPerResourceAllocated = count * 3;
        } else {
            count = Mathf.RoundToInt (Mathf.Sqrt (min) * 2);
            count = Mathf.Clamp (count, 0, min);
            factions [owner].resources [Significance.Attack1] -= count;
            factions [owner].resourcesAllocated [Significance.Attack1] = count;
            factions [owner].resources [Significance.Attack2] -= count;
            factions [owner].resourcesAllocated [Significance.Attack2] = count;
            factions [owner].resources [Significance.Attack3] -= count;
            factions [owner].resourcesAllocated [Significance.Attack3] = count;
            bonusPerResourceAllocated = count * 3;
        }
        return bonusPerResourceAllocated;
    }

    /// <summary>
    /// The defender commits round(2.5√min) from both defense kinds, recorded on the attacker's
    /// allocation. With min 200 that is 35 each, 70 in total, which against offense 84 wins about
    /// 57% of the time.
    /// </summary>
    private float AllocateDefense(Owner owner, Owner attackers) {
        float bonusPerResourceAllocated = 0;
        int min = Mathf.Min (factions [owner].resources [Significance.Defense1], factions [owner].resources [Significance.Defense2]);
        int count = Mathf.RoundToInt (Mathf.Sqrt (min) * 2.5f);
        count = Mathf.Clamp(count, 0, min);
        factions [owner].resources [Significance.Defense1] -= count;
        factions [attackers].resourcesAllocated [Significance.Defense1] = count;
        factions [owner].resources [Significance.Defense2] -= count;
        factions [attackers].resourcesAllocated [Significance.Defense2] = count;
        bonusPerResourceAllocated = count * 2;
        return bonusPerResourceAllocated;
    }

    private char GetSectorFromStar(Star star) { return star.sectorDesignation; }

    /// <summary>
    /// Each producing star adds 35 to 54 of its kind to its owner, since the integer maximum is
    /// exclusive, and shops add currency. The player's share is shown in the carnage report.
    /// </summary>
    private void ObtainResources ()
    {
        Dictionary<Significance, int> collected = GetSigDict ();
        foreach (Faction faction in factions.Values) {
            foreach (Star star in faction.controlled) {
                if (star.significance != Significance.None) {
                    int result = Random.Range (35, 55);
                    faction.resources [star.significance] += result;
                    if (faction.owner == Owner.Neutral) {
                        collected [star.significance] += result;
                    }
                }
            }
        }
        ResourcePanelManager.instance.UpdateSliders(factions[Owner.Neutral].GetResources(), 
            factions[Owner.Orange].GetResources(), factions[Owner.Green].GetResources(), factions[Owner.Purple].GetResources(), Faction.ToArray());
        GameObject.FindGameObjectWithTag ("GameController").GetComponentInChildren<CarnageReport> ().UpdateCollected (collected.Values);
    }

    public int GetResource(Owner faction, Significance resource) { return factions [faction].resources [resource]; }

    public void ToggleTerritoryOutline(bool toggle) {
        foreach (Image sector in sectors)
            sector.enabled = toggle;
        border.enabled = toggle;
    }

    public void MenuOpened() { menuOpen++; }

    public void MenuClosed() { menuOpen--; }

    public bool IsMenuClosed() { return (menuOpen == 0); }

    public bool IsInitilized() { return initialized; }

    public ArrayList GetUIPanels () { return uiPanels; }

    /// <summary>
    /// res holds six values in ToArray order, without Shop. spaceBucks is deducted as the price,
    /// and the player's standing with the current star's owner moves by IFFChange.
    /// </summary>
    public void AddResources (List<int> res, int spaceBucks, float IFFChange = 0)
    {
        factions [Owner.Neutral].resources [Significance.Attack1] += res [0];
        resourceChange [Significance.Attack1] += res [0];
        factions [Owner.Neutral].resources [Significance.Attack2] += res [1];
        resourceChange [Significance.Attack2] += res [1];
        factions [Owner.Neutral].resources [Significance.Attack3] += res [2];
        resourceChange [Significance.Attack3] += res [2];
        factions [Owner.Neutral].resources [Significance.Defense1] += res [3];
        resourceChange [Significance.Defense1] += res [3];
        factions [Owner.Neutral].resources [Significance.Defense2] += res [4];
        resourceChange [Significance.Defense2] += res [4];
        factions [Owner.Neutral].resources [Significance.Fuel] += res [5];
        resourceChange [Significance.Fuel] += res [5];
        factions [Owner.Neutral].resources [Significance.Shop] -= spaceBucks;
        resourceChange [Significance.Shop] -= spaceBucks;
        UpdateIFF (stars [currentStar].owner, IFFChange);
    }

    /// <summary>
    /// The counterpart of AddResources: goods leave the player's stock, spaceBucks are paid in, and
    /// resourceChange follows.
    /// </summary>
    public void SubResources (List<int> res, int spaceBucks, float IFFChange = 0)
    {
        factions [Owner.Neutral].resources [Significance.Attack1] -= res [0];
        resourceChange [Significance.Attack1] -= res [0];
        factions [Owner.Neutral].resources [Significance.Attack2] -= res [1];
        resourceChange [Significance.Attack2] -= res [1];
        factions [Owner.Neutral].resources [Significance.Attack3] -= res [2];
        resourceChange [Significance.Attack3] -= res [2];
        factions [Owner.Neutral].resources [Significance.Defense1] -= res [3];
        resourceChange [Significance.Defense1] -= res [3];
        factions [Owner.Neutral].resources [Significance.Defense2] -= res [4];
        resourceChange [Significance.Defense2] -= res [4];
        factions [Owner.Neutral].resources [Significance.Fuel] -= res [5];
        resourceChange [Significance.Fuel] -= res [5];
        factions [Owner.Neutral].resources [Significance.Shop] += spaceBucks;
        resourceChange [Significance.Shop] += spaceBucks;
        UpdateIFF (stars [currentStar].owner, IFFChange);
    }

    /// <summary>
    /// The amount is truncated to an int before it is added.
    /// </summary>
    public void AddCredits (float spaceBucks) {
        factions [Owner.Neutral].resources [Significance.Shop] += (int) spaceBucks;
        resourceChange [Significance.Shop] += (int) spaceBucks;
    }

    public int[] GetResourceChange () {
        return new int[] {
            resourceChange [Significance.Attack1],
            resourceChange [Significance.Attack2],
            resourceChange [Significance.Attack3],
            resourceChange [Significance.Defense1],
            resourceChange [Significance.Defense2],
            resourceChange [Significance.Fuel],
            resourceChange [Significance.Shop]
        };
    }

    public void CarnageReportClosed () { reportClosed = true; }

    public void ReturnFromMission (bool victory) { this.victory = victory; }

    public bool WasVictory () { return victory; }

    /// <summary>
    /// Straight-line distance with heights scaled by 1.5, times fuelMultiplier, rounded. Offsets of
    /// 3 across and 2 up give √(9 + 9) ≈ 4.24, or 42 with a multiplier of 10.
    /// </summary>
    public int GetFuelCost (Transform controller) {
        return Mathf.RoundToInt(Vector3.Distance (
            new Vector3 (controller.position.x, controller.position.y * 1.5f, controller.position.z),
            new Vector3 (stars [currentStar].star.transform.position.x, stars [currentStar].star.transform.position.y * 1.5f, stars [currentStar].star.transform.position.z))
        * fuelMultiplier);
    }

    public Owner GetOpposition (int index) { return opposition [index]; }
    public Owner[] GetOpposition () { return opposition;  }

    /// <summary>
    /// setUpgrades needs at least seven entries.
    /// </summary>
    public void SetUpgrades (int[] setUpgrades) {
        for (int i = 0; i < upgrades.Length; i++)
            upgrades [i] = setUpgrades [i];
    }

    /// <summary>
    /// Returns the stored array itself, so changes made by callers persist.
    /// </summary>
    public int[] GetUpgrades () { return upgrades; }

    /// <summary>
    /// The panel is updated only once the galaxy has been initialized.
    /// </summary>
    public void SendIFFStages () {
        if (initialized)
            IFFPanelManager.instance.SetStages (factions [Owner.Orange].playerIFF, factions [Owner.Orange].playerIFFPrc, factions [Owner.Green].playerIFF, factions [Owner.Green].playerIFFPrc, factions [Owner.Purple].playerIFF, factions [Owner.Purple].playerIFFPrc);
    }

    /// <summary>
    /// Every crossing of 1 moves up a stage and lowers progress by 0.8; every drop to 0 or below
    /// moves down a stage and raises it by 0.8, with stops at stage 7 and stage 1. Stage 4 at 0.5
    /// plus 0.7 becomes stage 5 at 0.4, and minus 0.5 becomes stage 3 at 0.8.
    /// </summary>
    public void UpdateIFF (Owner faction, float amount) {
        factions [faction].playerIFFPrc += amount;
        while (factions [faction].playerIFFPrc >= 1.0f || factions [faction].playerIFFPrc <= 0.0f) {
            if (factions [faction].playerIFFPrc >= 1.0f) {
                if (factions [faction].playerIFF == 7) {
                    factions [faction].playerIFFPrc = 1.0f;
                    break;
                } else {
                    factions [faction].playerIFFPrc -= 0.8f;
                    factions [faction].playerIFF++;
                }
            } if (factions [faction].playerIFFPrc <= 0.0f) {
                if (factions [faction].playerIFF == 1) {
                    factions [faction].playerIFFPrc = 0.0f;
                    break;
                } else {
                    factions [faction].playerIFFPrc += 0.8f;
                    factions [faction].playerIFF--;
                }
            }
        }
        SendIFFStages ();
    }

    /// <summary>
    /// The change is stored and applied by the next Initialize, not immediately.
    /// </summary>
    public void SetIFFChange (Dictionary<Owner , float> change) { IFFChange = change; }

    /// <summary>
    /// Zeroed table with all seven kinds, used for winnings, gains and collection totals.
    /// </summary>
    private Dictionary<Significance, int> GetSigDict() {
		Dictionary<Significance, int> result = new Dictionary<Significance, int>();
		result[Significance.Attack1] = 0;
		result[Significance.Attack2] = 0;
		result[Significance.Attack3] = 0;
		result[Significance.Defense1] = 0;
		result[Significance.Defense2] = 0;
		result[Significance.Fuel] = 0;
		result[Significance.Shop] = 0;
        return result;
    }

	/// <summary>
	/// Display name for a kind; user picks the player-facing name for Shop currency, and None gives
	/// an empty string.
	/// </summary>
	public static string GetResourceName (Significance sig, bool user = false) {
		switch (sig) {
		case Significance.Attack1: return "Iridium";
		case Significance.Attack2: return "Platinum";
		case Significance.Attack3: return "Tungsten";
		case Significance.Defense1: return "Palladium";
		case Significance.Defense2: return "Titanium";
		case Significance.Fuel: return "Fuel";
        case Significance.Shop: return user ? "Credits" : "Space Bucks";
		default: return string.Empty;
		}
	}

	/// <summary>
	/// Names in ToArray order, so they line up with GetResources and GetResourceChange.
	/// </summary>
	public static string[] GetResourceNames () {
		return new string[] {
			GetResourceName(Significance.Attack1),
			GetResourceName(Significance.Attack2),
			GetResourceName(Significance.Attack3),
			GetResourceName(Significance.Defense1),
			GetResourceName(Significance.Defense2),
			GetResourceName(Significance.Fuel),
			GetResourceName(Significance.Shop)
		};
	}
}
