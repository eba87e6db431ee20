using System.IO;
using UnityEngine;

// Starts a scene through the host's own builders and runs typed commands as a player would.
public static class TestWorld {

	public static void Start (string scene, int seed = 1) {
		Engine.Reset ();
		Random.InitState (seed);
		Scenes.RegisterAll ();
		Engine.LoadScene (scene);
		Engine.Step ();
	}

	public static string Run (params string[] commands) {
		StringWriter output = new StringWriter ();
		System.Console.SetOut (output);
		foreach (string command in commands)
			Commands.Execute (command, output);
		System.Console.SetOut (new StreamWriter (System.Console.OpenStandardOutput ()) { AutoFlush = true });
		return output.ToString ();
	}
}
