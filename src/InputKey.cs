/*
 * Holds the control tables for two modes, galaxy and combat: a display name for each action,
 * default binding labels for keyboard and controller, and the current bindings. Start fills the
 * name and default tables, then copies the defaults into the current tables through the four Reset
 * methods, which rebuild a table from the enum values listed by ToArrayGalaxy or ToArrayCombat.
 * The Get methods hand out value collections for display; the binding strings are only stored and
 * returned as text here.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputKey : MonoBehaviour 
{
	[System.Serializable]
	public enum KeyGalaxy
	{
		HorizontalP,
		HorizontalN,
		VerticalP,
		VerticalN,
		Select,
		TabR,
		TabL
	}
	[System.Serializable]
	public enum KeyCombat
	{
		HorizontalP,
		HorizontalN,
		VerticalP,
		VerticalN,
		RotateP,
		RotateN,
		Target,
		LookVP,
		LookVN,
		LookHP,
		LookHN,
		Fire,
		Drag,
		Back
	}

	/// <summary>
	/// Assigned in Start, so it is null until this component has started.
	/// </summary>
	public static InputKey instance;

	public Dictionary<KeyGalaxy, string> galaxyName;
	public Dictionary<KeyCombat, string> combatName;

	/// <summary>
	/// The default tables are public and can be edited before a Reset call, which copies whatever
	/// they hold at that moment.
	/// </summary>
	public Dictionary<KeyGalaxy, string> defaultKeyboardGalaxy;
	public Dictionary<KeyGalaxy, string> defaultControllerGalaxy;

	public Dictionary<KeyCombat, string> defaultKeyboardCombat;
	public Dictionary<KeyCombat, string> defaultControllerCombat;

	/// <summary>
	/// Current bindings; each Reset replaces the whole dictionary instead of clearing it.
	/// </summary>
	private Dictionary<KeyGalaxy, string> inputKeyboardGalaxy;
	private Dictionary<KeyGalaxy, string> inputControllerGalaxy;

	private Dictionary<KeyCombat, string> inputKeyboardCombat;
	private Dictionary<KeyCombat, string> inputControllerCombat;

	// Use this for initialization
	void Start () 
	{
		instance = this;

		galaxyName = new Dictionary<KeyGalaxy, string> ();
		galaxyName [KeyGalaxy.HorizontalP] = "Move Horizontal Positive";
		galaxyName [KeyGalaxy.HorizontalN] = "Move Horizontal Negative";
		galaxyName [KeyGalaxy.VerticalP] = "Move Vertical Positive";
		galaxyName [KeyGalaxy.VerticalN] = "Move Vertical Negative";
		galaxyName [KeyGalaxy.Select] = "Select";
		galaxyName [KeyGalaxy.TabR] = "Tab Right";
		galaxyName [KeyGalaxy.TabL] = "Tab Left";

		combatName = new Dictionary<KeyCombat, string> ();
		combatName [KeyCombat.HorizontalP] = "Move Foward";
		combatName [KeyCombat.HorizontalN] = "Move Backward";
		combatName [KeyCombat.VerticalP] = "Move Up";
		combatName [KeyCombat.VerticalN] = "Move Down";
		combatName [KeyCombat.RotateP] = "Rotate Right";
		combatName [KeyCombat.RotateN] = "Rotate Left";
		combatName [KeyCombat.Target] = "Find Target";
		combatName [KeyCombat.LookVP] = "Look Up";
		combatName [KeyCombat.LookVN] = "Look Down";
		combatName [KeyCombat.LookHP] = "Look Right";
		combatName [KeyCombat.LookHN] = "Look Left";
		combatName [KeyCombat.Fire] = "Fire";
		combatName [KeyCombat.Drag] = "Turn On/Off Simulated Drag";
		combatName [KeyCombat.Back] = "Show/Hide Objectives";

		defaultKeyboardGalaxy = new Dictionary<KeyGalaxy, string> ();
		// Both directions of an axis share one label, so each horizontal and vertical pair shows
		// the same binding twice.
		defaultKeyboardGalaxy [KeyGalaxy.HorizontalP] = "X axis";
		defaultKeyboardGalaxy [KeyGalaxy.HorizontalN] = "X axis";
		defaultKeyboardGalaxy [KeyGalaxy.VerticalP] = "Y axis";
		defaultKeyboardGalaxy [KeyGalaxy.VerticalN] = "Y axis";
		defaultKeyboardGalaxy [KeyGalaxy.Select] = "Mouse0";
		defaultKeyboardGalaxy [KeyGalaxy.TabR] = "E";
		defaultKeyboardGalaxy [KeyGalaxy.TabL] = "Q";

		defaultControllerGalaxy = new Dictionary<KeyGalaxy, string> ();
		defaultControllerGalaxy [KeyGalaxy.HorizontalP] = "X axis";
		defaultControllerGalaxy [KeyGalaxy.HorizontalN] = "X axis";
		defaultControllerGalaxy [KeyGalaxy.VerticalP] = "Y axis";
		defaultControllerGalaxy [KeyGalaxy.VerticalN] = "Y axis";
		defaultControllerGalaxy [KeyGalaxy.Select] = "Mouse0";
		defaultControllerGalaxy [KeyGalaxy.TabR] = "E";
		defaultControllerGalaxy [KeyGalaxy.TabL] = "Q";

		defaultKeyboardCombat = new Dictionary<KeyCombat, string> ();
		defaultKeyboardCombat [KeyCombat.HorizontalP] = "W";
		defaultKeyboardCombat [KeyCombat.HorizontalN] = "S";
		defaultKeyboardCombat [KeyCombat.VerticalP] = "Space";
		defaultKeyboardCombat [KeyCombat.VerticalN] = "LeftShift";
		defaultKeyboardCombat [KeyCombat.RotateP] = "D";
		defaultKeyboardCombat [KeyCombat.RotateN] = "A";
		defaultKeyboardCombat [KeyCombat.Target] = "Q";
		// All four look directions share the Mouse1 label.
		defaultKeyboardCombat [KeyCombat.LookVP] = "Mouse1";
		defaultKeyboardCombat [KeyCombat.LookVN] = "Mouse1";
		defaultKeyboardCombat [KeyCombat.LookHP] = "Mouse1";
		defaultKeyboardCombat [KeyCombat.LookHN] = "Mouse1";
		defaultKeyboardCombat [KeyCombat.Fire] = "Mouse0";
		defaultKeyboardCombat [KeyCombat.Drag] = "M";
		defaultKeyboardCombat [KeyCombat.Back] = "Tab";

		defaultControllerCombat = new Dictionary<KeyCombat, string> ();
		defaultControllerCombat [KeyCombat.HorizontalP] = "Left Joystick Up";
		defaultControllerCombat [KeyCombat.HorizontalN] = "Left Joystick Down";
		defaultControllerCombat [KeyCombat.VerticalP] = "Right Bumper";
		defaultControllerCombat [KeyCombat.VerticalN] = "Left Bumper";
		defaultControllerCombat [KeyCombat.RotateP] = "Left Joystick Right";
		defaultControllerCombat [KeyCombat.RotateN] = "Left Joystick Left";
		defaultControllerCombat [KeyCombat.Target] = "X";
		defaultControllerCombat [KeyCombat.LookVP] = "Right Joystick Up";
		defaultControllerCombat [KeyCombat.LookVN] = "Right Joystick Down";
		defaultControllerCombat [KeyCombat.LookHP] = "Right Joystick Right";
		defaultControllerCombat [KeyCombat.LookHN] = "Right Joystick Left";
		defaultControllerCombat [KeyCombat.Fire] = "Right Trigger";
		defaultControllerCombat [KeyCombat.Drag] = "D-Pad Down";
		defaultControllerCombat [KeyCombat.Back] = "Back";
	
		// The resets must come after every default table is built, since they read from those
		// tables by key.
		ResetKeyboardGalaxy ();
		ResetControllerGalaxy ();

		ResetKeyboardCombat ();
		ResetControllerCombat ();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// Lists every KeyGalaxy value in declaration order; a new enum value left out here is skipped
	/// by the resets, and one listed here but missing from a default table makes its reset throw
	/// KeyNotFoundException.
	/// </summary>
	private KeyGalaxy[] ToArrayGalaxy()
	{
		return new KeyGalaxy[] { KeyGalaxy.HorizontalP, KeyGalaxy.HorizontalN,
			KeyGalaxy.VerticalP, KeyGalaxy.VerticalN,
			KeyGalaxy.Select,
			KeyGalaxy.TabR, KeyGalaxy.TabL };
	}

	/// <summary>
	/// Same rule for KeyCombat: every value must appear here and in both combat default tables.
	/// </summary>
	private KeyCombat[] ToArrayCombat()
	{
		return new KeyCombat[] { KeyCombat.HorizontalP, KeyCombat.HorizontalN,
			KeyCombat.VerticalP, KeyCombat.VerticalN,
			KeyCombat.RotateP, KeyCombat.RotateN,
			KeyCombat.Target,
			KeyCombat.LookVP, KeyCombat.LookVN, KeyCombat.LookHP, KeyCombat.LookHN,
			KeyCombat.Fire,
			KeyCombat.Drag, KeyCombat.Back };
	}

	/// <summary>
	/// Rebuilds the current keyboard galaxy table from the defaults; called before Start has built
	/// defaultKeyboardGalaxy it throws NullReferenceException.
	/// </summary>
	public void ResetKeyboardGalaxy()
	{
		inputKeyboardGalaxy = new Dictionary<KeyGalaxy, string> ();
		foreach (KeyGalaxy key in ToArrayGalaxy())
		{
			inputKeyboardGalaxy [key] = defaultKeyboardGalaxy[key];
		}
	}

	public void ResetControllerGalaxy()
	{
		inputControllerGalaxy = new Dictionary<KeyGalaxy, string> ();
		foreach (KeyGalaxy key in ToArrayGalaxy())
		{
			inputControllerGalaxy [key] = defaultControllerGalaxy[key];
		}
	}

	public void ResetKeyboardCombat()
	{
		inputKeyboardCombat = new Dictionary<KeyCombat, string> ();
		foreach (KeyCombat key in ToArrayCombat())
		{
			inputKeyboardCombat [key] = defaultKeyboardCombat[key];
		}
	}

	public void ResetControllerCombat()
	{
		inputControllerCombat = new Dictionary<KeyCombat, string> ();
		foreach (KeyCombat key in ToArrayCombat())
		{
			inputControllerCombat [key] = defaultControllerCombat[key];
		}
	}

	/// <summary>
	/// A value collection is a live view of the dictionary it came from, so one taken before a
	/// Reset keeps showing the replaced dictionary, not the new one.
	/// </summary>
	public Dictionary<KeyGalaxy, string>.ValueCollection GetGalaxyName()
	{
		return galaxyName.Values;
	}

	/// <summary>
	/// Callers that pair names with bindings by position depend on both dictionaries enumerating in
	/// the same key order; each is filled in declaration order and none has entries removed.
	/// </summary>
	public Dictionary<KeyCombat, string>.ValueCollection GetCombatName()
	{
		return combatName.Values;
	}

	public Dictionary<KeyGalaxy, string>.ValueCollection GetKeyboardGalaxy()
	{
		return inputKeyboardGalaxy.Values;
	}

	public Dictionary<KeyGalaxy, string>.ValueCollection GetControllerGalaxy()
	{
		return inputControllerGalaxy.Values;
	}

	public Dictionary<KeyCombat, string>.ValueCollection GetKeyboardCombat()
	{
		return inputKeyboardCombat.Values;
	}

	public Dictionary<KeyCombat, string>.ValueCollection GetControllerCombat()
	{
		return inputControllerCombat.Values;
	}
}
