/*
 * Scrolls the object along world forward from its start position and wraps every tileSizeZ units,
 * so a repeating tile seems endless.
 */
using UnityEngine;

public class Done_BGScroller : MonoBehaviour
{
	public float scrollSpeed;
	public float tileSizeZ;

	private Vector3 startPosition;

	void Start ()
	{
		startPosition = transform.position;
	}
	
	void Update ()
	{
		// Example: time 5 at speed 3 gives 15, which wraps to 5 for a tile 10 long.
		float newPosition = Mathf.Repeat (Time.time * scrollSpeed, tileSizeZ);
		transform.position = startPosition + Vector3.forward * newPosition;
	}
}
