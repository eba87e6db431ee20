/*
 * Sets an Animator bool each frame according to whether a 2D physics raycast along the mouse ray
 * hits hoverRegion.
 */
using UnityEngine;

public class MouseHoverSector : MonoBehaviour 
{
	public GameObject hoverRegion;
	public Animator anim;
	public string hoverBool;

	private int hoverMask;
	private bool hovering;

	private float camRayLength;

	// Use this for initialization
	void Start () 
	{
		if (hoverRegion != null) 
		{
			// Ray length and layer mask are fixed at Start from the region's distance and layer,
			// so later moves or layer changes are not picked up.
			camRayLength = Vector3.Distance (Camera.main.transform.position, hoverRegion.transform.position);
			hoverMask = LayerMask.GetMask (LayerMask.LayerToName (hoverRegion.layer));
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (hoverRegion != null) 
		{
			Ray camRay = Camera.main.ScreenPointToRay (Input.mousePosition);
			hovering = false;

			RaycastHit2D hit = Physics2D.Raycast (camRay.origin, camRay.direction, camRayLength, hoverMask);
			if (hit.transform != null) 
			{
				if(hit.transform.gameObject.Equals(hoverRegion))
				{
					hovering = true;
					// Logs the region's name on every frame the mouse stays over it.
					print(hoverRegion.name);
				}
			}
			
			anim.SetBool(hoverBool, hovering);
		}
	}
}
