/*
 * Starts the body spinning about a random axis, at a random rate up to tumble.
 */
using UnityEngine;

public class RandomRotator : MonoBehaviour
{
	public float tumble;

	void Start ()
	{
		GetComponent<Rigidbody>().angularVelocity = Random.insideUnitSphere * tumble;
	}
}
