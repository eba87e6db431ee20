/*
 * Handles what happens when another collider enters this object's trigger: it spawns explosion
 * effects and destroys both objects.
 */
using UnityEngine;

public class DestroyByContact : MonoBehaviour
{
	public GameObject explosion;
	public GameObject playerExplosion;
	public int scoreValue;

	void Start ()
	{
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.tag == "Boundary" )
		{
			return;
		}
	    // Enemy bolts pass through enemy ships instead of destroying them.
	    if (tag == "Enemy" && other.tag == "EnemyBolt")
	    {
	        return;
	    }

		if (explosion != null)
		{
			Instantiate(explosion, transform.position, transform.rotation);
		}

		if (other.tag == "Player")
		{
			Instantiate(playerExplosion, other.transform.position, other.transform.rotation);
		}
		
		Destroy (other.gameObject);
		Destroy (gameObject);
	}
}
