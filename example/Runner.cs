// Runs an input script against the levels: one command a line, # for comments. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public class Runner
{
	/// <summary>
	/// Instance members of any access; FindField adds DeclaredOnly at each level so that private
	/// fields of base types are reached too.
	/// </summary>
	const BindingFlags AnyField = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	readonly TextWriter output;

	/// <summary>Starts the engine at level 0; dataPath, when given, is the data folder.</summary>
	public Runner(TextWriter output, string dataPath = null)
	{
		this.output = output;
		// Reset clears the level, time and input of any earlier run before this run sets up its
		// own.
		Host.Reset();
		Host.Log = output.WriteLine;
		if (dataPath != null) Application.persistentDataPath = dataPath;
		PanelStandIn.Told.Clear();
		// The builders must be registered before LoadLevel(0), which looks its builder up in
		// Host.Levels.
		Scenes.Register();
		Host.LoadLevel(0);
	}

	public void RunScript(IEnumerable<string> lines)
	{
		foreach (string line in lines)
		{
			// Once a script quits the application, the run ends and the remaining lines are
			// skipped.
			if (Host.HasQuit) break;
			// Only format, lookup, index, state and argument errors become a bad command line; any
			// other exception ends the whole run.
			try
			{
				Run(line);
			}
			catch (Exception e) when (e is FormatException || e is MissingMemberException || e is IndexOutOfRangeException || e is InvalidOperationException || e is ArgumentException)
			{
				output.WriteLine("bad command: " + line + " (" + e.Message + ")");
			}
		}
	}

	public void Run(string line)
	{
		// Everything after the first # is dropped and spaces split the words: "click main_butt 2 #
		// start" gives click, main_butt and 2, and a blank or comment-only line returns.
		string[] a = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return;
		switch (a[0])
		{
			case "wait": Frames(int.Parse(a[1])); break;
			// Without an index the field holds one Transform; with one it holds an array of them.
			case "click": Click(a[1], a.Length > 2 ? int.Parse(a[2]) : -1); break;
			// Coordinates are screen fractions, so "mouse 0.5 0.5" puts the pointer at the centre.
			case "mouse": Input.mousePosition = OnScreen(a[1], a[2]); break;
			case "press": Input.SetMouseButton(0, true); break;
			case "release": Input.SetMouseButton(0, false); break;
			case "key":
				// The key is down for one frame and up for the next, so scripts see both the press
				// and the release.
				Input.SetKey(Key(a[1]), true);
				Frames(1);
				Input.SetKey(Key(a[1]), false);
				Frames(1);
				break;
			// Any word but on releases.
			case "hold": Input.SetKey(Key(a[1]), a[2] == "on"); break;
			case "axis": Input.SetAxis(a[1], Number(a[2])); break;
			case "button": Input.SetButton(a[1], a[2] == "on"); break;
			case "touch":
				// "touch off" clears all touches; otherwise each pair of fractions is one touch,
				// and the halving drops a lone last number, so "touch 0.1 0.2 0.9" gives one
				// touch.
				Input.SetTouches(a[1] == "off" ? new Vector2[0]
					: Enumerable.Range(0, (a.Length - 1) / 2).Select(i => (Vector2)OnScreen(a[1 + 2 * i], a[2 + 2 * i])).ToArray());
				break;
			// Only the x tilt is set; y and z stay zero.
			case "tilt": Input.acceleration = new Vector3(Number(a[1]), 0, 0); break;
			case "platform": Application.platform = Enum.Parse<RuntimePlatform>(a[1]); break;
			case "call": Call(a[1], a[2], a.Length > 3 ? a[3] : null); break;
			case "get": Get(a[1], a[2]); break;
			case "show": Show(); break;
			case "prefs":
				foreach (KeyValuePair<string, object> kv in PlayerPrefs.Entries.OrderBy(kv => kv.Key, StringComparer.Ordinal))
					output.WriteLine("  " + kv.Key + " = " + Format(kv.Value));
				break;
			// RunScript reports this as a bad command and goes on.
			default: throw new FormatException("unknown command: " + line);
		}
	}

	/// <summary>
	/// Invariant culture, so a point is always the decimal sign.
	/// </summary>
	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static Vector3 OnScreen(string x, string y) => new Vector3(Number(x) * Screen.width, Number(y) * Screen.height, 0);

	static KeyCode Key(string name) => Enum.Parse<KeyCode>(name);

	static void Frames(int count)
	{
		// Stops early once the application quits.
		for (int i = 0; i < count && !Host.HasQuit; i++) Host.Frame();
	}

	/// <summary>Presses, and releases the next frame, the mouse at the centre of a button of the level's script.</summary>
	void Click(string field, int index)
	{
		// The first live menus, or else GameControl, is the level's script; with neither, First
		// throws and the line counts as a bad command.
		MonoBehaviour script = Object.FindObjectsOfType(typeof(menus)).Concat(Object.FindObjectsOfType(typeof(GameControl))).Cast<MonoBehaviour>().First();
		object value = FindField(script.GetType(), field)(script);
		Transform button = index < 0 ? (Transform)value : ((Transform[])value)[index];
		// The button's rectangle comes from the script's own ButtRect method.
		Rect rect = (Rect)script.GetType().GetMethod("ButtRect").Invoke(script, new object[] { button });
		Input.mousePosition = rect.center;
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		Frames(1);
	}

	/// <summary>A field of the type or its bases, whatever its access, or else a property.</summary>
	public static Func<object, object> FindField(Type type, string name)
	{
		// Fields are searched one class at a time with DeclaredOnly, which finds private fields of
		// base classes that a single lookup on the type would miss.
		for (Type t = type; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, AnyField | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue;
		}
		// With no such field, a property of that name is used; failing that,
		// MissingFieldException, which RunScript treats as a bad command.
		PropertyInfo p = type.GetProperty(name, AnyField) ?? throw new MissingFieldException(type.Name, name);
		return p.GetValue;
	}

	/// <summary>
	/// Looks in the scripts' assembly first and then the engine's, each by the bare name and with
	/// UnityEngine. in front; if neither has it, First throws.
	/// </summary>
	static Type FindType(string name) =>
		new[] { typeof(menus).Assembly, typeof(Object).Assembly }.Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).First(t => t != null);

	/// <summary>A public call on the live component of that type, as the panel manager would make it.</summary>
	void Call(string typeName, string method, string arg)
	{
		Type type = FindType(typeName);
		Object target = Object.FindObjectsOfType(type).FirstOrDefault();
		if (target == null)
		{
			output.WriteLine("no live " + typeName);
			return;
		}
		// The first public instance method of that name that takes no argument, or one argument
		// when an argument is given.
		MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public).First(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
		// The argument text is converted to the parameter's type, e.g. "3" to int or "0.5" to
		// float.
		object[] args = arg == null ? new object[0] : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
		try
		{
			m.Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			// A throw inside the call is logged like a script exception rather than reported as a
			// bad command.
			Host.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
		}
	}

	void Get(string typeName, string field)
	{
		Type type = FindType(typeName);
		Func<object, object> read = FindField(type, field);
		// One line per live object of the type, so with none nothing prints.
		foreach (Object o in Object.FindObjectsOfType(type))
			output.WriteLine("  " + o.name + ": " + typeName + "." + field + " = " + Format(read(o)));
	}

	static string Format(object value)
	{
		switch (value)
		{
			case null: return "null";
			// At most three decimals: 1.23456 prints 1.235 and 2.0 prints 2.
			case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
			case string s: return s;
			// A destroyed engine object equals null and prints as null.
			case Object o: return o == null ? "null" : o.name;
			// Arrays print their elements formatted the same way, nested arrays included.
			case Array a: return "[" + string.Join(", ", a.Cast<object>().Select(Format)) + "]";
			default: return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>The level, what the screen shows, and what the panels were told since the last show.</summary>
	void Show()
	{
		output.WriteLine("level " + Application.loadedLevel);
		List<string> lines = new List<string>();
		foreach (Object o in Object.FindObjectsOfType(typeof(Behaviour)))
		{
			// Only enabled GUI elements count as shown.
			if (o is GUIText text && text.enabled) lines.Add(text.name + ": " + text.text);
			if (o is GUITexture texture && texture.enabled) lines.Add(texture.name + ": " + Format(texture.texture));
		}
		// The same line again and again (the selection dots) is printed once with its count.
		for (int i = 0, n; i < lines.Count; i += n)
		{
			// n counts the run of equal lines that starts at i; only neighbours merge, so a, b, a
			// prints three lines.
			for (n = 1; i + n < lines.Count && lines[i + n] == lines[i]; n++) { }
			output.WriteLine("  " + lines[i] + (n > 1 ? "  x" + n : ""));
		}
		foreach (string told in PanelStandIn.Told) output.WriteLine("  told " + told);
		// Cleared so that the next show lists only new messages.
		PanelStandIn.Told.Clear();
	}
}
