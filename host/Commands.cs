using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The typed commands of the host: each line runs frames or sets the input, as a player would.
public static class Commands {

	public static void Execute (string line, TextWriter output) {
		string[] words = line.Split (new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		try {
			switch (words[0]) {
			case "wait":
				Engine.Run (float.Parse (words[1]));
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse (typeof(KeyCode), words[1], true);
				Hold (() => Input.SetKey (key, true), () => Input.SetKey (key, false), words);
				break;
			case "button":
				Hold (() => Input.SetButton (words[1], true), () => Input.SetButton (words[1], false), words);
				break;
			case "axis":
				Input.SetAxis (string.Join (" ", words.Skip (1).Take (words.Length - 2)), float.Parse (words[words.Length - 1]));
				break;
			case "mouse":
				Input.SetMousePosition (new Vector3 (float.Parse (words[1]), float.Parse (words[2]), 0));
				break;
			case "hover":
				GameObject target = Find (string.Join (" ", words.Skip (1)), output);
				if (target != null)
					Input.SetMousePosition (Camera.main.WorldToScreenPoint (target.transform.position));
				break;
			case "click":
				int mouseButton = words.Length > 1 ? int.Parse (words[1]) : 0;
				Input.SetMouseButton (mouseButton, true);
				Engine.Step ();
				Input.SetMouseButton (mouseButton, false);
				break;
			case "call":
				GameObject receiver = Find (words[1], output);
				if (receiver != null)
					receiver.SendMessage (words[2], words.Length > 3 ? string.Join (" ", words.Skip (3)) : null, SendMessageOptions.RequireReceiver);
				break;
			case "screen":
				Screen (output);
				break;
			default:
				output.WriteLine ("Unknown command: " + words[0]);
				break;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
			output.WriteLine ("Bad command: " + line + " (" + e.Message + ")");
		}
	}

	// Holds an input for the given seconds, one frame when none are given, running those frames.
	static void Hold (Action press, Action release, string[] words) {
		press ();
		if (words.Length > 2)
			Engine.Run (float.Parse (words[2]));
		else
			Engine.Step ();
		release ();
	}

	static GameObject Find (string name, TextWriter output) {
		GameObject found = GameObject.Find (name);
		if (found == null)
			output.WriteLine ("No active object named " + name);
		return found;
	}

	public static void Screen (TextWriter output) {
		output.WriteLine ("Scene: " + Engine.LoadedScene);
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text> ())
			if (text.isActiveAndEnabled)
				output.WriteLine (text.name + ": " + text.text);
	}
}
