/*
 * Sets the Rigidbody's velocity once at start to its forward direction times speed.
 */
using UnityEngine;

public class Done_Mover : MonoBehaviour
{
	public float speed;

	void Start ()
	{
		GetComponent<Rigidbody>().velocity = transform.forward * speed;
	}
}
