// The menu (level 1: menus, ChallengeList): one test for each of jobs 2 to 9, then the rules they rest on.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Looked up again on every use, so after a level change it finds the newly loaded menus
	/// script. First throws when no such object exists.
	/// </summary>
	static menus Menu => Play.One<menus>();

	/// <summary>
	/// Reads a named field of the current menu through Play.Get, so the tests can check private
	/// state such as car_rotate and car_id.
	/// </summary>
	static T Field<T>(string field) => Play.Get<T>(Menu, field);

	/// <summary>
	/// The first audio source in the scene with this name. It throws when there is none, so a
	/// missing sound fails the test at once.
	/// </summary>
	static AudioSource Sound(string name) => Play.All<AudioSource>().First(s => s.name == name);

	/// <summary>
	/// The menu car's yaw in degrees. Two readings a few frames apart measure how fast the showroom
	/// car turns.
	/// </summary>
	static float CarTurn => Menu.mycar.transform.rotation.eulerAngles.y;

	// ---------------------------------------------------------------- jobs

	[Fact]
	public void MenuStartLoadsOptionsUnlocksShowsTheTurningCarPlaysMusicAndReturnsToTheCareer()
	{
		using (Play play = new Play())
		{
			// 153 frames reach past the point where the menu level loads, so its start-up work has
			// run before the prefs are checked.
			play.Do("wait 153");
			Assert.Equal(1, Application.loadedLevel);
			// SaveOptions writes what LoadOptions found: the defaults on a first run.
			Assert.Equal(new[] { 0, 1, 0, 0, 0, 1 }, new[] { "Control Mode", "ControlAuto", "ControlHide", "Camera Mode", "IGM", "RPM" }.Select(PlayerPrefs.GetInt));
			Assert.Equal(0.9f, PlayerPrefs.GetFloat("volume_sfx"));
			Assert.Equal(0.9f, PlayerPrefs.GetFloat("volume_music"));
			Assert.Equal(1, PlayerPrefs.GetInt("Cars0"));
			Assert.Equal(0.9f, Sound("menu_sound").volume);
			Assert.True(Sound("menu_music").isPlaying);
			Assert.Equal("car0(Clone)", Menu.mycar.name);
			play.Do("wait 40");
			float turn = CarTurn;
			play.Do("wait 10");
			// Ten frames of 0.02 s turned the car 1.5 degrees. That is 0.15 degree a frame, or 7.5
			// degrees a second, checked to two decimals.
			Assert.Equal(1.5f, CarTurn - turn, 2);
			Assert.Equal(0, Menu.menu_id);
		}
		// Back from a lost career race.
		using (Play play = new Play(("ChallengePassed", 1), ("awake_id", 2)))
		{
			string shown = play.Do("wait 153", "show");
			Assert.Equal(2, Menu.menu_id);
			// awake_id 2 makes the menu open on the career screen (menu_id 2) without the main
			// buttons. With ChallengePassed 1 the counter reads 2/30.
			Assert.Contains("challenge_butt[3]: 2/30", shown);
			Assert.DoesNotContain("main_butt", shown);
			// awake_id is reset to 0 once used, so the next menu start opens on the main screen
			// again.
			Assert.Equal(0, PlayerPrefs.GetInt("awake_id"));
		}
	}

	[Fact]
	public void CareerBrowsesWithTheSlideRefusesLockedLevelsAndStartsAnOpenOne()
	{
		using Play play = new Play();
		play.ToMenu();
		string shown = play.Do("click main_butt 0", "show");
		Assert.Equal(2, Menu.menu_id);
		Assert.Contains("challenge_butt[3]: 1/30", shown);
		Assert.Contains("select_dot(Clone): select_dot  x29", shown);
		// Career button 5 steps forward. The menu sits in state 27 while it slides, and one frame
		// after the 10 it is back on 2 with the next level shown.
		play.Do("click challenge_butt 5", "wait 10");
		Assert.Equal(27, Menu.menu_id);
		shown = play.Do("wait 1", "show");
		Assert.Equal(2, Menu.menu_id);
		Assert.Contains("challenge_butt[3]: 2/30", shown);
		// On a first run the level shown as 2/30 is locked: challenge_butt[8] appears and
		// challenge_butt[7] does not.
		Assert.Contains("challenge_butt[8]: challenge_butt[8]", shown);
		Assert.DoesNotContain("challenge_butt[7]", shown);
		// The career's track picture is the track select's: the locked level slides in dark.
		Assert.Contains("track_butt[6]: Tracks_menu_dark", shown);

		// Start (button 2) on a locked level plays neg_sound and tells the panel manager. The
		// level stays 1 and the screen stays 2, so nothing is loaded.
		shown = play.Do("click challenge_butt 2", "show");
		Assert.True(Sound("neg_sound").isPlaying);
		Assert.Contains("told MenuManage: SetStageLockedPanel(True)\n  told MenuManage: SetCurrentStageLevel(1)\n"
			+ "  told MenuManage: SetCurrentStageMode(Career)\n  told MenuManage: SetMenuID(2)", shown.Replace("\r", ""));
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(2, Menu.menu_id);

		// Button 4 steps back the same way, through state 26, and lands on the open first level
		// without the lock mark.
		play.Do("click challenge_butt 4", "wait 10");
		Assert.Equal(26, Menu.menu_id);
		shown = play.Do("wait 1", "show");
		Assert.Contains("challenge_butt[3]: 1/30", shown);
		Assert.DoesNotContain("challenge_butt[8]", shown);
		// Starting the open first level loads level 2 and writes the career setup to the prefs:
		// type 0, track 0, one lap, one car, car 0, and a 96 s attack time.
		play.Do("click challenge_butt 2", "wait 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(new[] { 0, 0, 1, 1, 0, 0, 0 }, new[] { "Game Type", "Track ID", "Game Laps", "Car Count", "Car ID0", "ChallengeLevel", "Replay" }.Select(PlayerPrefs.GetInt));
		Assert.Equal(96f, PlayerPrefs.GetFloat("Attack Time"));
	}

	[Fact]
	public void PassedChallengeStampsShowsTheUnlockNoticesStepsOnAndAfterTheLastShowsTheCredits()
	{
		// A won race with ChallengePassed 2 first stamps the level (menu_id 28). Then menu_id 29
		// shows the car notice, because 2 is car 1's threshold. After its button, the counter
		// moves on to 3/30.
		using (Play play = new Play(("ChallengePassed", 2), ("IsPassed", 1), ("awake_id", 2)))
		{
			string shown = play.Do("wait 153", "show");
			Assert.Equal(28, Menu.menu_id);
			Assert.Contains("challenge_butt[3]: 2/30", shown);
			// The stamp image challenge_butt[13] appears between 40 and 70 frames after the menu
			// is up, together with stamp_sound.
			Assert.DoesNotContain("challenge_butt[13]", play.Do("wait 40", "show"));
			Assert.Contains("challenge_butt[13]", play.Do("wait 30", "show"));
			Assert.True(Sound("stamp_sound").isPlaying);
			shown = play.Do("wait 30", "show");
			Assert.Equal(29, Menu.menu_id);
			Assert.Contains("unlockcar_butt[3]: Cars_menu[1]", shown);
			play.Do("wait 20");
			Assert.Equal(29, Menu.menu_id);
			// The car notice waits for its button: 20 frames later it is still on 29.
			play.Do("click unlockcar_butt 1");
			Assert.Equal(28, Menu.menu_id);
			shown = play.Do("wait 40", "show");
			Assert.Equal(2, Menu.menu_id);
			Assert.Contains("challenge_butt[3]: 3/30", shown);
			Assert.DoesNotContain("unlockcar_butt", shown);
			Assert.Contains("challenge_butt[2]", shown);
		}
		// ChallengePassed 4 is track 1's threshold, so the track notice (menu_id 30) shows. After
		// it, ChallengeLevel ends equal to the 4 levels passed.
		using (Play play = new Play(("ChallengePassed", 4), ("IsPassed", 1), ("awake_id", 2)))
		{
			string shown = play.Do("wait 253", "show");
			Assert.Equal(30, Menu.menu_id);
			Assert.Contains("unlocktrk_butt[3]: Tracks_menu[1]", shown);
			play.Do("click unlocktrk_butt 1", "wait 40");
			Assert.Equal(2, Menu.menu_id);
			Assert.Equal(4, Menu.ChallengeLevel);
		}
		// Passing all 30 levels leads to the credits (menu_id 5) instead of the career list.
		using (Play play = new Play(("ChallengePassed", 30), ("IsPassed", 1), ("awake_id", 2)))
		{
			string shown = play.Do("wait 253", "show");
			Assert.Equal(5, Menu.menu_id);
			Assert.Contains("credits_butt[1]", shown);
			Assert.DoesNotContain("challenge_butt", shown);
		}
	}

	[Fact]
	public void SingleRaceSelectsCarAndTrackSetsUpAndStarts()
	{
		using Play play = new Play();
		play.ToMenu();
		Assert.Contains("told MenuManage: SetMenuID(11)", play.Do("click main_butt 1", "show"));
		Assert.Equal(11, Menu.menu_id);
		// car_butt 4 steps to car 1, which a first run keeps locked (challenge_butt[8]). car_butt
		// 2 on it is refused through SetCarsLockedPanel, and the screen stays on 11.
		string shown = play.Do("click car_butt 4", "show");
		Assert.Equal("car1(Clone)", Menu.mycar.name);
		Assert.Contains("challenge_butt[8]", shown);
		shown = play.Do("click car_butt 2", "show");
		Assert.Contains("told MenuManage: SetCarsLockedPanel(1)", shown);
		Assert.Equal(11, Menu.menu_id);
		// A drag to the right on the car turns it the other way; let go, it turns back.
		play.Do("mouse 0.5 0.82", "press", "wait 1", "mouse 0.55 0.82", "wait 1");
		// Moving the mouse right by 0.05 of the screen in one frame drives car_rotate below -5.
		// Within 60 frames of release it is positive again.
		Assert.True(Field<float>("car_rotate") < -5);
		play.Do("release", "wait 60");
		Assert.True(Field<float>("car_rotate") > 0);

		// car_butt 3 steps back to the open car 0, so car_butt 2 now goes on to track select (12).
		shown = play.Do("click car_butt 3", "click car_butt 2", "show");
		Assert.Equal(12, Menu.menu_id);
		Assert.Contains("track_butt[6]: Tracks_menu[0]", shown);
		// track_butt 5 slides through state 17 to track 1, which shows dark because it is locked.
		play.Do("click track_butt 5", "wait 10");
		Assert.Equal(17, Menu.menu_id);
		shown = play.Do("wait 1", "show");
		Assert.Equal(12, Menu.menu_id);
		Assert.Contains("track_butt[6]: Tracks_menu_dark", shown);
		// On the locked track, track_butt 3 opens the unlock screen (15), and unlock_butt 1
		// returns to 12. On the open track 0, the same button opens setup (13).
		Assert.Contains("unlock_butt[1]", play.Do("click track_butt 3", "show"));
		Assert.Equal(15, Menu.menu_id);
		play.Do("click unlock_butt 1");
		Assert.Equal(12, Menu.menu_id);
		shown = play.Do("click track_butt 2", "show");
		Assert.Contains("told MenuManage: SetCurrentStageMode(Single)", shown);
		Assert.Contains("told MenuManage: SetStageLockedPanel(True)", shown);
		Assert.Equal(1, Application.loadedLevel);
		play.Do("click track_butt 4", "wait 10");
		Assert.Equal(16, Menu.menu_id);
		play.Do("wait 1", "click track_butt 3");
		Assert.Equal(13, Menu.menu_id);

		// The setup clicks leave two laps, three cars and the speeds below. setup_butt 7 starts
		// the race in the next frame.
		play.Do("click setup_buttB 1", "click setup_buttB 5", "click setup_buttB 3", "click setup_buttB 6", "click setup_butt 7", "wait 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(new[] { 1, 0, 2, 3, 0, 1, 2 }, new[] { "Game Type", "Track ID", "Game Laps", "Car Count", "Car ID0", "Car ID1", "Car ID2" }.Select(PlayerPrefs.GetInt));
		Assert.Equal(new[] { 1.25f, 0.5f, 0.5f }, new[] { "Car Speed0", "Car Speed1", "Car Speed2" }.Select(PlayerPrefs.GetFloat));
		// A single race stores ChallengeLevel -1, where the career start stored the level's index.
		Assert.Equal(-1, PlayerPrefs.GetInt("ChallengeLevel"));
	}

	[Fact]
	public void OptionsAreSetOnThreeTabsSavedOnLeavingAndReadByTheRaceAndTheNextMenu()
	{
		using Play play = new Play();
		play.ToMenu();
		// The first tab (31), second tab (32) and volume tab (33) are each reached and changed in
		// turn.
		play.Do("click main_butt 2", "click options_buttA 3", "click options_buttA 7", "click options_buttA 8");
		Assert.Equal(31, Menu.menu_id);
		play.Do("click options_tab 1", "click options_buttB 4");
		Assert.Equal(32, Menu.menu_id);
		play.Do("click options_tab 2");
		Assert.Equal(33, Menu.menu_id);
		// The knobs start at 0.9 of the bar (x 0.708); drag the effects knob to 0.63 and the music knob to 0.5.
		play.Do("mouse 0.708 0.6", "press", "wait 1", "mouse 0.69 0.6", "wait 1", "mouse 0.67 0.6", "wait 1", "mouse 0.65 0.6", "wait 1", "mouse 0.63 0.6", "wait 1", "release", "wait 1");
		play.Do("mouse 0.708 0.45", "press", "wait 1");
		// The music knob moves from x 0.708 to 0.5 in ten steps of 0.0208, one per frame. The
		// expected volumes fit x = 0.24 + 0.52 × volume: x 0.63 gives 0.75, and x 0.5 gives 0.5.
		for (int i = 1; i <= 10; i++) play.Do("mouse " + (0.708 - 0.0208 * i).ToString(System.Globalization.CultureInfo.InvariantCulture) + " 0.45", "wait 1");
		play.Do("release", "wait 1", "click options_buttC 5", "click options_buttC 6");
		Assert.Equal(0.75f, Sound("menu_sound").volume, 3);
		Assert.Equal(0.5f, Sound("menu_music").volume, 3);
		// The prefs still hold the first-run ControlAuto 1 here. Options are written only on
		// leaving with options_buttC 1, after which it reads 0.
		Assert.Equal(1, PlayerPrefs.GetInt("ControlAuto"));
		play.Do("click options_buttC 1");
		Assert.Equal(0, Menu.menu_id);
		Assert.Equal(new[] { 3, 0, 1, 1, 1, 0 }, new[] { "Control Mode", "ControlAuto", "ControlHide", "Camera Mode", "IGM", "RPM" }.Select(PlayerPrefs.GetInt));
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("volume_sfx"), 3);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("volume_music"), 3);

		// The race started right after reads the saved options into GameControl's fields.
		play.Do("click main_butt 1", "click car_butt 2", "click track_butt 2", "wait 1");
		GameControl race = Play.One<GameControl>();
		Assert.Equal(new[] { 3, 0, 1, 1, 1, 0 }, new[] { race.ControlMode, race.ControlAuto, race.ControlHide, race.CameraMode, race.IGM, race.RPM });
		Assert.Equal(0.75f, race.volume_sfx, 3);
		Assert.Equal(0.5f, race.volume_music, 3);

		// Leaving the race through pause and its menu button gives a new menu. That menu reads the
		// same options back into its fields and applies the volumes to its sounds.
		play.Do("wait 260", "key Escape", "click pause_butt 2", "wait 40");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(new[] { 3, 0, 1, 1, 1, 0 }, new[] { "ControlMode", "ControlAuto", "ControlHide", "CameraMode", "IGM", "RPM" }.Select(Field<int>));
		Assert.Equal(0.5f, Sound("menu_music").volume, 3);
		Assert.Equal(0.75f, Sound("menu_sound").volume, 3);
	}

	[Fact]
	public void CreditsScrollAndCloseByButtonEscapeOrTheEndOfTheScroll()
	{
		using Play play = new Play();
		play.ToMenu();
		string shown = play.Do("click main_butt 3", "wait 100", "show");
		Assert.Equal(5, Menu.menu_id);
		Assert.Contains("credits_butt[1]", shown);
		Assert.DoesNotContain("main_butt", shown);
		// The credits rise 0.0025 a frame from -0.8, so after 100 frames they sit at -0.8 + 0.25 =
		// -0.55.
		Assert.Equal(-0.8f + 100 * 0.0025f, Menu.credits_butt[1].position.y, 3);
		shown = play.Do("click credits_butt 2", "show");
		Assert.Equal(0, Menu.menu_id);
		Assert.Contains("main_butt[3]", shown);
		Assert.DoesNotContain("credits_butt", shown);
		play.Do("click main_butt 3", "wait 10", "key Escape");
		Assert.Equal(0, Menu.menu_id);
		// Left alone, the credits are still up after 1190 frames and closed by 1210. At 0.0025 a
		// frame that is a rise of about 3, and the scroll is then reset to -0.8.
		play.Do("click main_butt 3", "wait 1190");
		Assert.Equal(5, Menu.menu_id);
		play.Do("wait 20");
		Assert.Equal(0, Menu.menu_id);
		Assert.Equal(-0.8f, Menu.credits_butt[1].position.y, 3);
	}

	[Fact]
	public void QuitShowsTheRiderPanelOnFirstRunsOrElseTheDialogWhoseYesQuitsAndNoReturns()
	{
		using (Play play = new Play())
		{
			play.ToMenu();
			string shown = play.Do("click main_butt 4", "show");
			// On a first run the quit button asks the panel manager for the rider panel instead of
			// opening the quit dialog.
			Assert.Contains("told MenuManage: ShowRiderPanel()", shown);
			Assert.DoesNotContain("quit_butt", shown);
			Assert.Equal(0, Menu.menu_id);
		}
		// ChallengePassed 14 opened car 2 and level 15: no more rider panel.
		using (Play play = new Play(("ChallengePassed", 14)))
		{
			play.ToMenu();
			// Escape on the main screen opens the quit dialog (4). quit_butt 2 closes it, as does
			// Escape, each with SetNoQuit.
			string shown = play.Do("key Escape", "show");
			Assert.Equal(4, Menu.menu_id);
			Assert.Contains("quit_butt[1]", shown);
			Assert.DoesNotContain("ShowRiderPanel", shown);
			shown = play.Do("click quit_butt 2", "show");
			Assert.Equal(0, Menu.menu_id);
			Assert.Contains("told MenuManage: SetNoQuit()", shown);
			Assert.DoesNotContain("quit_butt", shown);
			play.Do("click main_butt 4");
			Assert.Equal(4, Menu.menu_id);
			Assert.Contains("told MenuManage: SetNoQuit()", play.Do("key Escape", "show"));
			Assert.Equal(0, Menu.menu_id);
			// quit_butt 1 quits: Host.HasQuit is set and a later show prints nothing.
			play.Do("click main_butt 4", "click quit_butt 1");
			Assert.True(Host.HasQuit);
			Assert.Equal("", play.Do("show"));
		}
	}

	[Fact]
	public void ThePanelManagersCallsSetTheScreenMoveToOpenLevelsKeepLocksUnpaidAndStartTheReplay()
	{
		using Play play = new Play(("ChallengePassed", 2));
		play.ToMenu();
		// A race to the finish, its replay saved (Replay.dat) and watched, then back to the menu.
		play.Do("click main_butt 1", "click car_butt 2", "click track_butt 2", "tilt -0.0276", "wait 2100", "click result_butt 1", "wait 2230", "click result_butt 2", "wait 60");
		Assert.Equal(0, Menu.menu_id);

		// Calling Set_menu_id directly with 4 opens the quit dialog just as Escape does.
		Assert.Contains("quit_butt[1]", play.Do("call menus Set_menu_id 4", "show"));
		Assert.Equal(4, Menu.menu_id);
		play.Do("click quit_butt 2");

		// Career: level 4 is locked; refused, unpaid, the manager moves the menu back to the open level 3.
		play.Do("click main_butt 0", "click challenge_butt 5", "wait 12", "click challenge_butt 2");
		// UpdateCareer, called as the panel manager would after the refusal, moves the career back
		// to level index 2 (shown 3/30) and removes the lock mark.
		string shown = play.Do("call menus UpdateCareer", "show");
		Assert.Equal(2, Menu.ChallengeLevel);
		Assert.Contains("challenge_butt[3]: 3/30", shown);
		Assert.DoesNotContain("challenge_butt[8]", shown);
		// UpdateAll leaves ChallengeStageOpened at the two levels passed.
		play.Do("call menus UpdateAll");
		Assert.Equal(2, Menu.ChallengeStageOpened);

		// Single race: track 1 is locked; refused, unpaid, the manager slides back to the open track 0.
		play.Do("click challenge_butt 1", "click main_butt 1", "click car_butt 2", "click track_butt 5", "wait 12", "click track_butt 2", "call menus UpdateSingle");
		// UpdateSingle starts the slide back (16). After 12 frames the screen is on 12 with track
		// 0 selected and bright.
		Assert.Equal(16, Menu.menu_id);
		shown = play.Do("wait 12", "show");
		Assert.Equal(12, Menu.menu_id);
		Assert.Equal(0, Field<int>("track_id"));
		Assert.Contains("track_butt[6]: Tracks_menu[0]", shown);

		// Car 2 is locked; refused, unpaid: the lock stays.
		play.Do("click track_butt 1", "click car_butt 4", "click car_butt 4", "click car_butt 2");
		Assert.Contains("challenge_butt[8]", play.Do("call menus UpdateBuyCar", "show"));

		// Replay True loads the race level in replay mode: screenshot is set to 1, ChallengeLevel
		// to -1 and the race's isReplay to 1.
		play.Do("call menus Replay True", "wait 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(1, PlayerPrefs.GetInt("screenshot"));
		Assert.Equal(-1, PlayerPrefs.GetInt("ChallengeLevel"));
		Assert.Equal(1, Play.Get<int>(Play.One<GameControl>(), "isReplay"));
		// None of the calls above printed an exception.
		Assert.DoesNotContain("Exception", play.Printed);
	}

	// ---------------------------------------------------------------- rules

	[Fact]
	public void ChallengePassedUnlocksCarsAndTracksAtTheirThresholds()
	{
		// cars_unlock {0, 2, 8, 16, 99}, tracks_unlock {0, 4, 12, 22}: Cars1, Cars2, Cars3, Cars4, SingleStageOpened.
		(int passed, int[] open)[] cases =
		{
			(1, new[] { 0, 0, 0, 0, 0 }), (2, new[] { 1, 0, 0, 0, 0 }), (3, new[] { 1, 0, 0, 0, 0 }), (4, new[] { 1, 0, 0, 0, 1 }),
			(7, new[] { 1, 0, 0, 0, 1 }), (8, new[] { 1, 1, 0, 0, 1 }), (11, new[] { 1, 1, 0, 0, 1 }), (12, new[] { 1, 1, 0, 0, 2 }),
			(15, new[] { 1, 1, 0, 0, 2 }), (16, new[] { 1, 1, 1, 0, 2 }), (21, new[] { 1, 1, 1, 0, 2 }), (22, new[] { 1, 1, 1, 0, 3 }),
		};
		// Each case is a fresh run. For example, passed 12 meets the car thresholds 2 and 8 and
		// the track thresholds 4 and 12, giving {1, 1, 0, 0, 2}. Car 4's threshold of 99 lies
		// above all 30 levels.
		foreach ((int passed, int[] open) in cases)
		{
			using Play play = new Play(("ChallengePassed", passed));
			play.Do("wait 153");
			Assert.Equal(open, new[] { "Cars1", "Cars2", "Cars3", "Cars4", "SingleStageOpened" }.Select(PlayerPrefs.GetInt));
			Assert.Equal(open[4], Menu.SingleStageOpened);
			// ChallengeStageOpened always equals the number of levels passed.
			Assert.Equal(passed, Menu.ChallengeStageOpened);
		}
	}

	[Fact]
	public void FirstRunOpensCarZeroOnlyOnce()
	{
		using (Play play = new Play())
		{
			play.Do("wait 153");
			// A first run opens car 0 and records CarsSave and CheckNewCars4 as 1, with Cars4
			// stored as 0.
			Assert.Equal(new[] { 1, 0, 1, 1 }, new[] { "Cars0", "Cars4", "CarsSave", "CheckNewCars4" }.Select(PlayerPrefs.GetInt));
		}
		// With CarsSave still 0, car 0 is opened again and CarsSave becomes 1.
		using (Play play = new Play(("CarsSave", 0)))
		{
			play.Do("wait 153");
			Assert.Equal(new[] { 1, 1 }, new[] { "Cars0", "CarsSave" }.Select(PlayerPrefs.GetInt));
		}
		// With both flags already set, the menu writes neither Cars0 nor Cars4.
		using (Play play = new Play(("CarsSave", 1), ("CheckNewCars4", 1)))
		{
			play.Do("wait 153");
			Assert.False(PlayerPrefs.HasKey("Cars0"));
			Assert.False(PlayerPrefs.HasKey("Cars4"));
		}
	}

	[Fact]
	public void BrowsingWrapsAroundAtBothEnds()
	{
		using Play play = new Play();
		play.ToMenu();
		// Stepping back from the first level wraps to the thirtieth, index 29, shown 30/30.
		Assert.Contains("challenge_butt[3]: 30/30", play.Do("click main_butt 0", "click challenge_butt 4", "wait 12", "show"));
		Assert.Equal(29, Menu.ChallengeLevel);
		Assert.Contains("challenge_butt[3]: 1/30", play.Do("click challenge_butt 5", "wait 12", "show"));
		// car_butt 3 back from car 0 wraps to car 4, and car_butt 4 forward from car 4 wraps to
		// car 0.
		play.Do("click challenge_butt 1", "click main_butt 1", "click car_butt 3");
		Assert.Equal(4, Field<int>("car_id"));
		Assert.Equal("car4(Clone)", Menu.mycar.name);
		play.Do("click car_butt 4");
		Assert.Equal(0, Field<int>("car_id"));
	}

	[Fact]
	public void SetupStaysWithinItsBounds()
	{
		using Play play = new Play();
		play.ToMenu();
		play.Do("click main_butt 1", "click car_butt 2", "click track_butt 3");
		// Each minus button is clicked three times, enough to pin its value at its floor.
		foreach (int minus in new[] { 0, 2, 4, 6 }) play.Do("click setup_buttB " + minus, "click setup_buttB " + minus, "click setup_buttB " + minus);
		string shown = play.Do("show");
		Assert.Contains("setup_butt[3]: 1\n  setup_butt[4]: 0\n  setup_butt[5]: setup_speed[0]\n  setup_butt[6]: setup_speed[0]", shown.Replace("\r", ""));
		// Each plus is clicked past its range, for example 100 clicks on the laps. The display
		// shows the values stop at their ceilings: 100 laps, 3, setup_speed[3] and setup_speed[2].
		foreach ((int plus, int times) in new[] { (1, 100), (3, 4), (5, 4), (7, 3) })
			for (int i = 0; i < times; i++) play.Do("click setup_buttB " + plus);
		shown = play.Do("show");
		Assert.Contains("setup_butt[3]: 100\n  setup_butt[4]: 3\n  setup_butt[5]: setup_speed[3]\n  setup_butt[6]: setup_speed[2]", shown.Replace("\r", ""));
		play.Do("click setup_butt 7");
		// setup_butt[4] at 3 stores four cars. The computer cars get speed 1.0 each, and the
		// player car gets 1.25.
		Assert.Equal(new[] { 100, 4 }, new[] { "Game Laps", "Car Count" }.Select(PlayerPrefs.GetInt));
		Assert.Equal(new[] { 1.25f, 1f, 1f, 1f }, new[] { "Car Speed0", "Car Speed1", "Car Speed2", "Car Speed3" }.Select(PlayerPrefs.GetFloat));
	}

	[Fact]
	public void TheRaceGetsTheCareerLevelThatTheMenuSet()
	{
		// Passing 12 or 13 levels starts the career on level index 12 or 13. The race must get
		// that ChallengeList entry, compared only over its CarCount cars.
		foreach (int index in new[] { 12, 13 })
		{
			using Play play = new Play(("ChallengePassed", index));
			play.ToMenu();
			play.Do("click main_butt 0");
			Challenge level = Menu.challengelist.levels[index];
			play.Do("click challenge_butt 2");
			GameControl race = Play.One<GameControl>();
			Assert.Equal(new[] { level.game_type, level.track_id, level.GameLaps, level.CarCount }, new[] { race.game_type, race.track_id, race.GameLaps, race.CarCount });
			Assert.Equal(level.car_id.Take(level.CarCount), race.CarChoose.Take(level.CarCount));
			Assert.Equal(level.car_speed.Take(level.CarCount), race.car_speed.Take(level.CarCount));
			Assert.Equal(level.car_grid.Take(level.CarCount), race.car_grid.Take(level.CarCount));
			Assert.Equal(level.attack_time, race.attack_time);
		}
	}
}
