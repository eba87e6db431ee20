/*
 * Drives the main menu's Animator through bool parameters: each button raises its panel's flag,
 * Back clears all three and stops the credits, and New Game plays its transition before loading
 * the Galaxy scene.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour 
{
	private Animator anime;
	private Credits credits;

	// Use this for initialization
	void Start () 
	{
		anime = GetComponent<Animator> ();
		credits = GetComponentInChildren<Credits> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void NewGame()
	{
		anime.SetBool ("New Game", true);
		StartCoroutine (StartNewGame());
	}

	IEnumerator StartNewGame()
	{
		// The 1.5 second wait, in scaled time, lets the New Game animation play before the scene
		// is replaced.
		yield return new WaitForSeconds (1.5f);
		Application.LoadLevel ("Galaxy");
	}

	public void Instructions()
	{
		anime.SetBool ("Instructions", true);
	}

	public void Credits()
	{
		anime.SetBool ("Credits", true);
		credits.StartCredits ();
	}

	public void Controls()
	{
		anime.SetBool ("Controls", true);
	}

	public void Back()
	{
		anime.SetBool ("Instructions", false);
		anime.SetBool ("Credits", false);
		anime.SetBool ("Controls", false);
		credits.StopCredits ();
	}
}
