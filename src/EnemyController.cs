/*
 * Steers a ship each frame toward the point its EnemyAI returns and keeps a floating faction
 * indicator above it. Rotation eases toward that point, ten times faster while following a leader.
 * Velocity is set along the ship's forward axis and, while following, scaled by how close the ship
 * is to its point. The indicator scales with camera distance and is hidden beyond 500 units.
 * Overlapping triggers push ships apart.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyController : MonoBehaviour {
	public BoxCollider spaceTrigger;
	public GameObject indicatorPrefab;
	public GameManager.Owner faction;

	[HideInInspector]
	public bool isDead = false;

	private GameObject indicator;
	private Vector3 disDefault;
	private Rigidbody rig;
	private Transform cam;
	private EnemyAI ai;
	private int behind;

	public float speed = 25;
	public float turnSpeed = 1;

	private Color borderColor = new Color(0.8f, 0.8f, 0.8f, 1.0f);

	void Start() {
		rig = GetComponent<Rigidbody>();
		ai = GetComponent<EnemyAI>();
		cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponentInChildren<Camera>().transform;

		behind = 0;

		if (spaceTrigger != null) {
			// Takes the point on the trigger bounds closest to a spot well above the ship, places
			// the indicator there, then keeps it as an offset from the ship.
			disDefault = spaceTrigger.ClosestPointOnBounds(transform.up * spaceTrigger.size.magnitude + transform.position);
			indicator = Instantiate(indicatorPrefab, disDefault, Quaternion.identity) as GameObject;
			indicator.transform.SetParent(transform);
			disDefault -= transform.position;
			// Bars whose name contains "Outside" get the light grey border; every other bar gets
			// the faction colour.
			foreach (Image bar in indicator.GetComponentsInChildren<Image>()) {
				if (bar.name.Contains("Outside")) {
					bar.color = borderColor;
				}
				else {
					bar.color = GetFactionColor();
				}
			}
		}
	}

	void Update() {
		if (ai == null) {
			return;
		}

		Vector3 target = ai.GetTarget();
		// Distance codes: over 10 is 1 (1.5× speed), under 1 is 3 (stop), under 5 is 2 (half
		// speed), and 5 to 10 is 0 (normal). The under-1 check must come before under-5. At
		// distance 3 a following ship moves at 25 × 0.5 = 12.5.
		if (Vector3.Distance(transform.position, target) > 10) {
			IsBehind(1);
		}
		else if (Vector3.Distance(transform.position, target) < 1) {
			IsBehind(3);
		}
		else if (Vector3.Distance(transform.position, target) < 5) {
			IsBehind(2);
		}
		else {
			IsBehind(0);
		}

		Debug.DrawLine(transform.position, target);

		bool isFollowing = ai.FollowingLeader();

		// With turnSpeed 1 at 0.02 s per frame, a following ship closes 20% of the remaining
		// rotation each frame.
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.FromToRotation(Vector3.forward, target - transform.position), turnSpeed * Time.deltaTime * ((isFollowing) ? 10f : 1f));
		rig.velocity = transform.forward * speed * ((isFollowing) ? ((behind == 1) ? 1.5f : ((behind == 2) ? 0.5f : ((behind == 3) ? 0f : 1f))) : 1f);

		if (indicator != null) {
			// lod is camera distance divided by 1500, so 0.5 at 750 units. The indicator rises 32
			// × lod above its base offset, and dividing by the ship's scale cancels the ship's own
			// scaling.
			float lod = Vector3.Distance(cam.position, indicator.transform.position) / 1500f;

			indicator.transform.localPosition = (disDefault + transform.up * 32f * lod) / transform.localScale.y;
			indicator.transform.rotation = Quaternion.LookRotation(indicator.transform.position - cam.position);
			indicator.transform.localScale = new Vector2(lod / transform.localScale.x, lod / transform.localScale.y);
			indicator.SetActive(Vector3.Distance(cam.position, indicator.transform.position) < 500);
		}
	}

	public void Death() {
		// The isDead flag makes the death report and Destroy run once, even if Death is called
		// again before the object is gone. EnemySpawner also polls it.
		if (!isDead) {
			isDead = true;
			ai.AnnounceDeath();
			Destroy(gameObject);
		}
	}

	public void IsBehind(int isBehind) {
		behind = isBehind;
	}

	void OnTriggerStay(Collider other) {
		float force = 10;

		// Pushes away from any overlapping collider not on this ship's own rigidbody, with force
		// 10 per call along the line between centres.
		if (other.attachedRigidbody != rig) {
			rig.AddForce((transform.position - other.transform.position).normalized * force);
		}
	}

	/// <summary>
	/// Needs the indicator, which exists only when spaceTrigger was set. Only bars named "Inside"
	/// are recoloured.
	/// </summary>
	public void SetFaction(GameManager.Owner faction) {
		this.faction = faction;
		foreach (Image bar in indicator.GetComponentsInChildren<Image>()) {
			if (bar.name.Contains("Inside")) {
				bar.color = GetFactionColor();
			}
		}
	}

	Color GetFactionColor() {
		// Without a GameManager instance, the faction colour is grey.
		if (GameManager.instance == null) {
			return Color.grey;
		}

		return GameManager.instance.GetFaction(faction).color;
	}
}
