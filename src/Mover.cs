using UnityEngine;

public class Mover : MonoBehaviour
{
	public float speed;
	public float pause;
	private float relVel;
	public float acceleration = 100f;

    void Start ()
	{
		relVel = 0f;
	}

	void Update ()
	{
		// Counts the pause down to zero; the upper bound shrinks with it.
		pause = Mathf.Clamp (pause - Time.deltaTime, 0, pause);
		if (pause == 0 && relVel < 1f)
		{
			// Speed ramps from zero to full; with acceleration 100 this takes about 0.01 s, and
			// the last step stops at 1.
			relVel = Mathf.Clamp(relVel + Time.deltaTime*acceleration, 0f, 1f);
		}
		
		GetComponent<Rigidbody>().velocity = transform.forward * speed * relVel;
	}
}
