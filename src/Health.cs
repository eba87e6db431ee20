/*
 * Tracks a shield that absorbs damage before health and recharges after a quiet period. On the
 * player, upgrade levels raise the limits by 10 percent each. When health runs out it sends a
 * Death message and spawns an explosion.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
	public float maxHealth;
	public float maxShield;
	public float shieldRechargeDelay;
	public float shieldRechargeRate;
	public GameObject deathExplosion;

	public float curHealth;
	private float curShield;
	private float rechargeTimer;
	private bool recharging;

	void Start ()
	{
        if (GetComponent<PlayerController>() != null && GameManager.instance != null)
        {
            // Upgrade level 2 gives a factor of 1.2. Slot 6 both shortens the recharge delay and
            // raises the recharge rate by the same factor.
            maxHealth *= 1 + 0.1f*GameManager.instance.GetUpgrades()[4];
            maxShield *= 1 + 0.1f*GameManager.instance.GetUpgrades()[5];
            shieldRechargeDelay /= 1 + 0.1f*GameManager.instance.GetUpgrades()[6];
            shieldRechargeRate*= 1 + 0.1f*GameManager.instance.GetUpgrades()[6];

        }
        curHealth = maxHealth;
		curShield = maxShield;
		rechargeTimer = 0;
		recharging = true;
	}

	void Update ()
	{
		// Recharge resumes only after shieldRechargeDelay seconds pass with no damage.
		if (rechargeTimer >= shieldRechargeDelay)
			recharging = true;

		if (recharging)
		{
			if (curShield < maxShield)
			{
				// May go past maxShield for one frame before the else branch sets it back to the
				// maximum.
				curShield += shieldRechargeRate * Time.deltaTime;
			}
			else
				curShield = maxShield;
		}
		else
			rechargeTimer += Time.deltaTime;
	}

	/// <summary>
	/// Any hit stops recharging and restarts the delay. Shield is reduced first, and any excess
	/// comes off health. For example, shield 5 and damage 12 leave shield at 0 and take 7 from
	/// health.
	/// </summary>
	public void TakeDamage(float damage, GameObject attacker = null)
	{
		recharging = false;
		rechargeTimer = 0;
		curShield -= damage;

		EnemyAI ai = GetComponent<EnemyAI>();
		if (ai != null)
			ai.InformLeaderOfEnemy(attacker);
		
		// Once health is at or below zero, later hits only lower the shield, so Death is sent only
		// once.
		if (curHealth > 0 && curShield <= 0)
		{
		    curHealth += curShield;
		    curShield = 0;
			if (curHealth <= 0)
			{
				// Goes to every component on this object that has a Death method. It is not an
				// error if none do.
				SendMessage("Death", null, SendMessageOptions.DontRequireReceiver);
				Instantiate(deathExplosion, transform.position, transform.rotation);
			}
		}
	}

	public float GetHealth()
	{
		return curHealth;
	}

	public float GetShield()
	{
		return curShield;
	}

	public float GetDelay()
	{
		return rechargeTimer;
	}

	public bool IsWaiting()
	{
		return rechargeTimer < shieldRechargeDelay;
	}
}
