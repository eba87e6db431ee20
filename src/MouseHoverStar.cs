/*
 * Tracks whether the mouse points at a star's hover region with a 3D raycast while GameManager is
 * initialized and no menu is open, playing the hover sound on entry and stopping it on exit. The
 * state goes to an Animator bool and to GameManager, and a left click while hovering triggers
 * ZoomToStar on the same object.
 */
using UnityEngine;

public class MouseHoverStar : MonoBehaviour 
{
	public GameObject star;
	public GameObject hoverRegion;
	public Animator anim;
	public string hoverBool;

	private int hoverMask;
	private bool hovering;

	private float camRayLength;

	private AudioSource audioH;

	// Use this for initialization
	void Start () 
	{
		if (hoverRegion != null) 
		{
			camRayLength = Vector3.Distance (Camera.main.transform.position, hoverRegion.transform.position);
			hoverMask = LayerMask.GetMask (LayerMask.LayerToName (hoverRegion.layer));

			audioH = hoverRegion.GetComponent<AudioSource>();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!GameManager.instance.IsInitilized())
		{
			return;
		}

		if (hoverRegion != null && GameManager.instance.IsMenuClosed()) 
		{
			Ray camRay = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;

			if (Physics.Raycast (camRay, out hit, camRayLength, hoverMask)) 
			{
				if(hit.transform.gameObject.Equals(hoverRegion))
				{
					// The sound starts only on the frame hovering begins, not on every frame.
					if(!hovering)
					{
						audioH.Play();
					}
					hovering = true;
				}
				else
				{
					if(hovering)
					{
						audioH.Stop();
					}
					hovering = false;
				}
			}
			else
			{
				if(hovering)
				{
					audioH.Stop();
				}
				hovering = false;
			}
			
			anim.SetBool(hoverBool, hovering);

			if(star != null)
			{
				if(hovering)
				{
					// GameManager hears HoverStar or StopHovering on every frame, not only on
					// changes.
					GameManager.instance.HoverStar(star);
				}
				else
				{
					GameManager.instance.StopHovering(star);
				}
			}
		}

		// Checked outside the menu test, so hovering keeps its last value while a menu is open.
		if (hovering) 
		{
			if(Input.GetMouseButtonDown(0))
			{
				GetComponent<ZoomToStar>().Buttoned();
			}
		}
	}
}
