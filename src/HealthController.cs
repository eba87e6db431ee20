/*
 * Each frame, reads the player's Health component and sizes three UI bars to the fractions of
 * health, shield and recharge delay. Setting both the uvRect width and the x scale crops the
 * texture instead of squashing it. Start must find an object tagged "Player" first.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthController : MonoBehaviour {
	
	public RawImage healthBar;
	public RawImage shieldBar;
	public RawImage rechargeBar;
	
	private Health playerHealth;

	// Use this for initialization
	void Start () {
		playerHealth = GameObject.FindGameObjectWithTag ("Player").GetComponent<Health>();
	}
	
	// Update is called once per frame
	void Update () {
		// Ratios are clamped to 0..1. For example, 30 of 100 gives 0.3, and 120 of 100 gives 1.
		float healthScale = Mathf.Clamp01 (playerHealth.GetHealth()/ playerHealth.maxHealth);
		float shieldScale = Mathf.Clamp01 (playerHealth.GetShield()/ playerHealth.maxShield);
		float rechargeScale = Mathf.Clamp01 (playerHealth.GetDelay()/ playerHealth.shieldRechargeDelay);
		healthBar.uvRect = new Rect (healthBar.uvRect.x, healthBar.uvRect.y, healthScale, healthBar.uvRect.height);
		healthBar.transform.localScale = new Vector3 (healthScale, healthBar.transform.localScale.y, healthBar.transform.localScale.z);
		
		shieldBar.uvRect = new Rect (shieldBar.uvRect.x, shieldBar.uvRect.y, shieldScale, shieldBar.uvRect.height);
		shieldBar.transform.localScale = new Vector3 (shieldScale, shieldBar.transform.localScale.y, shieldBar.transform.localScale.z);

		// Shown only while IsWaiting is true, but its size is still updated when hidden.
		rechargeBar.enabled = playerHealth.IsWaiting ();

		rechargeBar.uvRect = new Rect(rechargeBar.uvRect.x, rechargeBar.uvRect.y, rechargeScale, rechargeBar.uvRect.height);
		rechargeBar.transform.localScale = new Vector3(rechargeScale, rechargeBar.transform.localScale.y, rechargeBar.transform.localScale.z);
	}
}
