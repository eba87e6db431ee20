/*
 * Damage logic for projectiles. SetShotFrom records who fired and which faction to spare. A
 * trigger hit on a valid target spawns sparks, damages the target's Health, and reports player
 * attacks on enemies to GameController. A non-trigger projectile is simply removed on contact.
 */
using UnityEngine;

public class OnCollide : MonoBehaviour
{
	public GameObject sparks;
	public string hitTag;
	public float damage;
	public bool damageBasedOnSpeed;
	public bool destroyOnContact;
	
	private bool isTrigger;
	private bool isDead;
	private GameObject shotFrom;
	private GameManager.Owner faction;

	void Start ()
	{
		// Reads the first collider in the hierarchy to decide between trigger hits and
		// solid-contact handling.
		isTrigger = GetComponentInChildren<Collider> ().isTrigger;
	}

	/// <summary>
	/// Enemy shooters pass their faction on, including to a DetonateOnProximity fuse. Player shots
	/// are marked Neutral, which later marks the hit as a player attack.
	/// </summary>
	public void SetShotFrom(GameObject from)
	{
		shotFrom = from;
		if (from.tag == "Enemy")
		{
			faction = from.GetComponent<EnemyController>().faction;
			if (GetComponent<DetonateOnProximity>() != null)
				GetComponent<DetonateOnProximity>().SetFaction(faction);
		}
		else if (from.tag == "Player")
		{
			faction = GameManager.Owner.Neutral;
		}
	}
	void OnCollisionStay ( Collision collision )
	{
		if (!isTrigger && !isDead)
		{
			if (destroyOnContact)
			{
				Destroy (this.gameObject);
				// Destroy takes effect at the end of the frame, so isDead blocks handling the same
				// projectile twice before then.
				isDead = true;
			}
		}
	}
	
	void OnTriggerEnter ( Collider other )
	{
	    // A hit counts when hitTag is empty, the tags match, or the target is an Enemy of another
	    // faction. Trigger colliders on the other side are ignored.
	    if (isTrigger && !isDead && (hitTag == string.Empty || hitTag == other.tag || (other.tag == "Enemy" && other.transform.GetComponentInParent<EnemyController>().faction != faction)) && !other.isTrigger)
	    {
	        GameObject burst = Instantiate(sparks, transform.position,
	            Quaternion.FromToRotation(Vector3.forward, transform.position - other.transform.position)) as GameObject;
	        Destroy(burst.gameObject, 4.0f);

	        if (damage > 0)
	        {
	            Health health = other.gameObject.GetComponentInParent<Health>();
	            if (health != null)
	            {
	                health.TakeDamage(damage, shotFrom);
	            }
	            // Only Neutral (player) shots on objects with an EnemyController affect IFF. The
	            // hit counts as a kill when health is at or below zero after the damage.
	            if (faction == GameManager.Owner.Neutral && health != null && other.GetComponentInParent<EnemyController>() != null)
	            {
	                GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().WasAttacked(other.GetComponentInParent<EnemyController>().faction, health.curHealth <= 0);
	            }
	        }

	        if (destroyOnContact)
	        {
	            Destroy(this.gameObject);
	            isDead = true;
	        }
	    }
    }
}
