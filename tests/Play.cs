// The tests drive the program as the start does: the example's levels and its input commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine is one static world: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One run of the program from level 0, with its own data folder.</summary>
public sealed class Play : IDisposable
{
	public readonly string Data = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter output = new StringWriter();
	readonly Runner runner;

	/// <summary>A run from level 0; prefs are what earlier progress left, set before the menu loads at frame 152.</summary>
	public Play(params (string key, int value)[] prefs)
	{
		runner = new Runner(output, Data);
		foreach ((string key, int value) in prefs) PlayerPrefs.SetInt(key, value);
	}

	/// <summary>Runs input commands and returns what they printed.</summary>
	public string Do(params string[] commands)
	{
		int from = output.GetStringBuilder().Length;
		runner.RunScript(commands);
		return output.ToString().Substring(from);
	}

	/// <summary>Everything printed so far.</summary>
	public string Printed => output.ToString();

	/// <summary>From the splash to the menu, ready for clicks.</summary>
	public string ToMenu() => Do("wait 185");

	/// <summary>From the menu: a single race on the open car and track, to the start of the race.</summary>
	public string ToSingleRace(params string[] setup) =>
		Do(new[] { "click main_butt 1", "click car_butt 2" }.Concat(setup).Concat(new[] { "click track_butt 2", "wait 260" }).ToArray());

	public static T One<T>() where T : Object => All<T>().First();

	public static T[] All<T>() where T : Object => Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

	/// <summary>Reads a field of a script, whatever its access, as the start's get does.</summary>
	public static T Get<T>(object o, string field) => (T)Runner.FindField(o.GetType(), field)(o);

	public void Dispose()
	{
		if (Directory.Exists(Data)) Directory.Delete(Data, true);
	}
}
