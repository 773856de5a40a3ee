// The start: `Example [--data FOLDER] SCRIPT` runs the input script from level 0 and prints what it asks.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = null, script = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else script = args[i];
		}
		if (script == null)
		{
			Console.Error.WriteLine("usage: Example [--data FOLDER] SCRIPT");
			return 2;
		}
		new Runner(Console.Out, data).RunScript(File.ReadLines(script));
		// The run ends as the application quits: PlayerPrefs are written.
		Application.Quit();
		return 0;
	}
}
