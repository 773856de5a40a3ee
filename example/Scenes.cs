// The host's part: the three levels built in code as the engine would load them, with every
// inspector field that the scripts read. Art, sounds and fonts are blank named placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the levels for Host: level 0 the splash, 1 the menu and 2 the race, each making its
/// objects and setting the fields of the level's script, with track and car prefabs made by shared
/// helpers.
/// </summary>
public static class Scenes
{
	/// <summary>A button spot: centre and size in screen fractions.</summary>
	struct At
	{
		/// <summary>
		/// A button keeps its centre in the transform's local position and its size in its local
		/// scale.
		/// </summary>
		public float x, y, w, h;
		public At(float x, float y, float w, float h) { this.x = x; this.y = y; this.w = w; this.h = h; }
	}

	/// <summary>
	/// The middle of the screen, used for any button of a row that is not given its own spot.
	/// </summary>
	static readonly At Shown = new At(0.5f, 0.5f, 0.2f, 0.2f);
	static readonly At Back = new At(0.1f, 0.08f, 0.15f, 0.1f);
	static readonly At Next = new At(0.9f, 0.08f, 0.15f, 0.1f);
	static readonly At Left = new At(0.1f, 0.5f, 0.1f, 0.15f);
	static readonly At Right = new At(0.9f, 0.5f, 0.1f, 0.15f);

	public static void Register()
	{
		// Level 0 holds only an object with the splash script.
		Host.Levels[0] = () => new GameObject("splash").AddComponent<splash>();
		Host.Levels[1] = Menu;
		Host.Levels[2] = Race;
	}

	/// <summary>
	/// Textures are blank and carry only their name, which show prints.
	/// </summary>
	static Texture Tex(string name) => new Texture2D { name = name };

	/// <summary>
	/// Names follow the field: Texs("dot_tex", 3) gives dot_tex[0] to dot_tex[2].
	/// </summary>
	static Texture[] Texs(string name, int count) => Enumerable.Range(0, count).Select(i => Tex(name + "[" + i + "]")).ToArray();

	static AudioClip Clip(string name) => new AudioClip { name = name };

	/// <summary>
	/// Each sound has its own object and a clip of the same name; parent, when given, hangs it
	/// under that transform.
	/// </summary>
	static AudioSource Sound(string name, Transform parent = null)
	{
		AudioSource source = new GameObject(name).AddComponent<AudioSource>();
		source.clip = Clip(name);
		source.transform.parent = parent;
		return source;
	}

	/// <summary>
	/// Every element starts disabled, so it shows only once a script enables it; a texture element
	/// also gets a texture named like the element.
	/// </summary>
	static T Hidden<T>(string name, At at) where T : Behaviour
	{
		GameObject go = new GameObject(name);
		go.transform.localPosition = new Vector3(at.x, at.y, 0);
		go.transform.localScale = new Vector3(at.w, at.h, 1);
		go.transform.localEulerAngles = new Vector3(1, 1, 0);
		T element = go.AddComponent<T>();
		element.enabled = false;
		if (element is GUITexture texture) texture.texture = Tex(name);
		return element;
	}

	/// <summary>A row of buttons, hidden; spots not given show at the middle, text where the scripts read text,
	/// and the shared ones are the same objects as in another row.</summary>
	static Transform[] Buttons(string field, int count, Dictionary<int, At> spots, int[] texts = null, Dictionary<int, Transform> shared = null)
	{
		// Spots default to Shown; an index in shared reuses that object instead of making one, and
		// an index in texts makes a GUIText instead of a GUITexture. For example, quit_butt with
		// spots for 1 and 2 makes quit_butt[0] at the middle.
		Transform[] buttons = new Transform[count];
		for (int i = 0; i < count; i++)
		{
			string name = field + "[" + i + "]";
			At at = spots.TryGetValue(i, out At spot) ? spot : Shown;
			if (shared != null && shared.TryGetValue(i, out Transform same)) buttons[i] = same;
			else buttons[i] = texts != null && texts.Contains(i) ? Hidden<GUIText>(name, at).transform : Hidden<GUITexture>(name, at).transform;
		}
		return buttons;
	}

	static void Show(Transform[] buttons)
	{
		// Enables each button's texture, or its text if it has no texture.
		foreach (Transform b in buttons) ((Behaviour)(b.GetComponent(typeof(GUITexture)) ?? b.GetComponent(typeof(GUIText)))).enabled = true;
	}

	// ---------------------------------------------------------------- shared prefabs

	/// <summary>The AI path of each track: line 0 then line 1 beside it, in mesh coordinates.</summary>
	public static Mesh TrackMesh(int track)
	{
		Vector3[] line0 = TrackLine(track, 0), line1 = TrackLine(track, 3);
		// world x = -mesh x, world y = mesh z, world z = mesh y
		return new Mesh { name = "AI_mesh" + track, vertices = line0.Concat(line1).Select(p => new Vector3(-p.x, p.z, p.y)).ToArray() };
	}

	/// <summary>World points about 10 apart round a closed loop: circles for tracks 0 and 1, ovals for 2 and 3;
	/// tracks 1 and 3 run the other way. offset moves the line outwards.</summary>
	public static Vector3[] TrackLine(int track, float offset)
	{
		float straight = new[] { 0f, 0f, 100f, 150f }[track];
		float radius = new[] { 80f, 100f, 60f, 50f }[track];
		// About one point per 10 units of the centre line: track 0 gives round(2π·80/10) = 50
		// points, and track 3 gives round((300 + 2π·50)/10) = 61.
		int count = (int)Math.Round((2 * straight + 2 * Math.PI * radius) / 10);
		float length = 2 * straight + 2 * (float)Math.PI * radius;
		Vector3[] points = new Vector3[count];
		for (int i = 0; i < count; i++)
		{
			float s = length * i / count;
			// Each half is one straight and then one half circle; side = -1 turns the second half
			// half round through the origin.
			float half = straight + (float)Math.PI * radius;
			float side = s < half ? 1 : -1;
			float t = s < half ? s : s - half;
			float x, z;
			// On a straight, x stays at the radius and z runs from -straight/2 to +straight/2.
			if (t < straight)
			{
				x = side * (radius + offset);
				z = side * (t - straight / 2);
			}
			else
			{
				// The half circle starts where the straight ends: a = 0 gives x = radius + offset
				// and z = straight/2. Track 0 has no straights, so its two halves make one circle
				// of radius 80.
				double a = (t - straight) / radius;
				x = side * (radius + offset) * (float)Math.Cos(a);
				z = side * (straight / 2 + (radius + offset) * (float)Math.Sin(a));
			}
			// Tracks 1 and 3 mirror x, which runs the loop the other way.
			points[i] = new Vector3(track % 2 == 0 ? x : -x, 0, z);
		}
		return points;
	}

	/// <summary>
	/// Ground material names per track, matching surfaces 1 to 3 of the race's Surf list.
	/// </summary>
	static readonly string[] Grounds = { "Tarmac", "Dirt", "Grass", "Tarmac" };

	/// <summary>The tracks are placed turned half round, so a child's local spot is its world spot turned back.</summary>
	static Vector3 Unturned(Vector3 world) => new Vector3(-world.x, world.y, -world.z);

	static TrackControl Track(int track)
	{
		GameObject root = new GameObject("track" + track);
		TrackControl control = root.AddComponent<TrackControl>();
		control.AI_mesh = TrackMesh(track);
		Vector3[] line = TrackLine(track, 0);
		Transform Child(string name, Vector3 world)
		{
			Transform t = new GameObject(name).transform;
			t.parent = root.transform;
			t.localPosition = Unturned(world);
			return t;
		}
		GameObject ground = Child("ground", Vector3.zero).gameObject;
		// The ground sits on layer 8 and has a physic material named for its surface.
		ground.layer = 8;
		ground.AddComponent<Collider>().sharedMaterial = new PhysicMaterial { name = Grounds[track] };
		// Four grid spots at line points 0, -3, -6 and -9, wrapped round the loop and lifted 0.75:
		// track 0's 50 points give 0, 47, 44 and 41, named grid0, grid3, grid6 and grid9.
		control.Grids = new[] { 0, -3, -6, -9 }.Select(g => Child("grid" + -g, line[(g + line.Length) % line.Length] + Vector3.up * 0.75f)).ToArray();
		// Tracks 0 and 2 choose their cameras by AI index, tracks 1 and 3 by radius (their first AI_index is 0).
		int[][] flags = { new[] { 0, 1, 2, 3, 4 }, new[] { 5, 6, 10, 11, 12 }, new[] { 0, 2, 4, 6, 11 }, new[] { 1, 3, 5, 10, 12 } };
		control.TrackCams = flags[track].Select((flag, i) =>
		{
			// On even tracks AI_index is the index of the camera's point, so track 0 with 50
			// points gives 5, 15, 25, 35 and 45; on odd tracks it is 0.
			int index = track % 2 == 0 ? (2 * i + 1) * line.Length / 10 : 0;
			int spot = (2 * i + 1) * line.Length / 10;
			// Each camera stands 1.2 times as far from the centre as its point and 6 up, looking
			// at that point.
			Transform cam = Child("trackcam" + i, line[spot] * 1.2f + Vector3.up * 6);
			cam.rotation = Quaternion.LookRotation(line[spot] - cam.position);
			// The crane offset depends on the flag: one value for 12, one for 6, and (2, 0, 0) for
			// all others.
			return new TrackCamera { trans = cam, fov = 40, crane = flag == 12 ? new Vector3(0, 1.2f, 0.3f) : flag == 6 ? new Vector3(0.5f, 2, 0) : new Vector3(2, 0, 0), radius = 50, flag = flag, AI_index = index };
		}).ToArray();
		// Two start cameras, both beyond point 0 at 1.3 times its distance and 10 up.
		control.StartCams = Enumerable.Range(0, 2).Select(i =>
			new TrackCamera { trans = Child("startcam" + i, line[0] * 1.3f + Vector3.up * 10), fov = 50, crane = new Vector3(0.05f, 0, 0), radius = 0.2f }).ToArray();
		control.Env_sounds = new[] { Sound("birds", root.transform) };
		// The water lies half a unit below the ground with a scrolling script, and the waterfall
		// stands beyond point 0.
		Renderer water = Child("water", new Vector3(0, -0.5f, 0)).gameObject.AddComponent<Renderer>();
		water.sharedMaterial = new Material { name = "water" };
		water.gameObject.AddComponent<DualLayerWaterScroll>().scrollSpeed2 = 0.5f;
		Renderer fall = Child("waterfall", line[0] * 1.5f).gameObject.AddComponent<Renderer>();
		fall.sharedMaterial = new Material { name = "waterfall" };
		fall.gameObject.AddComponent<waterfall>();
		control.DustTex = Tex("dust" + track);
		control.SkyBox = new Material { name = "sky" + track };
		control.Smallmap = Tex("map" + track);
		control.BGM = Clip("bgm" + track);
		// Map placement is the same for all four tracks.
		control.MapOffset = new Vector2(-150, -150);
		control.MapScale = 300;
		// Marked as a prefab, so it stays out of the level and is never ticked.
		return Host.Prefab(control);
	}

	static Car CarPrefab(int index)
	{
		GameObject root = new GameObject("car" + index);
		Car car = root.AddComponent<Car>();
		Controller controller = root.AddComponent<Controller>();
		root.AddComponent<Rigidbody>().mass = 1000;
		Transform Child(string name, Transform parent, Vector3 local)
		{
			Transform t = new GameObject(name).transform;
			t.parent = parent;
			t.localPosition = local;
			return t;
		}
		Transform Wheel(string name, float x, float z)
		{
			// Each wheel is a pivot at its corner, the wheel at the pivot's origin and a tire
			// under the wheel; the car keeps the wheel transform.
			Transform wheel = Child(name, Child(name + " pivot", root.transform, new Vector3(x, -0.35f, z)), Vector3.zero);
			Child(name + " tire", wheel, Vector3.zero);
			return wheel;
		}
		car.frontWheels = new[] { Wheel("FL", -0.8f, 1.3f), Wheel("FR", 0.8f, 1.3f) };
		car.rearWheels = new[] { Wheel("RL", -0.8f, -1.3f), Wheel("RR", 0.8f, -1.3f) };
		// Dust and smoke share one spot under the rear, each a particle system with its own
		// material.
		foreach (string name in new[] { "dust", "smoke" })
		{
			Transform t = Child(name, root.transform, new Vector3(0, -0.4f, -1.5f));
			t.gameObject.AddComponent<ParticleSystem>();
			t.gameObject.AddComponent<Renderer>().sharedMaterial = new Material { name = name };
		}
		Child("shadow", root.transform, new Vector3(0, -0.6f, 0)).gameObject.AddComponent<CarShadow>();
		car.centerOfMass = Child("centerOfMass", root.transform, new Vector3(0, -0.3f, 0));
		car.brakelight = Child("brakelight", root.transform, new Vector3(0, 0.2f, -2));
		car.LowClip = Clip("low");
		car.HighClip = Clip("high");
		car.CrashClip = Clip("crash");
		// Cars differ by index: top speed 20 to 28, acceleration 400 to 480, and drive types 0, 1,
		// 2, 0, 1.
		car.TopSpeed = 20 + 2 * index;
		car.Acceleration = 400 + 20 * index;
		car.Drivetype = index % 3;
		controller.Car = car;
		// The controller gets the car it drives and an empty CarControl.
		controller.replayDelta = new CarControl();
		return Host.Prefab(car);
	}

	// ---------------------------------------------------------------- level 1: the menu

	static void Menu()
	{
		// The menu's script sits on the main camera.
		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		cam.transform.localEulerAngles = new Vector3(3, 350, 0);
		menus m = cam.AddComponent<menus>();
		m.challengelist = new GameObject("challengelist").AddComponent<ChallengeList>();
		// The single race starts with four-entry car_id, car_speed and car_grid arrays, all zeros.
		m.single_level = new Challenge { car_id = new int[4], car_speed = new float[4], car_grid = new int[4] };
		m.fadeTexture = (Texture2D)Tex("fadeTexture");
		m.MenuFont = new Font { name = "MenuFont" };
		// Five car prefabs, built the same way as in the race.
		m.Cars = Enumerable.Range(0, 5).Select(CarPrefab).ToArray();
		m.Cars_menu = Texs("Cars_menu", 5);
		m.Tracks_menu = Texs("Tracks_menu", 4);
		m.Tracks_menu_dark = Tex("Tracks_menu_dark");
		m.control_menu = Texs("control_menu", 4);
		m.control_tex = Texs("control_tex", 4);
		m.camera_menu = Texs("camera_menu", 3);
		m.camera_tex = Texs("camera_tex", 3);
		m.option_menu = Texs("option_menu", 3);
		m.setup_speed = Texs("setup_speed", 4);
		m.race_type = Texs("race_type", 2);
		m.left_butt_tex = Texs("left_butt_tex", 2);
		m.right_butt_tex = Texs("right_butt_tex", 2);
		m.check_tex = Texs("check_tex", 2);
		m.dot_tex = Texs("dot_tex", 3);

		// The main buttons stand in a column at x 0.8, from y 0.75 down to 0.15 in steps of 0.15.
		m.main_butt = Buttons("main_butt", 5, Enumerable.Range(0, 5).ToDictionary(i => i, i => new At(0.8f, 0.75f - 0.15f * i, 0.25f, 0.1f)));
		// Only the main row is enabled here; every other row starts hidden.
		Show(m.main_butt);
		// Credits button 1 sits below the screen, at y -0.8.
		m.credits_butt = Buttons("credits_butt", 3, new Dictionary<int, At> { [1] = new At(0.5f, -0.8f, 0.6f, 0.8f), [2] = Next });
		m.options_tab = Buttons("options_tab", 3, Enumerable.Range(0, 3).ToDictionary(i => i, i => new At(0.25f + 0.25f * i, 0.9f, 0.2f, 0.1f)));
		At checkA = new At(0.4f, 0.3f, 0.08f, 0.1f), checkB = new At(0.6f, 0.3f, 0.08f, 0.1f);
		At arrowL = new At(0.3f, 0.6f, 0.08f, 0.12f), arrowR = new At(0.7f, 0.6f, 0.08f, 0.12f);
		// Options row A: back at 1, arrows at 3 and 4 and check boxes at 7 and 8; the rest sit in
		// the middle.
		m.options_buttA = Buttons("options_buttA", 9, new Dictionary<int, At> { [1] = Back, [3] = arrowL, [4] = arrowR, [7] = checkA, [8] = checkB });
		// The options' header and camera picture, and the track picture of the career and the track select,
		// are one object in both rows.
		Dictionary<int, Transform> header = new Dictionary<int, Transform> { [0] = m.options_buttA[0] };
		// Row B has its own back button and arrows, at the same spots as row A's.
		m.options_buttB = Buttons("options_buttB", 6, new Dictionary<int, At> { [1] = Back, [3] = arrowL, [4] = arrowR }, null,
			new Dictionary<int, Transform> { [0] = m.options_buttA[0], [2] = m.options_buttA[2] });
		// Row C: back at 1, a long thin element at 2 and a small one at 3 on the same centre,
		// another at 4, and check boxes at 5 and 6.
		m.options_buttC = Buttons("options_buttC", 7, new Dictionary<int, At>
		{
			[1] = Back, [2] = new At(0.5f, 0.6f, 0.6f, 0.04f), [3] = new At(0.5f, 0.6f, 0.06f, 0.1f),
			[4] = new At(0.5f, 0.45f, 0.06f, 0.1f), [5] = checkA, [6] = checkB,
		}, null, header);
		m.car_butt = Buttons("car_butt", 5, new Dictionary<int, At> { [1] = Back, [2] = Next, [3] = Left, [4] = Right });
		// Track row: back, next, another button at 3, the arrows, and the large picture at 6 just
		// off the middle; only 7 is text.
		m.track_butt = Buttons("track_butt", 10, new Dictionary<int, At>
		{
			[1] = Back, [2] = Next, [3] = new At(0.7f, 0.08f, 0.15f, 0.1f), [4] = Left, [5] = Right, [6] = new At(0.501f, 0.51f, 0.4f, 0.4f),
		}, new[] { 7 });
		// The challenge row reuses the track row's picture at 6 and makes text at 3, 9 and 11.
		m.challenge_butt = Buttons("challenge_butt", 15, new Dictionary<int, At>
		{
			[1] = Back, [2] = Next, [4] = Left, [5] = Right, [8] = new At(0.5f, 0.5f, 0.16f, 0.2667f),
		}, new[] { 3, 9, 11 }, new Dictionary<int, Transform> { [6] = m.track_butt[6] });
		m.setup_butt = Buttons("setup_butt", 8, new Dictionary<int, At> { [1] = Back, [7] = Next }, new[] { 3, 4 });
		// A grid of two columns and four rows: i % 2 picks x 0.35 or 0.65, and y drops 0.15 per i
		// / 2 from 0.7, so 5 sits at (0.65, 0.4).
		m.setup_buttB = Buttons("setup_buttB", 8, Enumerable.Range(0, 8).ToDictionary(i => i, i => new At(0.35f + 0.3f * (i % 2), 0.7f - 0.15f * (i / 2), 0.08f, 0.1f)));
		m.quit_butt = Buttons("quit_butt", 3, new Dictionary<int, At> { [1] = new At(0.35f, 0.4f, 0.15f, 0.1f), [2] = new At(0.65f, 0.4f, 0.15f, 0.1f) });
		// The three unlock rows share this spot for button 1.
		At close = new At(0.5f, 0.3f, 0.15f, 0.1f);
		m.unlock_butt = Buttons("unlock_butt", 2, new Dictionary<int, At> { [1] = close });
		m.unlockcar_butt = Buttons("unlockcar_butt", 4, new Dictionary<int, At> { [1] = close });
		m.unlocktrk_butt = Buttons("unlocktrk_butt", 4, new Dictionary<int, At> { [1] = close });
		// The selection dot is a prefab, enabled on the prefab itself and kept out of the level.
		m.select_dot = Host.Prefab(Hidden<GUITexture>("select_dot", new At(0, 0, 0.02f, 0.03f))).transform;
		((GUITexture)m.select_dot.GetComponent(typeof(GUITexture))).enabled = true;
		// car_drag is a bare transform holding a strip near the top, 0.6 wide and 0.16 high, in
		// the same centre-and-size form as the buttons.
		m.car_drag = new GameObject("car_drag").transform;
		m.car_drag.localPosition = new Vector3(0.5f, 0.82f, 0);
		m.car_drag.localScale = new Vector3(0.6f, 0.16f, 1);
		m.car_drag.localEulerAngles = new Vector3(1, 1, 0);
		// One entry per car and per track, in the order of Cars and of the four track pictures.
		m.cars_unlock = new[] { 0, 2, 8, 16, 99 };
		m.tracks_unlock = new[] { 0, 4, 12, 22 };
		m.menu_sound = Sound("menu_sound");
		m.pos_sound = Sound("pos_sound");
		m.neg_sound = Sound("neg_sound");
		m.stamp_sound = Sound("stamp_sound");
		m.menu_music = Sound("menu_music");
		// Of the menu sounds, only the music loops.
		m.menu_music.loop = true;
		m.MenuManageSendObj = new GameObject("MenuManage");
		m.MenuManageSendObj.AddComponent<MenuManage>();
		m.IconBtnBR = new GameObject("IconBtnBR");
		m.IconBtnTR = new GameObject("IconBtnTR");
		m.CarName = new GameObject("CarName");
		m.PromoBtn = new GameObject("PromoBtn");

		// A second camera gets an AICamera given track 0's AI mesh.
		GameObject flyby = new GameObject("Flyby Camera");
		flyby.AddComponent<Camera>();
		flyby.AddComponent<AICamera>().AI_mesh = TrackMesh(0);
	}

	// ---------------------------------------------------------------- level 2: the race

	static void Race()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		// The race camera's script, which is handed to GameControl.
		CameraControl camera = cam.AddComponent<CameraControl>();

		GameObject game = new GameObject("GameControl");
		GameControl g = game.AddComponent<GameControl>();
		g.GameCamera = camera;
		g.RaceManageSendObj = new GameObject("RaceManage");
		// RaceManage is given the GameControl object.
		g.RaceManageSendObj.AddComponent<RaceManage>().Game = game;
		g.Tracks = Enumerable.Range(0, 4).Select(Track).ToArray();
		g.Cars = Enumerable.Range(0, 5).Select(CarPrefab).ToArray();
		string[] surfaces = { "other", "Tarmac", "Dirt", "Grass" };
		// One surface per name, with index 0 for any other ground: SpeedValue falls 0.9, 0.8, 0.7,
		// 0.6, both multipliers run 1.2, 1, 0.8, 0.6, and Brake rises 1, 3, 5, 7.
		g.Surf = surfaces.Select((name, i) => new SurfaceType
		{
			S = Clip("skid " + name), G = Clip("ground " + name),
			SpeedStart = 5, SpeedEnd = 30, SpeedValue = 0.6f + 0.1f * (3 - i),
			MultiplyS = 1.2f - 0.2f * i, MultiplyF = 1.2f - 0.2f * i,
			SlipStart = 2, SlipEnd = 10, SlipValue = 0.5f, Brake = 1 + 2 * i,
		}).ToArray();
		g.GUI_steering = new GameObject("GUI_steering").transform;
		g.GUI_steering.localPosition = new Vector3(0.2f, 0.3f, 0);
		g.GUI_steering.gameObject.AddComponent<RotateGUI>();

		// Every HUD element starts hidden at one shared spot near the top centre.
		At hud = new At(0.5f, 0.95f, 0.1f, 0.05f);
		g.GUI_pos = Hidden<GUIText>("GUI_pos", hud);
		g.GUI_laps = Hidden<GUIText>("GUI_laps", hud);
		g.GUI_best = Hidden<GUIText>("GUI_best", hud);
		g.GUI_last = Hidden<GUIText>("GUI_last", hud);
		g.GUI_time = Hidden<GUIText>("GUI_time", hud);
		g.GUI_target = Hidden<GUIText>("GUI_target", hud);
		g.GUI_kmh = Hidden<GUIText>("GUI_kmh", hud);
		g.GUI_timeplate = Hidden<GUITexture>("GUI_timeplate", hud);
		g.GUI_attackplate = Hidden<GUITexture>("GUI_attackplate", hud);
		g.GUI_info = Hidden<GUITexture>("GUI_info", hud);
		g.GUI_type = Hidden<GUITexture>("GUI_type", hud);
		g.GUI_logo = Hidden<GUITexture>("GUI_logo", hud);
		g.GUI_kmhtext = Hidden<GUITexture>("GUI_kmhtext", hud);
		g.GUI_map = Hidden<GUITexture>("GUI_map", hud);
		g.GUI_dot = Enumerable.Range(0, 4).Select(i => Hidden<GUITexture>("GUI_dot[" + i + "]", hud)).ToArray();

		g.fadeTexture = (Texture2D)Tex("fadeTexture");
		g.ReadyTexture = (Texture2D)Tex("ReadyTexture");
		g.GoTexture = (Texture2D)Tex("GoTexture");
		g.InfoTexture = new[] { (Texture2D)Tex("InfoTexture[0]") };
		g.tex_type = Texs("tex_type", 2);
		g.name_tex = Texs("name_tex", 5).Cast<Texture2D>().ToArray();
		g.pos_tex = Texs("pos_tex", 5).Cast<Texture2D>().ToArray();
		g.result_text = Texs("result_text", 6);
		// Templates for timing text and for textures, kept out of the level as prefabs.
		g.time_pref = Host.Prefab(new GameObject("time_pref").AddComponent<GUIText>()).transform;
		g.text_pref = Host.Prefab(new GameObject("text_pref").AddComponent<GUITexture>()).transform;

		// Result buttons: three in a row at y 0.2, 3 in the middle, and 4 and 5 higher up.
		g.result_butt = Buttons("result_butt", 6, new Dictionary<int, At>
		{
			[0] = new At(0.3f, 0.2f, 0.18f, 0.1f), [1] = new At(0.5f, 0.2f, 0.18f, 0.1f), [2] = new At(0.7f, 0.2f, 0.18f, 0.1f),
			[4] = new At(0.5f, 0.616f, 0.6f, 0.07f), [5] = new At(0.5f, 0.8f, 0.4f, 0.1f),
		});
		// Pause buttons in a column from y 0.6, down by 0.15 each.
		g.pause_butt = Buttons("pause_butt", 3, Enumerable.Range(0, 3).ToDictionary(i => i, i => new At(0.5f, 0.6f - 0.15f * i, 0.3f, 0.1f)));
		// Throttle and brake spots are shared by the control rows, but each row makes its own
		// objects there.
		At throttle = new At(0.85f, 0.15f, 0.16f, 0.2f), brake = new At(0.65f, 0.15f, 0.16f, 0.2f);
		g.controls_tilt = Buttons("controls_tilt", 2, new Dictionary<int, At> { [0] = throttle, [1] = new At(0.15f, 0.15f, 0.16f, 0.2f) });
		g.controls_b1 = Buttons("controls_b1", 4, new Dictionary<int, At>
		{
			[0] = throttle, [1] = brake, [2] = new At(0.1f, 0.15f, 0.16f, 0.2f), [3] = new At(0.3f, 0.15f, 0.16f, 0.2f),
		});
		// In controls_b2, buttons 2 and 3 share a centre, and 3 is much narrower.
		g.controls_b2 = Buttons("controls_b2", 4, new Dictionary<int, At>
		{
			[0] = throttle, [1] = brake, [2] = new At(0.2f, 0.15f, 0.3f, 0.2f), [3] = new At(0.2f, 0.15f, 0.04f, 0.2f),
		});
		g.controls_wheel = Buttons("controls_wheel", 2, new Dictionary<int, At> { [0] = throttle, [1] = brake });
		g.ReadyGo = Sound("ReadyGo");
		g.menu_sound = Sound("menu_sound");
		g.BGM = Sound("BGM");
		g.BGM.loop = true;
	}
}
