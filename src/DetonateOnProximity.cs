/*
 * Proximity fuse for a projectile. Each frame it casts a fan of rays around itself. The first
 * object it finds that has hitTag, or that is an enemy of another faction, gets pushed and
 * damaged, and then the projectile explodes and removes itself.
 */
using UnityEngine;

public class DetonateOnProximity : MonoBehaviour {

    public GameObject explosion;
    public string hitTag;
    public float damageMult;
    public float distance;
    public float force;

    private float damage;
    private GameManager.Owner faction;
    // Use this for initialization
    void Start()
    {
        // Needs an OnCollide on the same object. For example, OnCollide damage 20 with damageMult
        // 1.5 gives 30.
        damage = GetComponent<OnCollide>().damage * damageMult;
    }

    /// <summary>
    /// Called from OnCollide.SetShotFrom, so shots fired by enemies do not detonate on their own
    /// faction.
    /// </summary>
    public void SetFaction(GameManager.Owner faction)
    {
        this.faction = faction;
    }
    // Update is called once per frame
    void Update () {
        // The nine rays use weights of -1, 0 and 1 on the up and right axes, so they fan out
        // sideways and diagonally with no forward part.
        for (int i = -1; i <= 1; ++i)
        {
            for (int j = -1; j <= 1; ++j)
            {
                Ray ray = new Ray(transform.position, transform.up * i + transform.right * j);
                RaycastHit hit = new RaycastHit();
                if (Physics.Raycast(ray, out hit, distance))
                {
                    if (hit.transform.tag.Equals(hitTag) || hit.transform.tag == "Enemy" && hit.transform.GetComponentInParent<EnemyController>().faction != faction)
                    {
                        hit.transform.GetComponent<Rigidbody>().AddExplosionForce(force, transform.position, distance * 2);
                        // Damage falls off in a straight line with distance. With distance 10 and
                        // a target 4 away, it deals 60 percent. At distance or more, it deals
                        // nothing.
                        hit.transform.GetComponent<Health>().TakeDamage(damage * (1 - Mathf.Clamp01( Vector3.Distance(transform.position, hit.transform.position) / distance)));
                        Instantiate(explosion, transform.position, transform.rotation);
                        Destroy(gameObject);
                        return;
                    }
                }
            }
        }
	}
}
