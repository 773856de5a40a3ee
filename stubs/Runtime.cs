// Stand-in of the engine (not the engine itself): time, input, screen, application and PlayerPrefs.
// Input and the platform are set by the host program; time is driven by Host.Frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor, WindowsPlayer, Android }

	public enum KeyCode
	{
		Escape = 27,
		RightArrow = 275,
		LeftArrow = 276,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333,
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Time
	{
		static float frameDelta;
		static bool inFixedStep;

		public static float time { get; private set; }
		public static float fixedTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		/// <summary>
		/// Fixed at 0.02 and read-only in this stub, unlike Unity, where scripts can set
		/// fixedDeltaTime.
		/// </summary>
		public static float fixedDeltaTime => 0.02f;
		public static float timeScale = 1;

		/// <summary>The frame's scaled time step, or the fixed step inside FixedUpdate.</summary>
		public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;

		internal static void Reset()
		{
			time = fixedTime = realtimeSinceStartup = frameDelta = 0;
			timeScale = 1;
			inFixedStep = false;
		}

		internal static void BeginFrame()
		{
			// Each frame advances real and game time by exactly 0.02 s, with game time scaled by
			// timeScale. Unity measures the wall time that actually elapsed, so here a run of
			// frames always gives the same times.
			realtimeSinceStartup += 0.02f;
			frameDelta = 0.02f * timeScale;
			time += frameDelta;
		}

		internal static void BeginFixedStep()
		{
			fixedTime += fixedDeltaTime;
			inFixedStep = true;
		}

		internal static void EndFixedStep() => inFixedStep = false;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 800 by 480 in this stub, unlike Unity, which reports the actual window size.
		/// </summary>
		public static int width => 800;
		public static int height => 480;
		public static int sleepTimeout;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
		static readonly bool[] mouse = new bool[3], lastMouse = new bool[3];
		static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] touches = new Touch[0];

		/// <summary>In pixels from the bottom left, set by the host.</summary>
		public static Vector3 mousePosition;
		public static Vector3 acceleration;

		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyUp(KeyCode key) => lastKeys.Contains(key) && !keys.Contains(key);
		public static bool GetMouseButton(int button) => mouse[button];
		public static bool GetMouseButtonDown(int button) => mouse[button] && !lastMouse[button];
		public static bool GetMouseButtonUp(int button) => !mouse[button] && lastMouse[button];
		public static bool GetButton(string name) => buttons.TryGetValue(name, out bool on) && on;
		/// <summary>
		/// An axis that was never set gives 0 here, and GetButton gives false. Unity throws for an
		/// axis or button that is not set up in its input manager.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];

		// Set by the host.
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		public static void SetMouseButton(int button, bool down) => mouse[button] = down;
		public static void SetButton(string name, bool down) => buttons[name] = down;
		public static void SetAxis(string name, float value) => axes[name] = value;
		public static void SetTouches(params Vector2[] positions) => touches = positions.Select(p => new Touch { position = p }).ToArray();

		internal static void EndFrame()
		{
			lastKeys.Clear();
			lastKeys.UnionWith(keys);
			Array.Copy(mouse, lastMouse, mouse.Length);
		}

		internal static void Reset()
		{
			keys.Clear();
			lastKeys.Clear();
			Array.Clear(mouse);
			Array.Clear(lastMouse);
			buttons.Clear();
			axes.Clear();
			touches = new Touch[0];
			mousePosition = acceleration = Vector3.zero;
		}
	}

	public static class Application
	{
		static readonly byte[] BlankPng = Convert.FromHexString(
			"89504e470d0a1a0a0000000d49484452000000010000000108000000003a7e9b550000000a49444154789c636000000002000148afa4710000000049454e44ae426082");
		static string dataPath = Path.Combine(Environment.CurrentDirectory, "data");

		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static int loadedLevel { get; internal set; }

		/// <summary>The data folder (PlayerPrefs, saved files); the host may point it anywhere.</summary>
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			// Settable here, unlike Unity's read-only property. Setting it drops the cached prefs,
			// so they are read again from the new folder.
			set { dataPath = value; PlayerPrefs.Reload(); }
		}

		/// <summary>Swaps the level at the end of the frame.</summary>
		public static void LoadLevel(int index) => Host.RequestLevel(index);

		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.HasQuit = true;
		}

		/// <summary>There is no renderer: the screenshot is a blank image.</summary>
		public static void CaptureScreenshot(string filename) => File.WriteAllBytes(filename, BlankPng);
	}

	/// <summary>Kept in a file in the data folder, read on first use and written on Save and on quit.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						values[p[1]] = p[0] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture)
							: p[0] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
					}
				return values;
			}
		}

		internal static void Reload() => values = null;

		/// <summary>For the host: every stored key and its value.</summary>
		public static IReadOnlyDictionary<string, object> Entries => Values;

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key) => Values.TryGetValue(key, out object v) && v is int i ? i : 0;
		public static float GetFloat(string key) => Values.TryGetValue(key, out object v) && v is float f ? f : 0;
		public static void SetInt(string key, int value) => Values[key] = value;
		public static void SetFloat(string key, float value) => Values[key] = value;
		public static void SetString(string key, string value) => Values[key] = value;

		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + kv.Key + "\t"
				+ (kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
	}
}
