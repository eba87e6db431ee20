using System;
using UnityEngine;

// The host example: does Unity's part. Registers the scene builders, loads "Main Menu",
// then runs frames on the commands read from standard input, one a line.
public static class Program {

	public static void Main () {
		Scenes.RegisterAll ();
		Engine.LoadScene ("Main Menu");
		Engine.Step ();
		string line;
		while ((line = Console.ReadLine ()) != null)
			Commands.Execute (line, Console.Out);
	}
}
