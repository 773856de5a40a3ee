// The race (jobs 10-19 of jobs.md) through the example's levels and input commands: level 2, GameControl,
// Controller, Car, CameraControl, CarShadow, the scenery scripts and the menu's flyby camera.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	static GameControl Game => Play.One<GameControl>();
	/// <summary>
	/// Read from GameControl's own arrays by field name. Index 0 is the player's car and the others
	/// are computer cars.
	/// </summary>
	static Controller Ctrl(int car) => Play.Get<Controller[]>(Game, "CarCtrl")[car];
	static Car CarOf(int car) => Play.Get<Car[]>(Game, "mycar")[car];
	static Wheel[] Wheels(int car) => Play.Get<Wheel[]>(CarOf(car), "wheels");
	/// <summary>
	/// PosCar gives the car in a place (0 = first). CarPos gives a car's place counted from 1, so
	/// CarPos[PosCar(i)] is i + 1.
	/// </summary>
	static int PosCar(int place) => Game.PosCar[place];

	/// <summary>A fresh run, PlayerPrefs as the options menu or progress would leave them, to the menu.</summary>
	static Play Menu(params (string key, int value)[] prefs)
	{
		Play play = new Play(prefs);
		play.ToMenu();
		return play;
	}

	/// <summary>A single race running: track 0, player car 0, one computer car, one lap.</summary>
	static Play Racing(params (string key, int value)[] prefs)
	{
		Play play = Menu(prefs);
		play.ToSingleRace();
		return play;
	}

	/// <summary>Career level 1, a time attack on track 0, started.</summary>
	static Play TimeAttack(params (string key, int value)[] prefs)
	{
		Play play = Menu(prefs);
		play.Do("click main_butt 0", "click challenge_butt 2", "wait 260");
		return play;
	}

	/// <summary>Runs frames until done holds; returns how many it took.</summary>
	static int Until(Play play, Func<bool> done, int most = 3000)
	{
		int frames = 0;
		// done is checked before each frame, so a result of 0 means it already held. The test
		// fails once most frames have run without it.
		for (; !done(); frames++)
		{
			Assert.True(frames < most, "not reached in " + most + " frames");
			play.Do("wait 1");
		}
		return frames;
	}

	/// <summary>A touch held for one frame, then lifted.</summary>
	static string Tap(Play play, string at) => play.Do("touch " + at, "wait 1", "touch off", "wait 1");

	/// <summary>Degrees clockwise from +z, seen from above.</summary>
	static float Heading(Transform t) => (float)(Math.Atan2(t.forward.x, t.forward.z) * 180 / Math.PI);

	/// <summary>
	/// A floor-based remainder that stays in [0, length) for negative x too. For example,
	/// Repeat(-30, 360) gives 330.
	/// </summary>
	static float Repeat(float x, float length) => x - (float)Math.Floor(x / length) * length;

	/// <summary>
	/// The signed turn from one heading to another, between -180 and 180. For example, Turned(350,
	/// 10) gives Repeat(-160, 360) - 180 = 20.
	/// </summary>
	static float Turned(float from, float to) => Repeat(to - from + 180, 360) - 180;

	/// <summary>A track's AI point on its line 0, in world coordinates.</summary>
	static Vector3 Point(int track, int i) => Scenes.TrackLine(track, 0)[i];

	static void Near(float expected, float actual, float within) =>
		Assert.True(Math.Abs(expected - actual) <= within, actual + " is not within " + within + " of " + expected);

	/// <summary>
	/// Distance in the ground plane, ignoring height.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b) => new Vector2(a.x - b.x, a.z - b.z).magnitude;

	/// <summary>
	/// The text that show prints for one results row: its time, then its position and name images.
	/// </summary>
	static string Row(string time, int pos, int name) =>
		"  time_pref(Clone): " + time + "\n  text_pref(Clone): pos_tex[" + pos + "]\n  text_pref(Clone): name_tex[" + name + "]\n";

	/// <summary>
	/// A car's best and total times as one result row shows them.
	/// </summary>
	static string Times(Controller c) => Game.DisplayTime(c.BestTime) + "  " + Game.DisplayTime(c.TotalTime);

	// ---------------------------------------------------------------- jobs

	[Fact]
	public void RaceSetUpBuildsTrackAndCarsFromThePrefsAndCountsDownWithTheStartCameras()
	{
		using Play play = Menu(("IGM", 1));
		string told = play.Do("click main_butt 1", "click car_butt 2", "click track_butt 2", "wait 1", "show");
		// On the race's first frame the panel manager is told to close the command panel and open
		// the car-unlocked panel for car 0.
		Assert.Contains("told RaceManage: CloseCommandedPanel(True)\n  told RaceManage: OpenRaceCarUnlockedPanel(0)", told);
		GameControl game = Game;
		Assert.Equal("track0(Clone)", game.mytrack.name);
		Assert.Equal(new[] { "car0(Clone)", "car1(Clone)" }, new[] { CarOf(0).name, CarOf(1).name });
		// The player's car 0 gets top speed 20 and the computer's car 1 gets 16.5.
		Assert.Equal((20f, 16.5f), (CarOf(0).TopSpeed, CarOf(1).TopSpeed));
		Assert.True(CarOf(0).PlayerCar && !CarOf(1).PlayerCar);
		Assert.Same(game.tex_type[1], game.GUI_type.texture);
		Assert.Same(game.mytrack.Smallmap, game.GUI_map.texture);
		Vector3 grid = CarOf(0).transform.position;
		Assert.Equal(0, game.GameState);
		Assert.True(game.GameCamera.IsStart);
		Assert.Same(game.mytrack.StartCams[0], game.GameCamera.TrackCam);
		int second = Until(play, () => game.GameCamera.trackcam_i == 1);
		Assert.Same(game.mytrack.StartCams[1], game.GameCamera.TrackCam);
		int ready = second + Until(play, () => game.GameState == 1);
		Assert.True(game.ReadyGo.isPlaying);
		Assert.False(game.GameCamera.IsStart);
		Assert.True(game.GUI_pos.enabled && game.GUI_map.enabled);
		Assert.False(game.BGM.isPlaying);
		int go = ready + Until(play, () => game.GameState == 2);
		Assert.True(game.BGM.isPlaying);
		Assert.Equal(2, Ctrl(1).GameState);
		// The player car stays on its grid spot through the whole countdown.
		Assert.Equal(grid, CarOf(0).transform.position);
		// At 0.02 s a frame these are about 2, 4 and 5 seconds from the race's first frame. Each
		// range allows for a frame's slack.
		Assert.InRange(second, 98, 100);
		Assert.InRange(ready, 198, 200);
		Assert.InRange(go, 248, 250);
	}

	[Fact]
	public void SingleRaceOnAutoAccelerateAndTiltFinishesWithTheResultsInOrder()
	{
		using Play play = Racing();
		Assert.Equal("2/2", Game.GUI_pos.text);
		// The same small tilt drives the player's car round track 0 in most of these tests.
		play.Do("tilt -0.0276", "wait 600");
		Car car = CarOf(0);
		Assert.Equal(1f, car.throttle);
		Assert.True(car.kmh > 40);
		Assert.Equal(car.kmh.ToString(), Game.GUI_kmh.text);
		Vector3 dot = Game.GUI_dot[0].transform.localPosition, at = car.transform.position;
		// The minimap maps world x and z from -150..150 onto 0..1. For example, x = 0 gives 0.5.
		Near((at.x + 150) / 300, dot.x, 0.005f);
		Near((at.z + 150) / 300, dot.y, 0.005f);
		Until(play, () => Game.GameState == 3, 1500);
		Assert.Equal(1, Game.CarPos[0]);
		string results = play.Do("show");
		Assert.Contains("result_butt[5]: result_text[1]", results);
		// While the other car is still racing, its row shows $$:$$.$$ and position 0. Once it
		// finishes, the row gets its real times and place 2.
		Assert.Contains(Row(Times(Ctrl(0)), 1, 0) + Row("$$:$$.$$  $$:$$.$$", 0, 1), results);
		Assert.DoesNotContain("GUI_pos", results);
		Assert.True(Game.GameCamera.IsReplay);
		Until(play, () => Ctrl(1).GameState == 3, 200);
		play.Do("wait 1");
		Assert.Contains(Row(Times(Ctrl(0)), 1, 0) + Row(Times(Ctrl(1)), 2, 1), play.Do("show"));
		GameControl finished = Game;
		play.Do("click result_butt 0", "wait 20");
		Assert.NotSame(finished, Game);
		// result_butt 0 restarts the race: a new GameControl in level 2, not in replay mode.
		Assert.Equal((2, 0, 0), (Application.loadedLevel, Game.GameState, PlayerPrefs.GetInt("Replay")));
	}

	[Fact]
	public void TimeAttackWonRaisesChallengePassed()
	{
		using Play play = TimeAttack();
		// The target time is the level's 96 s attack time, shown as 01:36.00.
		Assert.Contains("GUI_target: 01:36.00", play.Do("show"));
		play.Do("tilt -0.0276");
		Until(play, () => Game.GameState == 3, 2500);
		Assert.True(Game.IsPassed);
		Assert.Equal((1, 1), (Game.ChallengePassed, PlayerPrefs.GetInt("IsPassed")));
		string results = play.Do("show");
		Assert.Contains("result_butt[5]: result_text[5]", results);
		// In a time attack the second row is the target: position 2, name image 4, with the 96 s
		// target as its total.
		Assert.Contains(Row(Times(Ctrl(0)), 1, 0) + Row("$$:$$.$$  01:36.00", 2, 4), results);
		play.Do("click result_butt 2", "wait 20");
		Assert.Equal((1, 1), (Application.loadedLevel, PlayerPrefs.GetInt("ChallengePassed")));
	}

	[Fact]
	public void TimeAttackLostRaisesNothing()
	{
		using Play play = TimeAttack(("ControlAuto", 0));
		// On WindowsPlayer the axes drive the car. Vertical 0.17 is too little throttle to beat 96
		// s.
		play.Do("platform WindowsPlayer", "axis Vertical 0.17", "axis Horizontal -0.062");
		Until(play, () => Game.GameState == 3, 6000);
		Assert.True(Ctrl(0).TotalTime > 96);
		Assert.False(Game.IsPassed);
		Assert.Equal((0, 0), (Game.ChallengePassed, PlayerPrefs.GetInt("IsPassed")));
		string results = play.Do("show");
		Assert.Contains("result_butt[5]: result_text[0]", results);
		Assert.Contains(Row("$$:$$.$$  01:36.00", 1, 4) + Row(Times(Ctrl(0)), 2, 0), results);
		play.Do("click result_butt 2", "wait 20");
		Assert.Equal(0, PlayerPrefs.GetInt("ChallengePassed"));
	}

	[Fact]
	public void TiltOnWindowsDrivesByTheAxesAndResetsByFire3()
	{
		using Play play = Racing(("ControlAuto", 0));
		Car car = CarOf(0);
		play.Do("platform WindowsPlayer", "axis Vertical 1", "wait 100");
		Assert.Equal(1f, car.throttle);
		float heading = Heading(car.transform);
		play.Do("axis Horizontal 0.5", "wait 50");
		// Horizontal 0.5 gives 15 degrees of steer, half the 30-degree full lock that the buttons
		// and keys reach.
		Near(15f, car.steer, 0.05f);
		Assert.True(Turned(heading, Heading(car.transform)) > 10);
		// A negative Vertical applies the handbrake and drops the throttle to 0.
		play.Do("axis Vertical -0.5", "wait 1");
		Assert.True(car.handbrake);
		Assert.Equal(0f, car.throttle);
		play.Do("button Fire3 on", "wait 1", "button Fire3 off");
		// Fire3 starts the fade (alpha above 1, dir 1). It also stops the car and sets it on the
		// line at its current AI point.
		Assert.True(Game.fadeAlpha > 1 && Game.fadeDir == 1);
		Near(0f, car.rigidbody.velocity.magnitude, 0.05f);
		Near(0f, Flat(car.transform.position, Point(0, Ctrl(0).AI_index)), 0.05f);
	}

	[Fact]
	public void TiltOnAndroidSteersByTheAccelerometerWithTouchThrottleAndHandbrake()
	{
		using Play play = Racing(("ControlAuto", 0));
		Car car = CarOf(0);
		// With ControlAuto 0 the car has no throttle until the lower-right area is touched.
		Assert.Contains("controls_tilt[0]", play.Do("wait 20", "show"));
		Assert.Equal(0f, car.throttle);
		Assert.Equal(0f, car.rigidbody.velocity.magnitude);
		play.Do("touch 0.85 0.15", "wait 100");
		Assert.Equal(1f, car.throttle);
		float heading = Heading(car.transform);
		play.Do("tilt -0.2", "wait 50");
		Near(-13.5f, car.steer, 0.05f);
		Assert.True(Turned(heading, Heading(car.transform)) < -10);
		// A second finger at the lower left adds the handbrake while the right finger keeps the
		// throttle.
		play.Do("touch 0.85 0.15 0.15 0.15", "wait 1");
		Assert.True(car.handbrake && car.throttle == 1);
	}

	[Fact]
	public void ButtonsSteerLeftAndRightAtFullThrottleAndBrake()
	{
		using Play play = Racing(("Control Mode", 1));
		Car car = CarOf(0);
		Assert.Contains("controls_b1[3]", play.Do("show"));
		play.Do("wait 100");
		Assert.Equal(1f, car.throttle);
		float heading = Heading(car.transform);
		play.Do("touch 0.3 0.15", "wait 30");
		Assert.Equal(30f, car.steer);
		Assert.True(Turned(heading, Heading(car.transform)) > 10);
		// Lifting the finger lets the steer return to between 0 and 2 within 30 frames.
		play.Do("touch off", "wait 30");
		Assert.InRange(car.steer, 0f, 2f);
		heading = Heading(car.transform);
		play.Do("touch 0.1 0.15", "wait 30");
		Assert.Equal(-30f, car.steer);
		Assert.True(Turned(heading, Heading(car.transform)) < -10);
		// A touch at x 0.65 applies the handbrake.
		play.Do("touch 0.65 0.15", "wait 1");
		Assert.True(car.handbrake);
		play.Do("touch 0.85 0.15", "wait 1");
		Assert.True(car.handbrake && car.throttle == 1);
	}

	[Fact]
	public void SliderSteersTowardTheFingerWithTouchThrottleAndBrake()
	{
		using Play play = Racing(("Control Mode", 2), ("ControlAuto", 0));
		Car car = CarOf(0);
		Transform knob = Game.controls_b2[3];
		Assert.Contains("controls_b2[2]", play.Do("show"));
		play.Do("touch 0.85 0.15", "wait 100");
		Assert.Equal(1f, car.throttle);
		float heading = Heading(car.transform);
		play.Do("touch 0.85 0.15 0.3 0.15", "wait 50");
		// A finger at x 0.3 puts the knob there and gives about two thirds of the 30-degree lock.
		// x 0.1 gives the same to the other side.
		Near(0.666f * 30, car.steer, 0.5f);
		Near(0.3f, knob.position.x, 0.005f);
		Assert.True(Turned(heading, Heading(car.transform)) > 10);
		play.Do("touch 0.85 0.15 0.1 0.15", "wait 50");
		Near(-0.666f * 30, car.steer, 0.5f);
		Near(0.1f, knob.position.x, 0.005f);
		play.Do("touch 0.65 0.15", "wait 1");
		// With the throttle finger lifted and ControlAuto 0, the brake touch leaves the throttle
		// at 0.
		Assert.True(car.handbrake && car.throttle == 0);
	}

	[Fact]
	public void XperiaKeysSteerDriveBrakeResetAndSwitchTheCamera()
	{
		using Play play = Racing(("Control Mode", 3), ("ControlAuto", 0));
		Car car = CarOf(0);
		play.Do("wait 20");
		Assert.Equal(0f, car.throttle);
		// JoystickButton0 throttles and the arrows steer to full lock. JoystickButton3 brakes,
		// JoystickButton2 changes the camera and JoystickButton1 resets.
		play.Do("hold JoystickButton0 on", "wait 100");
		Assert.Equal(1f, car.throttle);
		float heading = Heading(car.transform);
		play.Do("hold RightArrow on", "wait 30");
		Assert.Equal(30f, car.steer);
		Assert.True(Turned(heading, Heading(car.transform)) > 10);
		play.Do("hold RightArrow off", "hold LeftArrow on", "wait 30");
		Assert.Equal(-30f, car.steer);
		play.Do("hold LeftArrow off", "hold JoystickButton3 on", "wait 1");
		Assert.True(car.handbrake);
		play.Do("hold JoystickButton3 off", "key JoystickButton2");
		Assert.Equal(1, Game.GameCamera.CameraMode);
		play.Do("key JoystickButton1");
		Assert.True(Game.fadeAlpha > 1 && Game.fadeDir == 1);
		Near(0f, Flat(car.transform.position, Point(0, Ctrl(0).AI_index)), 0.05f);
	}

	[Fact]
	public void TouchTopRightResetsTheCarOnTheLineWithAFade()
	{
		using Play play = Racing();
		Car car = CarOf(0);
		play.Do("tilt 0.3", "wait 150");
		Assert.True(Flat(car.transform.position, Point(0, Ctrl(0).AI_index)) > 3);
		play.Do("touch 0.9 0.9", "wait 1");
		// The fade starts at 1.2 and loses 0.067 a frame, so it reaches 0 in about 18 frames. It
		// is done well within the next 30.
		Assert.Equal((1.2f - 0.067f, 1), (Game.fadeAlpha, Game.fadeDir));
		Near(0f, Flat(car.transform.position, Point(0, Ctrl(0).AI_index)), 0.05f);
		int i = Ctrl(0).AI_index;
		// After the reset the car faces along the line toward the next AI point of the 50.
		Near(1f, Vector3.Dot(car.transform.forward, (Point(0, (i + 1) % 50) - Point(0, i)).normalized), 0.001f);
		Assert.True(car.rigidbody.velocity.magnitude < 0.1f);
		play.Do("wait 30");
		Assert.Equal((0f, 0), (Game.fadeAlpha, Game.fadeDir));
		play.Do("wait 1");
		Assert.Equal(0, Game.fadeDir);
		// A held touch does not reset again: the finger must lift and touch again.
		play.Do("touch off", "wait 1", "touch 0.9 0.9", "wait 1");
		Assert.Equal(1, Game.fadeDir);
	}

	[Fact]
	public void CameraModeFromTheOptionsThenTouchTopLeftSwitchesTopChaseAndFirstPerson()
	{
		using Play play = Racing(("Camera Mode", 2));
		Car car = CarOf(0);
		Transform cam = Game.GameCamera.transform;
		play.Do("wait 50");
		Assert.Equal(2, Game.GameCamera.CameraMode);
		// The top camera sits between 18 and 24 above the car.
		Assert.InRange(cam.position.y - car.transform.position.y, 18f, 24f);
		Tap(play, "0.1 0.9");
		Assert.Equal(0, Game.GameCamera.CameraMode);
		// The chase camera sits about 5 from a point 2.4 above the car, behind it.
		Near(5f, Vector3.Distance(cam.position, car.transform.position + Vector3.up * 2.4f), 0.5f);
		Assert.True(Vector3.Dot(cam.position - car.transform.position, car.transform.forward) < -4);
		Tap(play, "0.1 0.9");
		Assert.Equal(1, Game.GameCamera.CameraMode);
		// The first-person camera is parented to the car, one unit along the car's up.
		Assert.Same(car.transform, cam.parent);
		Near(0f, Vector3.Distance(car.transform.position + car.transform.up, cam.position), 0.01f);
		Tap(play, "0.1 0.9");
		Assert.Equal(2, Game.GameCamera.CameraMode);
		Assert.Null(cam.parent);
	}

	[Fact]
	public void ComputerCarsLapOnTheLineAndAreSetBackWhenStuck()
	{
		using Play play = Menu(("ControlAuto", 0));
		// On setup, two clicks of setup_buttB 5 raise the race to four cars.
		play.ToSingleRace("click track_butt 3", "click setup_buttB 5", "click setup_buttB 5");
		Assert.Equal(4, Game.CarCount);
		for (int f = 0; f < 1800; f += 10)
		{
			play.Do("wait 10");
			// For 1800 frames every computer car stays in the band 60 to 100 from the origin.
			foreach (Car c in Play.All<Car>().Where(c => !c.PlayerCar))
				Assert.InRange(Flat(c.transform.position, Vector3.zero), 60f, 100f);
		}
		for (int i = 1; i < 4; i++)
		{
			Assert.True(Ctrl(i).laps >= 1);
			Assert.Equal(3, Ctrl(i).GameState);
			Assert.True(Ctrl(i).BestTime > 20);
		}
		// The player's car never moves here, so it finishes fourth of four.
		Assert.Equal(4, Game.CarPos[0]);
		Car stuck = CarOf(1);
		stuck.transform.rotation = stuck.transform.rotation * Quaternion.Euler(0, 0, 180);
		// A computer car turned over is still upside down after 140 frames. By 160 frames it is
		// upright near its line point.
		play.Do("wait 140");
		Assert.True(stuck.transform.up.y < 0);
		play.Do("wait 20");
		Assert.True(stuck.transform.up.y > 0.99f);
		Near(0f, Flat(stuck.transform.position, Point(0, Ctrl(1).AI_index)), 0.5f);
	}

	[Fact]
	public void PauseStopsTheRaceThenResumesRestartsOrGoesToTheMenu()
	{
		using Play play = Racing();
		Car car = CarOf(0);
		play.Do("wait 50", "key Escape");
		// Pause sets GameState 10 and timeScale 0, which freezes the car and stops its HAudio.
		Assert.Equal((10, 0f), (Game.GameState, Time.timeScale));
		Vector3 at = car.transform.position;
		Assert.Contains("pause_butt[2]", play.Do("wait 50", "show"));
		Assert.Equal(at, car.transform.position);
		Assert.False(Play.Get<AudioSource>(car, "HAudio").isPlaying);
		// pause_butt 0 resumes the race, 1 restarts it with a new GameControl, and 2 returns to
		// the menu.
		play.Do("click pause_butt 0", "wait 5");
		Assert.Equal((2, 1f), (Game.GameState, Time.timeScale));
		Assert.NotEqual(at, car.transform.position);
		Assert.True(Play.Get<AudioSource>(car, "HAudio").isPlaying);
		Assert.DoesNotContain("pause_butt", play.Do("show"));
		GameControl first = Game;
		play.Do("key Escape", "click pause_butt 1", "wait 20");
		Assert.NotSame(first, Game);
		Assert.Equal((2, 0, 1f), (Application.loadedLevel, Game.GameState, Time.timeScale));
		play.Do("wait 260", "key Escape", "click pause_butt 2", "wait 20");
		Assert.Equal(1, Application.loadedLevel);
		// Exactly one menus script exists after the return.
		Assert.Single(Play.All<menus>());
	}

	[Fact]
	public void ReplayDrivesThePlayerCarAsItWasDrivenAndATouchTogglesTheHud()
	{
		using Play play = Racing();
		// The tilts and the reset tap give the replay steering changes and a reset to repeat.
		play.Do("tilt -0.0276", "wait 300", "tilt -0.3", "wait 20", "tilt 0.2", "wait 20", "tilt -0.0276");
		Tap(play, "0.9 0.9");
		Until(play, () => Ctrl(0).GameState == 3 && Ctrl(1).GameState == 3, 2500);
		(float total, float best, float other) = (Ctrl(0).TotalTime, Ctrl(0).BestTime, Ctrl(1).TotalTime);
		play.Do("click result_butt 1", "wait 20");
		// Watching the replay saves Replay.dat in the run's data folder. The player's controller
		// then takes control type 2.
		Assert.True(File.Exists(Path.Combine(play.Data, "Replay.dat")));
		Assert.Equal(1, PlayerPrefs.GetInt("Replay"));
		Assert.Equal(2, Ctrl(0).ControlType);
		Assert.True(Game.GameCamera.IsReplay);
		Until(play, () => Game.GameState == 2, 300);
		Assert.True(Game.BGM.isPlaying);
		Assert.False(Game.GUI_pos.enabled);
		play.Do("touch 0.5 0.5", "wait 5");
		Assert.True(Game.GUI_pos.enabled);
		// Each new touch toggles the HUD, and the finger must lift between toggles.
		play.Do("touch off", "wait 1", "touch 0.5 0.5", "wait 1", "touch off");
		Assert.False(Game.GUI_pos.enabled);
		Until(play, () => Ctrl(0).GameState == 3 && Ctrl(1).GameState == 3, 2500);
		// The replayed times match the raced ones within 0.011 s.
		Near(total, Ctrl(0).TotalTime, 0.011f);
		Near(best, Ctrl(0).BestTime, 0.011f);
		Near(other, Ctrl(1).TotalTime, 0.011f);
		play.Do("click result_butt 2", "wait 20", "call menus Replay True", "wait 50");
		Assert.Equal((2, 1), (Application.loadedLevel, PlayerPrefs.GetInt("Replay")));
		// A replay started with screenshots writes about one Screenshot png a frame: 45 to 50 in
		// 50 frames.
		Assert.InRange(Directory.GetFiles(play.Data, "Screenshot*.png").Length, 45, 50);
	}

	[Fact]
	public void ResetReplayRestartsTheReplayWithCarsThatDriveAsBefore()
	{
		using Play play = Racing();
		play.Do("tilt -0.0276");
		Until(play, () => Ctrl(1).GameState == 3, 2000);
		(float total, float other) = (Ctrl(0).TotalTime, Ctrl(1).TotalTime);
		play.Do("click result_butt 1", "wait 400");
		Assert.Equal(2, Game.GameState);
		Car[] old = Play.All<Car>();
		play.Do("call GameControl ResetReplay", "wait 1");
		Assert.Equal((1, 2), (Game.GameState, Ctrl(0).ControlType));
		// ResetReplay destroys the old cars, so Unity's overloaded == reports them equal to null.
		// The new cars point back at the same GameControl.
		Assert.All(old, c => Assert.True(c == null));
		Assert.All(new[] { CarOf(0), CarOf(1) }, c => Assert.Same(Game, c.GCtrl));
		Assert.True(CarOf(0).PlayerCar && !CarOf(1).PlayerCar);
		Until(play, () => Ctrl(0).GameState == 3 && Ctrl(1).GameState == 3, 2500);
		Near(total, Ctrl(0).TotalTime, 0.011f);
		Near(other, Ctrl(1).TotalTime, 0.011f);
		Assert.DoesNotContain("Exception", play.Printed);
	}

	[Fact]
	public void TrackCamerasAreChosenByAIIndexOnTrack0AndByRadiusOnTrack1()
	{
		using (Play play = Racing())
		{
			play.Do("tilt -0.0276");
			TrackCamera[] cams = Game.mytrack.TrackCams;
			int seen = 0;
			for (int f = 0; f < 1500; f++)
			{
				int index = Ctrl(0).AI_index, last = Game.trackcam_i;
				play.Do("wait 1");
				// On track 0 the camera changes every 10 AI points of the 50, counted from the
				// first camera's index. For example, with AI_index 23 and camera 0 at 3: (23 - 3 +
				// 50) % 50 / 10 = 2.
				int expected = (index - cams[0].AI_index + 50) % 50 / 10;
				Assert.Equal(expected, Game.trackcam_i);
				Assert.Same(cams[expected], Game.GameCamera.TrackCam);
				seen += expected != last ? 1 : 0;
			}
			Assert.True(seen >= 4);
		}
		using (Play play = Menu(("ChallengePassed", 30)))
		{
			play.ToSingleRace("click track_butt 5", "wait 12");
			play.Do("tilt 0.0221");
			TrackCamera[] cams = Game.mytrack.TrackCams;
			int expected = Game.trackcam_i, seen = 0;
			for (int f = 0; f < 1500; f++)
			{
				Vector3 at = CarOf(0).transform.position;
				play.Do("wait 1");
				// On track 1 the last camera whose radius holds the car's position from before the
				// frame is chosen. When none holds it, the previous camera stays.
				int near = Array.FindLastIndex(cams, c => (at - c.trans.position).magnitude < c.radius);
				seen += near >= 0 && near != expected ? 1 : 0;
				expected = near >= 0 ? near : expected;
				Assert.Equal(expected, Game.trackcam_i);
				Assert.Same(cams[expected], Game.GameCamera.TrackCam);
			}
			Assert.True(seen >= 4);
		}
	}

	[Fact]
	public void GripComesFromTheGroundMaterialTarmacDirtGrassOrNone()
	{
		float[] speeds = new float[3];
		for (int track = 0; track < 3; track++)
		{
			using Play play = Menu(("ChallengePassed", 30));
			// track_butt 5 is clicked once per track number to step to tracks 0, 1 and 2.
			play.ToSingleRace(Enumerable.Repeat(new[] { "click track_butt 5", "wait 12" }, track).SelectMany(c => c).ToArray());
			play.Do("wait 400");
			string ground = new[] { "Tarmac", "Dirt", "Grass" }[track];
			// surf_i is 1 on tarmac, 2 on dirt and 3 on grass, for both cars. Only the off-tarmac
			// surfaces emit dust.
			Assert.Equal((track + 1, track + 1), (CarOf(0).surf_i, CarOf(1).surf_i));
			Assert.Equal("skid " + ground, Play.Get<AudioSource>(CarOf(0), "SAudio").clip.name);
			Assert.Equal("ground " + ground, Play.Get<AudioSource>(CarOf(0), "GAudio").clip.name);
			Assert.Equal(track > 0, CarOf(0).pDust.enableEmission);
			speeds[track] = CarOf(0).rigidbody.velocity.magnitude;
			// A ground without a physics material is none of the three: the plain surface 0.
			Play.All<Collider>().Single(c => c.name == "ground").sharedMaterial = null;
			Assert.DoesNotContain("Exception", play.Do("wait 20"));
			Assert.Equal(("skid other", 0), (Play.Get<AudioSource>(CarOf(0), "SAudio").clip.name, CarOf(0).surf_i));
		}
		// After 400 frames the player's car is fastest on tarmac and slowest on grass.
		Assert.True(speeds[0] > speeds[1] && speeds[1] > speeds[2]);
	}

	[Fact]
	public void TurningAroundShowsTheWrongWayWarning()
	{
		using Play play = Racing();
		play.Do("wait 100");
		Assert.DoesNotContain("GUI_info", play.Do("show"));
		play.Do("tilt -1");
		Until(play, () => Game.IsWrongway, 200);
		int i = Ctrl(0).AI_index;
		// The warning comes when the car faces about 120 degrees off the line, since the dot
		// product of -0.5 is cos 120°.
		Near(-0.5f, Vector3.Dot(CarOf(0).transform.forward, (Point(0, (i + 1) % 50) - Point(0, i)).normalized), 0.05f);
		Assert.Contains("GUI_info: InfoTexture[0]", play.Do("wait 1", "show"));
		Until(play, () => !Game.IsWrongway, 200);
		Assert.DoesNotContain("GUI_info", play.Do("wait 1", "show"));
	}

	[Fact]
	public void PlayerCarHearsACrashWhenAnotherCarComesWithinTouch()
	{
		using Play play = Racing();
		play.Do("tilt -0.0276", "wait 300");
		Car player = CarOf(0), other = CarOf(1);
		AudioSource crash = Play.Get<AudioSource>(player, "CAudio");
		Assert.False(crash.isPlaying);
		float closing = Vector3.Dot(player.rigidbody.velocity - other.rigidbody.velocity, player.transform.forward);
		// The cars must close at over 1 unit a second. The crash volume is then 0.2 × closing
		// speed × volume_sfx.
		Assert.True(closing > 1);
		other.transform.position = player.transform.position + player.transform.forward * 1.5f;
		play.Do("wait 1");
		Assert.True(crash.isPlaying);
		Near(0.2f * closing * Game.volume_sfx, crash.volume, 0.05f);
		// Only the player's car has a crash sound.
		Assert.Null(Play.Get<AudioSource>(other, "CAudio"));
	}

	[Fact]
	public void CarUpsideDownForFiveSecondsIsPutBackUprightAndItsShadowStaysOnTheGround()
	{
		using Play play = Racing(("ControlAuto", 0));
		Car car = CarOf(0);
		Transform shadow = car.transform.Find("shadow");
		Near(0.1f, shadow.position.y, 0.001f);
		car.transform.rotation = car.transform.rotation * Quaternion.Euler(0, 0, 180);
		// Flipped over, the car stays down at 245 frames (4.9 s) and is upright and still by 255
		// (5.1 s). Its shadow stays at height 0.1 throughout.
		play.Do("wait 245");
		Assert.True(car.transform.up.y < -0.99f);
		Near(0.1f, shadow.position.y, 0.001f);
		play.Do("wait 10");
		Assert.True(car.transform.up.y > 0.99f);
		Near(0f, car.rigidbody.velocity.magnitude, 0.05f);
		play.Do("wait 10");
		Near(0.1f, shadow.position.y, 0.001f);
		Near(0f, Flat(shadow.position, car.transform.position), 0.5f);
	}

	[Fact]
	public void WaterAndWaterfallScroll()
	{
		using Play play = Racing();
		Material water = Play.One<DualLayerWaterScroll>().renderer.material, fall = Play.One<waterfall>().renderer.material;
		Func<float[]> offsets = () => new[] { water.mainTextureOffset.y, water.GetTextureOffset("_Detail").y, fall.mainTextureOffset.y };
		for (int i = 0; i < 5; i++)
		{
			float[] before = offsets();
			play.Do("wait 10");
			float[] after = offsets();
			// Every 10 frames the main water and the waterfall move 0.33 and the detail layer
			// 0.165, so 0.033 and 0.0165 a frame. All offsets wrap to stay between 0 and 1.
			float[] step = { 0.33f, 0.165f, 0.33f };
			for (int k = 0; k < 3; k++) Near(Repeat(before[k] + step[k], 1), Repeat(after[k], 1), 0.001f);
			Assert.All(after, o => Assert.InRange(o, 0f, 1f));
		}
	}

	[Fact]
	public void FlybyCameraFliesRoundTrack0sPathInTenthsOfASegment()
	{
		using Play play = new Play();
		play.Do("wait 153");
		AICamera fly = Play.One<AICamera>();
		Assert.Equal("Flyby Camera", fly.name);
		Vector3 Center(int i) => (Scenes.TrackLine(0, 0)[i % 50] + Scenes.TrackLine(0, 3)[i % 50]) * 0.5f;
		int laps = 0;
		for (int f = 0; f < 520; f++)
		{
			int i = Play.Get<int>(fly, "AI_index"), sub = Play.Get<int>(fly, "sub_index");
			play.Do("wait 1");
			Vector3 path = Center(i) + (Center(i + 1) - Center(i)) * (0.1f * sub);
			// The camera sits 15 above and 15 toward +z of its path point, looking at it.
			Near(0f, Vector3.Distance(path + new Vector3(0, 15, 15), fly.transform.position), 0.001f);
			Near(0f, Vector3.Distance(fly.transform.forward, (path - fly.transform.position).normalized), 0.001f);
			laps += i == 49 && sub == 9 ? 1 : 0;
		}
		// In 520 frames the last step (point 49, step 9) comes exactly once.
		Assert.Equal(1, laps);
	}

	// ---------------------------------------------------------------- rules

	[Fact]
	public void DisplayTimeShowsMinutesSecondsAndHundredthsUpToAnHour()
	{
		using Play play = Racing();
		Assert.Equal("00:00.00", Game.DisplayTime(0));
		// Hundredths are cut, not rounded: 75.256 s shows 01:15.25. Minutes can reach 60, and 3661
		// s shows dashes.
		Assert.Equal("01:15.25", Game.DisplayTime(75.256f));
		Assert.Equal("60:59.50", Game.DisplayTime(3659.5f));
		Assert.Equal("--:--:--", Game.DisplayTime(3661));
	}

	[Fact]
	public void SortPositionPutsFinishedCarsByTimeBeforeRunningCarsByMileage()
	{
		using Play play = Menu();
		play.ToSingleRace("click track_butt 3", "click setup_buttB 5", "click setup_buttB 5", "click setup_buttB 7");
		play.Do("tilt -0.0276");
		bool mixed = false;
		while (Ctrl(1).GameState < 3 || Ctrl(2).GameState < 3 || Ctrl(3).GameState < 3 || Game.GameState < 3)
		{
			play.Do("wait 10", "call GameControl SortPosition");
			Controller[] c = Enumerable.Range(0, 4).Select(i => Ctrl(PosCar(i))).ToArray();
			for (int i = 0; i < 3; i++)
			{
				// A running car is never placed ahead of a finished one.
				Assert.False(c[i].GameState < 3 && c[i + 1].GameState == 3);
				if (c[i].GameState == 3 && c[i + 1].GameState == 3) Assert.True(c[i].TotalTime <= c[i + 1].TotalTime);
				if (c[i].GameState < 3 && c[i + 1].GameState < 3) Assert.True(c[i].mileage >= c[i + 1].mileage);
				Assert.Equal(i + 1, Game.CarPos[PosCar(i)]);
			}
			mixed |= c.Any(x => x.GameState == 3) && c.Any(x => x.GameState < 3);
		}
		Assert.True(mixed);
	}

	[Fact]
	public void LapTimesKeepTheLastAndTheBestLap()
	{
		using Play play = Menu();
		// Two clicks of setup_buttB 1 give three laps. The reset tap during the third lap makes it
		// slower than the second.
		play.ToSingleRace("click track_butt 3", "click setup_buttB 1", "click setup_buttB 1");
		play.Do("tilt -0.0276");
		Controller player = Ctrl(0);
		float[] laps = new float[3];
		for (int lap = 0; lap < 3; lap++)
		{
			if (lap == 2) Tap(play, "0.9 0.9");
			Until(play, () => player.Player_laps == lap + 1, 2000);
			laps[lap] = player.LastTime;
			Assert.Equal(laps.Take(lap + 1).Min(), player.BestTime);
			// LapStartTime is the fixed time of the frame in which the lap ended.
			Near(Time.fixedTime, player.LapStartTime, 0.001f);
			play.Do("wait 1");
			// After a lap, the counter shows the next lap out of three.
			if (lap < 2) Assert.Equal((lap + 2) + "/3", Game.GUI_laps.text);
			if (lap < 2) Assert.Equal((Game.DisplayTime(player.BestTime), Game.DisplayTime(player.LastTime)), (Game.GUI_best.text, Game.GUI_last.text));
		}
		Assert.True(laps[1] < laps[0] && laps[2] > laps[1]);
		Near(laps.Sum(), player.TotalTime, 0.05f);
	}

	[Fact]
	public void ThrottleDrivesTheDriveWheelsUnderTopSpeedAndBrakesStopAllOrHoldTheRear()
	{
		using Play play = Menu(("ControlAuto", 1));
		play.Do("click main_butt 1", "click car_butt 2", "click track_butt 3", "click setup_buttB 2", "click setup_buttB 2", "click track_butt 2", "wait 100");
		Assert.Equal(0, Game.GameState);
		// During the countdown every wheel has brake torque 100 and no motor torque.
		Assert.All(Wheels(0), w => Assert.Equal((0f, 100f), (w.collider.motorTorque, w.collider.brakeTorque)));
		Until(play, () => Game.GameState == 2);
		play.Do("tilt -0.0276", "wait 5");
		Car car = CarOf(0);
		Assert.Equal((10f, 200f), (car.TopSpeed, car.Acceleration));
		bool under = false, over = false;
		for (int f = 0; f < 1000; f++)
		{
			play.Do("wait 1");
			// Motor torque 200 goes to the rear wheels only while the forward speed is below
			// TopSpeed. Car 1 drives its front wheels instead.
			float torque = car.relativeVelocity.z < car.TopSpeed ? 200 : 0;
			under |= torque > 0;
			over |= torque == 0;
			Wheel[] w = Wheels(0);
			Assert.Equal(new[] { 0, 0, torque, torque }, w.Select(x => x.collider.motorTorque));
			Assert.All(w, x => Assert.Equal(0f, x.collider.brakeTorque));
		}
		Assert.True(under && over);
		Assert.Equal(new[] { false, false, true, true }, Wheels(0).Select(w => w.driveWheel));
		Assert.Equal(new[] { true, true, false, false }, Wheels(1).Select(w => w.driveWheel));
		play.Do("touch 0.15 0.15", "wait 2");
		// A touch at the lower left brakes only the rear wheels, at 100.
		Assert.Equal(new[] { 0f, 0f, 100f, 100f }, Wheels(0).Select(w => w.collider.brakeTorque));
	}

	[Fact]
	public void MileageCountsTenAPointAndALapOfPointsSoItGrowsAcrossTheLine()
	{
		using Play play = Racing();
		Assert.Equal((47, -1, 0, 0), (Ctrl(0).AI_index, Ctrl(0).laps, Ctrl(1).AI_index, Ctrl(1).laps));
		// Mileage is 10 per AI point, plus 500 per lap, plus the distance past the point along the
		// line. The player starts at point 47 with laps -1: 10 × (47 + 50) = 970. Car 1 starts at
		// point 0 with laps 0: 10 × 100 = 1000.
		Near(970f, Ctrl(0).mileage, 0.5f);
		Near(1000f, Ctrl(1).mileage, 0.5f);
		play.Do("tilt -0.0276");
		float last = 0;
		for (int f = 0; f < 700; f++)
		{
			Vector3 at = CarOf(0).transform.position;
			play.Do("wait 1");
			Controller c = Ctrl(0);
			Vector3 from = Point(0, c.AI_index), ahead = (Point(0, (c.AI_index + 1) % 50) - from).normalized;
			Near(Vector3.Dot(at - from, ahead) + 10 * (c.AI_index + (c.laps + 2) * 50), c.mileage, 0.01f);
			Assert.True(c.mileage >= last);
			last = c.mileage;
		}
		// The mileage never drops, even when the player crosses the line and laps goes from -1 to
		// 0.
		Assert.Equal(0, Ctrl(0).laps);
	}

	[Fact]
	public void ReplayFileGivesBackTheLevelAndTheRecordedInputs()
	{
		using Play play = TimeAttack();
		play.Do("tilt -0.0276", "wait 300", "tilt -0.3", "touch 0.15 0.15", "wait 20", "touch off", "wait 1", "tilt -0.0276");
		Tap(play, "0.9 0.9");
		Until(play, () => Game.GameState == 3, 2500);
		GameControl raced = Game;
		// The raced inputs are taken before the replay level loads. total_i is how many were
		// recorded.
		CarControl[] saved = Play.Get<CarControl[]>(raced, "replay");
		play.Do("click result_butt 1", "wait 20");
		GameControl replay = Game;
		Assert.NotSame(raced, replay);
		Assert.Equal(raced.total_i, replay.total_i);
		Assert.Equal((0, 0, 1, 1, 96f), (replay.game_type, replay.track_id, replay.GameLaps, replay.CarCount, replay.attack_time));
		// The replay restores the level's setup, including car 0's speed of 0.7.
		Assert.Equal((0, 0.7f, 0), (replay.CarChoose[0], replay.car_speed[0], replay.car_grid[0]));
		CarControl[] loaded = Play.Get<CarControl[]>(replay, "replay");
		Func<CarControl, string> text = c => c.steer + " " + c.throttle + " " + c.handbrake + " " + c.stop + " " + c.reset;
		Assert.Equal(saved.Take(raced.total_i).Select(text), loaded.Take(replay.total_i).Select(text));
		// The recording holds exactly one reset and at least one handbrake without stop. The
		// loaded array ends with null after its total_i entries.
		Assert.True(saved.Take(raced.total_i).Count(c => c.reset) == 1 && saved.Any(c => c != null && c.handbrake && !c.stop));
		Assert.Null(loaded[replay.total_i]);
	}
}
