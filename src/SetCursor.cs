/*
 * Replaces the system cursor with this UI object, which follows the mouse every frame, and shows
 * an animated marker where the right button was pressed until it is released.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetCursor : MonoBehaviour {

	public RawImage mouseImage;
	public Animator anim;

	void Start () 
	{
		Cursor.visible = false;
		mouseImage.enabled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetMouseButtonDown(1))
		{
			mouseImage.rectTransform.position = Input.mousePosition;
			mouseImage.enabled = true;
			anim.Play ("Cursor Animation");
		}
		if(Input.GetMouseButtonUp(1))
		{
			mouseImage.enabled = false;
			anim.Play ("Idle");
		}

		transform.GetComponent<RectTransform> ().position = Input.mousePosition;
	}
}
