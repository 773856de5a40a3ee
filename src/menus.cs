/*
 * Runs a racing game's front-end menu as a per-frame state machine keyed by menu_id. Update
 * hit-tests mouse releases against button rectangles from ButtRect, toggles button groups with
 * ShowButts, and moves between the main, career, car, track, setup, options, quit and credits
 * screens, plus timed slide and reward animations. Progress and settings live in PlayerPrefs:
 * Start reconciles the unlock keys, and SetLevel writes the race description before scene 2 is
 * loaded. InstanCar creates a rotating preview car, which is destroyed whenever a screen hides it,
 * and MenuManageSendObj receives SendMessage notifications for panels this class does not draw.
 */
using System;
using UnityEngine;

[Serializable]
public class menus : MonoBehaviour
{
	public GUITexture menu_black;

	public Texture2D fadeTexture;

	public Font MenuFont;

	/// <summary>
	/// Prefabs of the selectable cars. The index is the car_id used for the preview, for the
	/// indicator dots and for the "Cars" + index unlock keys in PlayerPrefs.
	/// </summary>
	public Car[] Cars;

	public Car mycar;

	/// <summary>
	/// Career levels. The length of its levels array sets the number of dots, the "n/total" counter
	/// text and the completion percent.
	/// </summary>
	public ChallengeList challengelist;

	/// <summary>
	/// A Challenge that is reused and filled from the current selections before each single race.
	/// Its car_id, car_speed and car_grid arrays must hold at least CarCount entries, which can be
	/// as many as four.
	/// </summary>
	public Challenge single_level;

	public Texture[] Cars_menu;

	public Texture[] Tracks_menu;

	/// <summary>
	/// Shown in place of a track image while that track or career stage is still locked.
	/// </summary>
	public Texture Tracks_menu_dark;

	public Texture[] control_menu;

	public Texture[] camera_menu;

	public Texture[] option_menu;

	public Texture[] setup_speed;

	public Texture[] race_type;

	public Transform[] main_butt;

	public Transform[] credits_butt;

	public Transform[] options_tab;

	public Transform[] options_buttA;

	public Transform[] options_buttB;

	public Transform[] options_buttC;

	public Transform[] car_butt;

	public Texture[] left_butt_tex;

	public Texture[] right_butt_tex;

	/// <summary>
	/// Checkbox textures indexed by a 0/1 flag, so ControlAuto, ControlHide, IGM and RPM index it
	/// directly.
	/// </summary>
	public Texture[] check_tex;

	public Texture[] camera_tex;

	public Texture[] control_tex;

	/// <summary>
	/// Elements of the track screen. Index 6 is the track picture that the slide animations move
	/// and clone, and index 7 is the laps label.
	/// </summary>
	public Transform[] track_butt;

	/// <summary>
	/// A temporary clone of track_butt[6] that slides in during a track or level change and is
	/// destroyed when the slide ends.
	/// </summary>
	public Transform track_inst;

	/// <summary>
	/// A frame countdown shared by the track and level slide states, which start it at 10, and the
	/// career reward sequence, which starts it at 90.
	/// </summary>
	public int slide_count;

	public Transform[] challenge_butt;

	public Transform[] setup_butt;

	public Transform[] setup_buttB;

	public Transform[] quit_butt;

	public Transform[] unlock_butt;

	public Transform[] unlockcar_butt;

	public Transform[] unlocktrk_butt;

	public Transform select_dot;

	/// <summary>
	/// Indicator instances for whichever list is showing: cars, tracks or career levels. They are
	/// destroyed and rebuilt on each screen change, so every index into the array must be below the
	/// current list's length.
	/// </summary>
	public Transform[] dot_arr;

	/// <summary>
	/// Indicator textures: 0 is plain, 1 marks the current item and 2 marks a passed career level.
	/// </summary>
	public Texture[] dot_tex;

	public AudioSource menu_sound;

	public AudioSource pos_sound;

	public AudioSource neg_sound;

	public AudioSource stamp_sound;

	public AudioSource menu_music;

	/// <summary>
	/// ChallengePassed thresholds per car index. Start grants cars 1 to 3 once their threshold is
	/// reached, and the reward sequence announces a car whose threshold equals the new count.
	/// </summary>
	public int[] cars_unlock;

	/// <summary>
	/// ChallengePassed thresholds per track index. Start derives SingleStageOpened from entries 1
	/// to 3, and the reward sequence announces a track whose threshold equals the new count.
	/// </summary>
	public int[] tracks_unlock;

	public Transform tmpLocked;

	private Controller CarCtrl;

	/// <summary>
	/// The current screen or animation state, read by Update and OnGUI. 100 marks a pending scene
	/// load, and OnGUI subtracts 100 from any value above 100.
	/// </summary>
	public int menu_id;

	private int car_id;

	private int track_id;

	/// <summary>
	/// The career level shown on the career screen, as an index into challengelist.levels. It stays
	/// at -1 until a career screen has been opened.
	/// </summary>
	public int ChallengeLevel = -1;

	/// <summary>
	/// The number of career levels completed. Levels with a lower index than this count as passed
	/// and get the passed dot and the stamp.
	/// </summary>
	public int ChallengePassed;

	/// <summary>
	/// The highest career level index that may be started. Later levels show as locked, with a dark
	/// image and the lock overlay.
	/// </summary>
	public int ChallengeStageOpened;

	/// <summary>
	/// The highest track index open for single races. Tracks with a greater index show dark and
	/// cannot be started.
	/// </summary>
	public int SingleStageOpened;

	private int GameLaps;

	private int CarCount;

	/// <summary>
	/// Speed steps: the player's runs from 0 to 3 and the opponents' (next field) from 0 to 2. Each
	/// maps to a speed factor of step * 0.25 + 0.5, so step 0 gives 0.5 and step 3 gives 1.25.
	/// </summary>
	private int SpeedP = 2;

	private int SpeedAI = 1;

	private int ScreenGridX;

	private int ScreenGridY;

	private int single_mode;

	private int black_count;

	private string textAreaString = "text area";

	private int selectionGridInt;

	private string[] selectionStrings = new string[4] { "Normal Race", "Elimination", "Drift", "Free Practice" };

	private int ControlMode;

	private int ControlAuto = 1;

	private int ControlHide;

	private int CameraMode;

	/// <summary>
	/// Volumes range from 0 to 1. The options sliders map knob position to volume and back.
	/// </summary>
	private float volume_sfx = 0.9f;

	private float volume_music = 0.9f;

	private int IGM;

	private int RPM = 1;

	/// <summary>
	/// The mouse x position from the previous frame, used to turn drag distance into preview spin.
	/// </summary>
	private float lastx;

	/// <summary>
	/// Degrees per frame that the preview car turns about world up. It eases back to 0.15 when the
	/// preview is not being dragged.
	/// </summary>
	private float car_rotate = 0.15f;

	public Transform car_drag;

	public int awake_id;

	public int IsPassed;

	public GameObject MenuManageSendObj;

	/// <summary>
	/// The time at which Start ran. Update ignores all input until half a second later, and then
	/// sets canClick so the wait never applies again.
	/// </summary>
	private float canClickMenuBtn;

	private bool canClick;

	public GameObject IconBtnBR;

	public GameObject IconBtnTR;

	public bool showIconBtn = true;

	public GameObject CarName;

	public GameObject PromoBtn;

	/// <summary>
	/// Keeps the device screen from dimming while the menu runs.
	/// </summary>
	public virtual void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	/// <summary>
	/// Loads the options, seeds the car unlock keys and writes the options back so that every
	/// option key exists, then reconciles progress before building the first screen. Car unlocks
	/// are derived again from ChallengePassed on every run: with cars_unlock of, say, {0,3,6,9} and
	/// 7 levels passed, Cars1 and Cars2 are set but Cars3 is not. SingleStageOpened takes the
	/// highest tracks_unlock step reached and is written only when that is non-zero, so a zero
	/// result leaves the stored value as it was.
	/// </summary>
	public virtual void Start()
	{
		canClickMenuBtn = Time.time;
		LoadOptions();
		InitCarsUnlocked();
		SaveOptions();
		if (PlayerPrefs.HasKey("ChallengePassed"))
		{
			ChallengePassed = PlayerPrefs.GetInt("ChallengePassed");
			if (ChallengePassed >= cars_unlock[1])
			{
				PlayerPrefs.SetInt("Cars1", 1);
			}
			if (ChallengePassed >= cars_unlock[2])
			{
				PlayerPrefs.SetInt("Cars2", 1);
			}
			if (ChallengePassed >= cars_unlock[3])
			{
				PlayerPrefs.SetInt("Cars3", 1);
			}
			if (ChallengePassed >= tracks_unlock[1])
			{
				SingleStageOpened = 1;
			}
			if (ChallengePassed >= tracks_unlock[2])
			{
				SingleStageOpened = 2;
			}
			if (ChallengePassed >= tracks_unlock[3])
			{
				SingleStageOpened = 3;
			}
			if (SingleStageOpened != 0)
			{
				PlayerPrefs.SetInt("SingleStageOpened", SingleStageOpened);
			}
		}
		// SetLevel writes the player's car to slot 0 under "Car ID0", so the menu reopens on the
		// car last raced.
		if (PlayerPrefs.HasKey("Car ID0"))
		{
			car_id = PlayerPrefs.GetInt("Car ID0");
		}
		// awake_id and IsPassed are read once and then reset to 0, so they steer only the first
		// Start after they were set.
		if (PlayerPrefs.HasKey("awake_id"))
		{
			awake_id = PlayerPrefs.GetInt("awake_id");
			PlayerPrefs.SetInt("awake_id", 0);
		}
		if (PlayerPrefs.HasKey("IsPassed"))
		{
			IsPassed = PlayerPrefs.GetInt("IsPassed");
			PlayerPrefs.SetInt("IsPassed", 0);
		}
		// ChallengeStageOpened is never left below ChallengePassed, and when its key is missing it
		// starts out equal to ChallengePassed.
		if (PlayerPrefs.HasKey("ChallengeStageOpened"))
		{
			ChallengeStageOpened = PlayerPrefs.GetInt("ChallengeStageOpened");
			if (ChallengeStageOpened < ChallengePassed)
			{
				ChallengeStageOpened = ChallengePassed;
				PlayerPrefs.SetInt("ChallengeStageOpened", ChallengeStageOpened);
			}
		}
		else
		{
			ChallengeStageOpened = ChallengePassed;
			PlayerPrefs.SetInt("ChallengeStageOpened", ChallengeStageOpened);
		}
		// Re-reads the stored value, replacing the one computed above. GetInt yields 0 when the
		// key was never written.
		SingleStageOpened = PlayerPrefs.GetInt("SingleStageOpened");
		PlayerPrefs.Save();
		menu_sound.volume = volume_sfx;
		pos_sound.volume = volume_sfx;
		neg_sound.volume = volume_sfx;
		stamp_sound.volume = volume_sfx;
		menu_music.volume = volume_music;
		// Writes a fixed player name into PlayerPrefs on every start.
		PlayerPrefs.SetString("Player Name", "Alex Rowe");
		GameLaps = 1;
		CarCount = 2;
		Time.timeScale = 1f;
		// One sixteenth of the screen size in pixels on each axis.
		ScreenGridX = Screen.width / 16;
		ScreenGridY = Screen.height / 16;
		// The preview car must exist before GoChallenge or GoChallengePassed run, because both of
		// them destroy mycar.
		InstanCar(car_id);
		((GUIText)setup_butt[3].GetComponent(typeof(GUIText))).text = GameLaps.ToString();
		((GUIText)setup_butt[4].GetComponent(typeof(GUIText))).text = (CarCount - 1).ToString();
		((GUITexture)setup_butt[5].GetComponent(typeof(GUITexture))).texture = setup_speed[SpeedP];
		((GUITexture)setup_butt[6].GetComponent(typeof(GUITexture))).texture = setup_speed[SpeedAI];
		menu_music.Play();
		// awake_id 2 reopens the career screen, playing the reward sequence first when the last
		// race reported a pass through IsPassed.
		if (awake_id == 2)
		{
			if (IsPassed != 0)
			{
				GoChallengePassed();
			}
			else
			{
				GoChallenge();
			}
		}
	}

	/// <summary>
	/// Makes sure car 0 is always owned. On a first run, when CarsSave is missing, it also stores
	/// Cars4 as 0. Separately, Cars4 is reset to 0 whenever the CheckNewCars4 marker is missing or
	/// 0, and the marker is then set to 1 so that later runs keep Cars4.
	/// </summary>
	public virtual void InitCarsUnlocked()
	{
		if (PlayerPrefs.HasKey("CarsSave"))
		{
			if (PlayerPrefs.GetInt("CarsSave") == 0)
			{
				PlayerPrefs.SetInt("Cars0", 1);
				PlayerPrefs.SetInt("CarsSave", 1);
			}
		}
		else
		{
			PlayerPrefs.SetInt("CarsSave", 0);
			PlayerPrefs.SetInt("Cars0", 1);
			PlayerPrefs.SetInt("Cars4", 0);
			PlayerPrefs.SetInt("CarsSave", 1);
		}
		if (!PlayerPrefs.HasKey("CheckNewCars4") || PlayerPrefs.GetInt("CheckNewCars4") == 0)
		{
			PlayerPrefs.SetInt("Cars4", 0);
			PlayerPrefs.SetInt("CheckNewCars4", 1);
		}
	}

	/// <summary>
	/// Returns true once cars 1, 2 and 4 are owned and ChallengeStageOpened is exactly 29, and in
	/// that case also hides both corner icon buttons. Otherwise it returns false and leaves them
	/// untouched. Update calls it every frame on the main and car screens, before the input delay
	/// check.
	/// </summary>
	public virtual bool CheckOpen_not12()
	{
		if (PlayerPrefs.GetInt("Cars1") == 1 && PlayerPrefs.GetInt("Cars4") == 1 && PlayerPrefs.GetInt("Cars2") == 1 && PlayerPrefs.GetInt("ChallengeStageOpened") == 29)
		{
			IconBtnTR.SetActive(false);
			IconBtnBR.SetActive(false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Makes the same test as CheckOpen_not12 and also requires SingleStageOpened to equal 3.
	/// Update calls it on the track and setup screens.
	/// </summary>
	public virtual bool CheckOpen_12()
	{
		if (PlayerPrefs.GetInt("Cars1") == 1 && PlayerPrefs.GetInt("Cars4") == 1 && PlayerPrefs.GetInt("Cars2") == 1 && PlayerPrefs.GetInt("ChallengeStageOpened") == 29 && PlayerPrefs.GetInt("SingleStageOpened") == 3)
		{
			IconBtnTR.SetActive(false);
			IconBtnBR.SetActive(false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Dispatches on menu_id once per frame. Each state handles at most one click per frame through
	/// an if/else chain and then returns, so a state change takes effect from the next frame.
	/// Clicks count on mouse-button release, and in most states Escape acts as the back button.
	/// </summary>
	public virtual void Update()
	{
		if (menu_id == 0 || menu_id == 11)
		{
			CheckOpen_not12();
		}
		else if (menu_id == 12 || menu_id == 13)
		{
			CheckOpen_12();
		}
		// Input is ignored for the first half second after Start. Once that has passed, canClick
		// latches to true and this check never blocks again.
		if (!canClick && Time.time - canClickMenuBtn < 0.5f)
		{
			return;
		}
		canClick = true;
		int i;
		if (mycar != null)
		{
			// Spins the preview about world up by car_rotate degrees each frame, in any state
			// where a preview exists.
			mycar.transform.Rotate(Vector3.up * car_rotate, Space.World);
		}
		// Main menu state.
		if (menu_id == 0)
		{
			if (showIconBtn)
			{
				IconBtnBR.SetActive(true);
			}
			IconBtnTR.SetActive(false);
			// The promo button stays visible only while car 2 is not owned.
			if (PlayerPrefs.GetInt("Cars2") != 1)
			{
				PromoBtn.SetActive(true);
			}
			else
			{
				PromoBtn.SetActive(false);
			}
			car_rotate = 0.15f;
			// Opens car selection with one dot per car, centred on x = 0.5 at 0.05 spacing; for
			// example, 5 cars give x = 0.40, 0.45, 0.50, 0.55 and 0.60. The camera tilts and
			// narrows its field of view for the close-up of the preview.
			if (Input.GetMouseButtonUp(0) && ButtRect(main_butt[1]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				ShowButts(main_butt, show: false);
				ShowButts(car_butt, show: true);
				dot_arr = new Transform[Cars.Length];
				i = 0;
				while (i < Cars.Length)
				{
					dot_arr[i] = (Transform)UnityEngine.Object.Instantiate(select_dot, new Vector3(0.5f - 0.025f * (Cars.Length - 1) + i * 0.05f, 0.19f, 0f), Quaternion.identity);
					i++;
				}
				((GUITexture)dot_arr[car_id].GetComponent(typeof(GUITexture))).texture = dot_tex[1];
				base.transform.localEulerAngles = new Vector3(6f, 0f, 0f);
				base.transform.camera.fov = 32f;
				UpdateBuyCar();
				menu_id = 11;
				MenuManageSendObj.SendMessage("SetMenuID", 11);
				// The corner icons switch to the top-right one unless everything tested by
				// CheckOpen_not12 is already open.
				if (!CheckOpen_not12())
				{
					IconBtnBR.SetActive(false);
					IconBtnTR.SetActive(true);
				}
				CarName.SetActive(true);
				PromoBtn.SetActive(false);
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(main_butt[0]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				// GoChallenge destroys the preview car and builds the level dots for the career
				// screen.
				GoChallenge();
				IconBtnBR.SetActive(false);
				IconBtnTR.SetActive(false);
				PromoBtn.SetActive(false);
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(main_butt[2]).Contains(Input.mousePosition))
			{
				// Opening options destroys the preview car and sets every option widget from the
				// loaded values before showing tab A.
				menu_sound.Play();
				ShowButts(main_butt, show: false);
				ShowButts(options_buttA, show: true);
				UnityEngine.Object.Destroy(mycar.gameObject);
				((GUITexture)options_buttA[0].GetComponent(typeof(GUITexture))).texture = option_menu[0];
				((GUITexture)options_buttA[2].GetComponent(typeof(GUITexture))).texture = camera_menu[CameraMode];
				// Control mode 1 always shows the auto checkbox as ticked. ControlAuto itself is
				// not changed by this.
				if (ControlMode == 1)
				{
					((GUITexture)options_buttA[7].GetComponent(typeof(GUITexture))).texture = check_tex[1];
				}
				else
				{
					((GUITexture)options_buttA[7].GetComponent(typeof(GUITexture))).texture = check_tex[ControlAuto];
				}
				((GUITexture)options_buttA[8].GetComponent(typeof(GUITexture))).texture = check_tex[ControlHide];
				((GUITexture)options_buttB[5].GetComponent(typeof(GUITexture))).texture = camera_tex[CameraMode];
				((GUITexture)options_buttA[5].GetComponent(typeof(GUITexture))).texture = control_menu[ControlMode];
				((GUITexture)options_buttA[6].GetComponent(typeof(GUITexture))).texture = control_tex[ControlMode];
				// Places each volume knob along a track 0.52 wide centred on options_buttC[2]:
				// volume 0 sits 0.26 left of centre, 1 sits 0.26 right of it, and 0.9 sits at
				// centre + 0.208.
				options_buttC[3].position = new Vector3(options_buttC[2].position.x - 0.26f + volume_sfx * 0.52f, options_buttC[3].position.y, options_buttC[3].position.z);
				options_buttC[4].position = new Vector3(options_buttC[2].position.x - 0.26f + volume_music * 0.52f, options_buttC[4].position.y, options_buttC[4].position.z);
				((GUITexture)options_buttC[5].GetComponent(typeof(GUITexture))).texture = check_tex[IGM];
				((GUITexture)options_buttC[6].GetComponent(typeof(GUITexture))).texture = check_tex[RPM];
				IconBtnBR.SetActive(false);
				IconBtnTR.SetActive(false);
				PromoBtn.SetActive(false);
				menu_id = 31;
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(main_butt[3]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				ShowButts(main_butt, show: false);
				// The credits text restarts below the screen at y = -0.8 and scrolls upward in
				// state 5.
				credits_butt[1].position = new Vector3(credits_butt[1].position.x, -0.8f, credits_butt[1].position.z);
				ShowButts(credits_butt, show: true);
				menu_id = 5;
				IconBtnBR.SetActive(false);
				IconBtnTR.SetActive(false);
				PromoBtn.SetActive(false);
			}
			else if ((Input.GetMouseButtonUp(0) && ButtRect(main_butt[4]).Contains(Input.mousePosition)) || Input.GetKeyUp(KeyCode.Escape))
			{
				menu_sound.Play();
				// Exit button or Escape. While RiderUnlocked is 0 and either car 2 is not owned or
				// fewer than 14 career stages are open, MenuManageSendObj is asked to show its
				// rider panel. Otherwise the quit dialog (state 4) opens.
				if (PlayerPrefs.GetInt("RiderUnlocked") == 0)
				{
					if (PlayerPrefs.GetInt("Cars2") == 0 || PlayerPrefs.GetInt("ChallengeStageOpened") < 14)
					{
						MenuManageSendObj.SendMessage("ShowRiderPanel");
						MenuManageSendObj.SendMessage("SetMenuID", 0);
					}
					else
					{
						ShowButts(quit_butt, show: true);
						menu_id = 4;
					}
				}
				else
				{
					ShowButts(quit_butt, show: true);
					menu_id = 4;
				}
			}
			return;
		}
		// Career screen state.
		if (menu_id == 2)
		{
			// Back from the career screen removes its dots and restores the main menu and the
			// preview car.
			if ((Input.GetMouseButtonUp(0) && ButtRect(challenge_butt[1]).Contains(Input.mousePosition)) || Input.GetKeyUp(KeyCode.Escape))
			{
				menu_sound.Play();
				i = 0;
				while (i < dot_arr.Length)
				{
					UnityEngine.Object.Destroy(dot_arr[i].gameObject);
					i++;
				}
				ShowButts(challenge_butt, show: false);
				ShowButts(main_butt, show: true);
				InstanCar(car_id);
				menu_id = 0;
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(challenge_butt[2]).Contains(Input.mousePosition))
			{
				// Starting a level beyond ChallengeStageOpened is refused. The lock overlay is
				// enlarged until the idle branch below resets it, and MenuManageSendObj is told
				// the next stage that can be opened, ChallengeStageOpened + 1, in Career mode.
				if (ChallengeLevel > ChallengeStageOpened)
				{
					neg_sound.Play();
					challenge_butt[8].localScale = new Vector3(0.18f, challenge_butt[8].localScale.y, challenge_butt[8].localScale.z);
					challenge_butt[8].localScale = new Vector3(challenge_butt[8].localScale.x, 0.29f, challenge_butt[8].localScale.z);
					MenuManageSendObj.SendMessage("SetStageLockedPanel", value: true);
					MenuManageSendObj.SendMessage("SetCurrentStageLevel", ChallengeStageOpened + 1);
					MenuManageSendObj.SendMessage("SetCurrentStageMode", "Career");
					MenuManageSendObj.SendMessage("SetMenuID", 2);
				}
				else
				{
					menu_sound.Play();
					// Writes the chosen level through SetLevel, clears Replay and marks a career
					// race with GameModeType 0 before loading scene 2. Setting menu_id to 100
					// makes OnGUI cover the screen with fadeTexture.
					SetLevel(challengelist.levels[ChallengeLevel]);
					PlayerPrefs.SetInt("Replay", 0);
					PlayerPrefs.SetInt("ChallengeLevel", ChallengeLevel);
					PlayerPrefs.SetInt("ChallengePassed", ChallengePassed);
					PlayerPrefs.SetInt("GameModeType", 0);
					Application.LoadLevel(2);
					menu_id = 100;
				}
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(challenge_butt[8]).Contains(Input.mousePosition))
			{
				// The lock overlay also works as a start button, but only while its texture is
				// enabled. Hidden buttons still have a hit rectangle, so the enabled state has to
				// be checked here.
				if (!((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled)
				{
					return;
				}
				if (ChallengeLevel > ChallengeStageOpened)
				{
					neg_sound.Play();
					challenge_butt[8].localScale = new Vector3(0.18f, challenge_butt[8].localScale.y, challenge_butt[8].localScale.z);
					challenge_butt[8].localScale = new Vector3(challenge_butt[8].localScale.x, 0.29f, challenge_butt[8].localScale.z);
					MenuManageSendObj.SendMessage("SetStageLockedPanel", value: true);
					MenuManageSendObj.SendMessage("SetCurrentStageLevel", ChallengeStageOpened + 1);
					MenuManageSendObj.SendMessage("SetCurrentStageMode", "Career");
					MenuManageSendObj.SendMessage("SetMenuID", 2);
				}
				else
				{
					menu_sound.Play();
					SetLevel(challengelist.levels[ChallengeLevel]);
					PlayerPrefs.SetInt("Replay", 0);
					PlayerPrefs.SetInt("ChallengeLevel", ChallengeLevel);
					PlayerPrefs.SetInt("ChallengePassed", ChallengePassed);
					PlayerPrefs.SetInt("GameModeType", 0);
					Application.LoadLevel(2);
					menu_id = 100;
				}
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(challenge_butt[4]).Contains(Input.mousePosition))
			{
				((GUITexture)challenge_butt[4].GetComponent(typeof(GUITexture))).texture = left_butt_tex[1];
				menu_sound.Play();
				((GUITexture)dot_arr[ChallengeLevel].GetComponent(typeof(GUITexture))).texture = dot_tex[0];
				// Restores the dot being left, keeping the passed texture for a passed level.
				if (ChallengeLevel < ChallengePassed)
				{
					((GUITexture)dot_arr[ChallengeLevel].GetComponent(typeof(GUITexture))).texture = dot_tex[2];
				}
				// Wraps by one step, so with 30 levels index 0 - 1 becomes 29.
				ChallengeLevel = CircleIndex(ChallengeLevel - 1, challengelist.levels.Length);
				((GUITexture)dot_arr[ChallengeLevel].GetComponent(typeof(GUITexture))).texture = dot_tex[1];
				((GUIText)challenge_butt[3].GetComponent(typeof(GUIText))).text = (ChallengeLevel + 1) + "/" + challengelist.levels.Length;
				((GUITexture)challenge_butt[7].GetComponent(typeof(GUITexture))).texture = Cars_menu[challengelist.levels[ChallengeLevel].car_id[0]];
				((GUIText)challenge_butt[9].GetComponent(typeof(GUIText))).text = challengelist.levels[ChallengeLevel].GameLaps.ToString();
				((GUITexture)challenge_butt[10].GetComponent(typeof(GUITexture))).texture = race_type[challengelist.levels[ChallengeLevel].game_type];
				// The stamp (challenge_butt[13]) shows only on passed levels.
				if (ChallengeLevel < ChallengePassed)
				{
					((GUITexture)challenge_butt[13].GetComponent(typeof(GUITexture))).enabled = true;
				}
				else
				{
					((GUITexture)challenge_butt[13].GetComponent(typeof(GUITexture))).enabled = false;
				}
				// For a locked level the laps text, car, type and challenge_butt[14] are hidden.
				if (ChallengeLevel > ChallengeStageOpened)
				{
					((GUIText)challenge_butt[9].GetComponent(typeof(GUIText))).text = string.Empty;
					((GUITexture)challenge_butt[7].GetComponent(typeof(GUITexture))).enabled = false;
					((GUITexture)challenge_butt[10].GetComponent(typeof(GUITexture))).enabled = false;
					((GUITexture)challenge_butt[14].GetComponent(typeof(GUITexture))).enabled = false;
				}
				else
				{
					((GUIText)challenge_butt[9].GetComponent(typeof(GUIText))).text = challengelist.levels[ChallengeLevel].GameLaps.ToString();
					((GUITexture)challenge_butt[7].GetComponent(typeof(GUITexture))).enabled = true;
					((GUITexture)challenge_butt[10].GetComponent(typeof(GUITexture))).enabled = true;
					((GUITexture)challenge_butt[14].GetComponent(typeof(GUITexture))).enabled = true;
				}
				// Spawns the new track image off-screen left at x = -0.3. State 26 then slides it
				// to the centre over 11 frames while the old image leaves to the right.
				track_inst = (Transform)UnityEngine.Object.Instantiate(track_butt[6], new Vector3(-0.3f, 0.51f, 0f), Quaternion.identity);
				((GUITexture)track_inst.GetComponent(typeof(GUITexture))).texture = Tracks_menu[challengelist.levels[ChallengeLevel].track_id];
				slide_count = 10;
				if (ChallengeLevel > ChallengeStageOpened)
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = true;
					((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = string.Empty;
					((GUITexture)track_inst.GetComponent(typeof(GUITexture))).texture = Tracks_menu_dark;
					((GUITexture)challenge_butt[7].GetComponent(typeof(GUITexture))).enabled = false;
					((GUITexture)challenge_butt[10].GetComponent(typeof(GUITexture))).enabled = false;
					((GUITexture)challenge_butt[14].GetComponent(typeof(GUITexture))).enabled = false;
				}
				else
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
					((GUIText)challenge_butt[9].GetComponent(typeof(GUIText))).text = challengelist.levels[ChallengeLevel].GameLaps.ToString();
					((GUITexture)track_inst.GetComponent(typeof(GUITexture))).texture = Tracks_menu[challengelist.levels[ChallengeLevel].track_id];
					((GUITexture)challenge_butt[7].GetComponent(typeof(GUITexture))).enabled = true;
					((GUITexture)challenge_butt[10].GetComponent(typeof(GUITexture))).enabled = true;
					((GUITexture)challenge_butt[14].GetComponent(typeof(GUITexture))).enabled = true;
				}
				menu_id = 26;
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(challenge_butt[5]).Contains(Input.mousePosition))
			{
				((GUITexture)challenge_butt[5].GetComponent(typeof(GUITexture))).texture = right_butt_tex[1];
				menu_sound.Play();
				((GUITexture)dot_arr[ChallengeLevel].GetComponent(typeof(GUITexture))).texture = dot_tex[0];
				if (ChallengeLevel < ChallengePassed)
				{
					((GUITexture)dot_arr[ChallengeLevel].GetComponent(typeof(GUITexture))).texture = dot_tex[2];
				}
				// Next level; the index wraps from the last level back to 0.
				ChallengeLevel = CircleIndex(ChallengeLevel + 1, challengelist.levels.Length);
				((GUITexture)dot_arr[ChallengeLevel].GetComponent(typeof(GUITexture))).texture = dot_tex[1];
				((GUIText)challenge_butt[3].GetComponent(typeof(GUIText))).text = (ChallengeLevel + 1) + "/" + challengelist.levels.Length;
				((GUITexture)challenge_butt[7].GetComponent(typeof(GUITexture))).texture = Cars_menu[challengelist.levels[ChallengeLevel].car_id[0]];
				((GUIText)challenge_butt[9].GetComponent(typeof(GUIText))).text = challengelist.levels[ChallengeLevel].GameLaps.ToString();
				((GUITexture)challenge_butt[10].GetComponent(typeof(GUITexture))).texture = race_type[challengelist.levels[ChallengeLevel].game_type];
				if (ChallengeLevel < ChallengePassed)
				{
					((GUITexture)challenge_butt[13].GetComponent(typeof(GUITexture))).enabled = true;
				}
				else
				{
					((GUITexture)challenge_butt[13].GetComponent(typeof(GUITexture))).enabled = false;
				}
				if (ChallengeLevel > ChallengeStageOpened)
				{
					((GUIText)challenge_butt[9].GetComponent(typeof(GUIText))).text = string.Empty;
					((GUITexture)challenge_butt[7].GetComponent(typeof(GUITexture))).enabled = false;
					((GUITexture)challenge_butt[10].GetComponent(typeof(GUITexture))).enabled = false;
					((GUITexture)challenge_butt[14].GetComponent(typeof(GUITexture))).enabled = false;
				}
				else
				{
					((GUIText)challenge_butt[9].GetComponent(typeof(GUIText))).text = challengelist.levels[ChallengeLevel].GameLaps.ToString();
					((GUITexture)challenge_butt[7].GetComponent(typeof(GUITexture))).enabled = true;
					((GUITexture)challenge_butt[10].GetComponent(typeof(GUITexture))).enabled = true;
					((GUITexture)challenge_butt[14].GetComponent(typeof(GUITexture))).enabled = true;
				}
				// The new image enters from the right at x = 1.3, and state 27 moves the old image
				// out to the left.
				track_inst = (Transform)UnityEngine.Object.Instantiate(track_butt[6], new Vector3(1.3f, 0.51f, 0f), Quaternion.identity);
				((GUITexture)track_inst.GetComponent(typeof(GUITexture))).texture = Tracks_menu[challengelist.levels[ChallengeLevel].track_id];
				slide_count = 10;
				if (ChallengeLevel > ChallengeStageOpened)
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = true;
					((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = string.Empty;
					((GUITexture)track_inst.GetComponent(typeof(GUITexture))).texture = Tracks_menu_dark;
					((GUITexture)challenge_butt[7].GetComponent(typeof(GUITexture))).enabled = false;
					((GUITexture)challenge_butt[10].GetComponent(typeof(GUITexture))).enabled = false;
				}
				else
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
					((GUIText)challenge_butt[9].GetComponent(typeof(GUIText))).text = challengelist.levels[ChallengeLevel].GameLaps.ToString();
					((GUITexture)track_inst.GetComponent(typeof(GUITexture))).texture = Tracks_menu[challengelist.levels[ChallengeLevel].track_id];
					((GUITexture)challenge_butt[7].GetComponent(typeof(GUITexture))).enabled = true;
					((GUITexture)challenge_butt[10].GetComponent(typeof(GUITexture))).enabled = true;
				}
				menu_id = 27;
			}
			else
			{
				((GUITexture)challenge_butt[4].GetComponent(typeof(GUITexture))).texture = left_butt_tex[0];
				((GUITexture)challenge_butt[5].GetComponent(typeof(GUITexture))).texture = right_butt_tex[0];
				// On a frame with no click handled, the arrows return to their idle textures and
				// the lock overlay to its normal 0.16 by 0.2667 scale. This undoes the enlarged
				// size set on a refused click.
				challenge_butt[8].localScale = new Vector3(0.16f, challenge_butt[8].localScale.y, challenge_butt[8].localScale.z);
				challenge_butt[8].localScale = new Vector3(challenge_butt[8].localScale.x, 0.2667f, challenge_butt[8].localScale.z);
			}
			return;
		}
		// Car selection state.
		if (menu_id == 11)
		{
			if (Input.GetMouseButtonDown(0))
			{
				lastx = Input.mousePosition.x;
			}
			// Drag spin: the target rate is -0.2 degrees per pixel moved since the last frame, and
			// the rate moves 80% of the way to it each frame. Dragging 10 px right from 0.15 gives
			// 0.15 + 0.8 * (-2 - 0.15) = -1.57. With no drag the rate closes 10% of the gap to
			// 0.15 each frame.
			if (Input.GetMouseButton(0) && ButtRect(car_drag).Contains(Input.mousePosition))
			{
				car_rotate += 0.8f * (-0.2f * (Input.mousePosition.x - lastx) - car_rotate);
			}
			else
			{
				car_rotate += 0.1f * (0.15f - car_rotate);
			}
			// Updated every frame so the next delta covers only one frame.
			lastx = Input.mousePosition.x;
			if ((Input.GetMouseButtonUp(0) && ButtRect(car_butt[1]).Contains(Input.mousePosition)) || Input.GetKeyUp(KeyCode.Escape))
			{
				menu_sound.Play();
				ShowButts(car_butt, show: false);
				ShowButts(main_butt, show: true);
				i = 0;
				while (i < dot_arr.Length)
				{
					UnityEngine.Object.Destroy(dot_arr[i].gameObject);
					i++;
				}
				// Restores the main-menu camera angle and field of view.
				base.transform.localEulerAngles = new Vector3(3f, 350f, 0f);
				base.transform.camera.fov = 35f;
				menu_id = 0;
				MenuManageSendObj.SendMessage("SetMenuID", 0);
				CarName.SetActive(false);
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(car_butt[2]).Contains(Input.mousePosition))
			{
				// A locked car is reported to MenuManageSendObj. Car index 3 is sent as selection
				// index 1, and every other index is sent unchanged.
				if (PlayerPrefs.GetInt("Cars" + car_id) == 0)
				{
					neg_sound.Play();
					challenge_butt[8].localScale = new Vector3(0.18f, challenge_butt[8].localScale.y, challenge_butt[8].localScale.z);
					challenge_butt[8].localScale = new Vector3(challenge_butt[8].localScale.x, 0.29f, challenge_butt[8].localScale.z);
					MenuManageSendObj.SendMessage("SetCarsLockedPanel", car_id);
					if (car_id == 3)
					{
						MenuManageSendObj.SendMessage("SetSelectCarsIndex", 1);
					}
					else
					{
						MenuManageSendObj.SendMessage("SetSelectCarsIndex", car_id);
					}
					MenuManageSendObj.SendMessage("SetMenuID", 11);
				}
				else
				{
					// For an owned car, switches to track selection. The car dots are replaced
					// with one dot per track, and the track image is darkened when track_id is
					// past SingleStageOpened.
					menu_sound.Play();
					((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu[track_id];
					ShowButts(car_butt, show: false);
					ShowButts(track_butt, show: true);
					UnityEngine.Object.Destroy(mycar.gameObject);
					i = 0;
					while (i < dot_arr.Length)
					{
						UnityEngine.Object.Destroy(dot_arr[i].gameObject);
						i++;
					}
					dot_arr = new Transform[Tracks_menu.Length];
					i = 0;
					while (i < Tracks_menu.Length)
					{
						dot_arr[i] = (Transform)UnityEngine.Object.Instantiate(select_dot, new Vector3(0.5f - 0.025f * (Tracks_menu.Length - 1) + i * 0.05f, 0.19f, 0f), Quaternion.identity);
						i++;
					}
					((GUITexture)dot_arr[track_id].GetComponent(typeof(GUITexture))).texture = dot_tex[1];
					if (SingleStageOpened >= track_id)
					{
						((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
						((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = GameLaps.ToString();
						((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu[track_id];
						((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = true;
					}
					else
					{
						((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = true;
						((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = string.Empty;
						((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu_dark;
						((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = false;
						MonoBehaviour.print("dark1");
					}
					menu_id = 12;
					MenuManageSendObj.SendMessage("SetMenuID", 12);
					if (!CheckOpen_12())
					{
						IconBtnTR.SetActive(true);
					}
					CarName.SetActive(false);
				}
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(challenge_butt[8]).Contains(Input.mousePosition))
			{
				// This is the path for a click on the enabled lock overlay. It handles locked and
				// owned cars the same way as the next button does.
				if (!((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled)
				{
					return;
				}
				if (PlayerPrefs.GetInt("Cars" + car_id) == 0)
				{
					neg_sound.Play();
					challenge_butt[8].localScale = new Vector3(0.18f, challenge_butt[8].localScale.y, challenge_butt[8].localScale.z);
					challenge_butt[8].localScale = new Vector3(challenge_butt[8].localScale.x, 0.29f, challenge_butt[8].localScale.z);
					MenuManageSendObj.SendMessage("SetCarsLockedPanel", car_id);
					if (car_id == 3)
					{
						MenuManageSendObj.SendMessage("SetSelectCarsIndex", 1);
					}
					else
					{
						MenuManageSendObj.SendMessage("SetSelectCarsIndex", car_id);
					}
					MenuManageSendObj.SendMessage("SetMenuID", 11);
				}
				else
				{
					menu_sound.Play();
					((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu[track_id];
					ShowButts(car_butt, show: false);
					ShowButts(track_butt, show: true);
					UnityEngine.Object.Destroy(mycar.gameObject);
					i = 0;
					while (i < dot_arr.Length)
					{
						UnityEngine.Object.Destroy(dot_arr[i].gameObject);
						i++;
					}
					dot_arr = new Transform[Tracks_menu.Length];
					i = 0;
					while (i < Tracks_menu.Length)
					{
						dot_arr[i] = (Transform)UnityEngine.Object.Instantiate(select_dot, new Vector3(0.5f - 0.025f * (Tracks_menu.Length - 1) + i * 0.05f, 0.19f, 0f), Quaternion.identity);
						i++;
					}
					((GUITexture)dot_arr[track_id].GetComponent(typeof(GUITexture))).texture = dot_tex[1];
					if (SingleStageOpened >= track_id)
					{
						((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
						((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = GameLaps.ToString();
						((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu[track_id];
						((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = true;
					}
					else
					{
						((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = true;
						((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = string.Empty;
						((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu_dark;
						((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = false;
						MonoBehaviour.print("dark1");
					}
					menu_id = 12;
				}
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(car_butt[3]).Contains(Input.mousePosition))
			{
				((GUITexture)car_butt[3].GetComponent(typeof(GUITexture))).texture = left_butt_tex[1];
				menu_sound.Play();
				// Changing cars destroys the old preview before spawning the next one. The lock
				// overlay shows only for a car whose Cars key is 0.
				UnityEngine.Object.Destroy(mycar.gameObject);
				((GUITexture)dot_arr[car_id].GetComponent(typeof(GUITexture))).texture = dot_tex[0];
				car_id = CircleIndex(car_id - 1, Cars.Length);
				((GUITexture)dot_arr[car_id].GetComponent(typeof(GUITexture))).texture = dot_tex[1];
				InstanCar(car_id);
				if (PlayerPrefs.GetInt("Cars" + car_id) == 0)
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = true;
				}
				else
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
				}
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(car_butt[4]).Contains(Input.mousePosition))
			{
				((GUITexture)car_butt[4].GetComponent(typeof(GUITexture))).texture = right_butt_tex[1];
				menu_sound.Play();
				UnityEngine.Object.Destroy(mycar.gameObject);
				((GUITexture)dot_arr[car_id].GetComponent(typeof(GUITexture))).texture = dot_tex[0];
				car_id = CircleIndex(car_id + 1, Cars.Length);
				((GUITexture)dot_arr[car_id].GetComponent(typeof(GUITexture))).texture = dot_tex[1];
				InstanCar(car_id);
				if (PlayerPrefs.GetInt("Cars" + car_id) == 0)
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = true;
				}
				else
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
				}
			}
			else
			{
				((GUITexture)car_butt[3].GetComponent(typeof(GUITexture))).texture = left_butt_tex[0];
				((GUITexture)car_butt[4].GetComponent(typeof(GUITexture))).texture = right_butt_tex[0];
				challenge_butt[8].localScale = new Vector3(0.16f, challenge_butt[8].localScale.y, challenge_butt[8].localScale.z);
				challenge_butt[8].localScale = new Vector3(challenge_butt[8].localScale.x, 0.2667f, challenge_butt[8].localScale.z);
			}
			return;
		}
		// Track selection state.
		if (menu_id == 12)
		{
			if ((Input.GetMouseButtonUp(0) && ButtRect(track_butt[1]).Contains(Input.mousePosition)) || Input.GetKeyUp(KeyCode.Escape))
			{
				menu_sound.Play();
				ShowButts(track_butt, show: false);
				ShowButts(car_butt, show: true);
				i = 0;
				while (i < dot_arr.Length)
				{
					UnityEngine.Object.Destroy(dot_arr[i].gameObject);
					i++;
				}
				// Going back to cars rebuilds the car dots and the preview. InstanCar runs while
				// menu_id is still 12, so no UpdateCarName is sent from here.
				dot_arr = new Transform[Cars.Length];
				i = 0;
				while (i < Cars.Length)
				{
					dot_arr[i] = (Transform)UnityEngine.Object.Instantiate(select_dot, new Vector3(0.5f - 0.025f * (Cars.Length - 1) + i * 0.05f, 0.19f, 0f), Quaternion.identity);
					i++;
				}
				((GUITexture)dot_arr[car_id].GetComponent(typeof(GUITexture))).texture = dot_tex[1];
				InstanCar(car_id);
				if (PlayerPrefs.GetInt("Cars" + car_id) == 0)
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = true;
				}
				else
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
				}
				menu_id = 11;
				MenuManageSendObj.SendMessage("SetMenuID", 11);
				CarName.SetActive(true);
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(track_butt[3]).Contains(Input.mousePosition))
			{
				// Setup is reachable only for open tracks. The dots are hidden rather than
				// destroyed, so returning from setup can re-enable them.
				if (SingleStageOpened >= track_id)
				{
					menu_sound.Play();
					ShowButts(track_butt, show: false);
					ShowButts(setup_butt, show: true);
					i = 0;
					while (i < dot_arr.Length)
					{
						((GUITexture)dot_arr[i].GetComponent(typeof(GUITexture))).enabled = false;
						i++;
					}
					IconBtnBR.SetActive(false);
					IconBtnTR.SetActive(false);
					menu_id = 13;
				}
				else
				{
					neg_sound.Play();
					challenge_butt[8].localScale = new Vector3(0.18f, challenge_butt[8].localScale.y, challenge_butt[8].localScale.z);
					challenge_butt[8].localScale = new Vector3(challenge_butt[8].localScale.x, 0.29f, challenge_butt[8].localScale.z);
					ShowButts(unlock_butt, show: true);
					// A locked track opens the unlock panel in state 15.
					menu_id = 15;
				}
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(track_butt[2]).Contains(Input.mousePosition))
			{
				if (SingleStageOpened >= track_id)
				{
					menu_sound.Play();
					// Builds single_level from the current selections. The player takes slot 0
					// with car_id, and opponent i takes the car i places after it, wrapping; for
					// example, car 3 of 5 with CarCount 4 gives opponents 4, 0 and 1. Grid slots
					// are (i - CarCount + 1) * 3, which for four cars is -9, -6, -3 and 0, putting
					// the player at -9.
					single_level.game_type = 1;
					single_level.track_id = track_id;
					single_level.GameLaps = GameLaps;
					single_level.CarCount = CarCount;
					i = 0;
					while (i < CarCount)
					{
						if (i == 0)
						{
							single_level.car_id[i] = car_id;
							single_level.car_speed[i] = SpeedP * 0.25f + 0.5f;
						}
						else
						{
							single_level.car_id[i] = CircleIndex(car_id + i, Cars.Length);
							single_level.car_speed[i] = SpeedAI * 0.25f + 0.5f;
						}
						single_level.car_grid[i] = (i - CarCount + 1) * 3;
						i++;
					}
					SetLevel(single_level);
					PlayerPrefs.SetInt("Replay", 0);
					// ChallengeLevel -1 and GameModeType 1 mark a single race rather than a career
					// race.
					PlayerPrefs.SetInt("ChallengeLevel", -1);
					PlayerPrefs.SetInt("GameModeType", 1);
					Application.LoadLevel(2);
					menu_id = 100;
				}
				else
				{
					neg_sound.Play();
					challenge_butt[8].localScale = new Vector3(0.18f, challenge_butt[8].localScale.y, challenge_butt[8].localScale.z);
					challenge_butt[8].localScale = new Vector3(challenge_butt[8].localScale.x, 0.29f, challenge_butt[8].localScale.z);
					MenuManageSendObj.SendMessage("SetStageLockedPanel", value: true);
					// The next track that can be opened is reported as SingleStageOpened + 1 in
					// Single mode.
					MenuManageSendObj.SendMessage("SetCurrentStageLevel", SingleStageOpened + 1);
					MenuManageSendObj.SendMessage("SetCurrentStageMode", "Single");
					MenuManageSendObj.SendMessage("SetMenuID", 12);
				}
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(challenge_butt[8]).Contains(Input.mousePosition))
			{
				if (!((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled)
				{
					return;
				}
				if (SingleStageOpened >= track_id)
				{
					menu_sound.Play();
					// The same race build as the start button above, reached through the enabled
					// lock overlay.
					single_level.game_type = 1;
					single_level.track_id = track_id;
					single_level.GameLaps = GameLaps;
					single_level.CarCount = CarCount;
					i = 0;
					while (i < CarCount)
					{
						if (i == 0)
						{
							single_level.car_id[i] = car_id;
							single_level.car_speed[i] = SpeedP * 0.25f + 0.5f;
						}
						else
						{
							single_level.car_id[i] = CircleIndex(car_id + i, Cars.Length);
							single_level.car_speed[i] = SpeedAI * 0.25f + 0.5f;
						}
						single_level.car_grid[i] = (i - CarCount + 1) * 3;
						i++;
					}
					SetLevel(single_level);
					PlayerPrefs.SetInt("Replay", 0);
					PlayerPrefs.SetInt("ChallengeLevel", -1);
					PlayerPrefs.SetInt("GameModeType", 1);
					Application.LoadLevel(2);
					menu_id = 100;
				}
				else
				{
					neg_sound.Play();
					challenge_butt[8].localScale = new Vector3(0.18f, challenge_butt[8].localScale.y, challenge_butt[8].localScale.z);
					challenge_butt[8].localScale = new Vector3(challenge_butt[8].localScale.x, 0.29f, challenge_butt[8].localScale.z);
					MenuManageSendObj.SendMessage("SetStageLockedPanel", value: true);
					MenuManageSendObj.SendMessage("SetCurrentStageLevel", SingleStageOpened + 1);
					MenuManageSendObj.SendMessage("SetCurrentStageMode", "Single");
					MenuManageSendObj.SendMessage("SetMenuID", 12);
				}
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(track_butt[4]).Contains(Input.mousePosition))
			{
				((GUITexture)track_butt[4].GetComponent(typeof(GUITexture))).texture = left_butt_tex[1];
				menu_sound.Play();
				((GUITexture)dot_arr[track_id].GetComponent(typeof(GUITexture))).texture = dot_tex[0];
				// Track changes wrap like the other lists. The slide runs from the left in state
				// 16 or from the right in state 17.
				track_id = CircleIndex(track_id - 1, Tracks_menu.Length);
				((GUITexture)dot_arr[track_id].GetComponent(typeof(GUITexture))).texture = dot_tex[1];
				if (SingleStageOpened >= track_id)
				{
					((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = GameLaps.ToString();
					((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = true;
				}
				else
				{
					((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = string.Empty;
					((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = false;
				}
				track_inst = (Transform)UnityEngine.Object.Instantiate(track_butt[6], new Vector3(-0.3f, 0.51f, 0f), Quaternion.identity);
				slide_count = 10;
				menu_id = 16;
				if (SingleStageOpened >= track_id)
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
					((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = GameLaps.ToString();
					((GUITexture)track_inst.GetComponent(typeof(GUITexture))).texture = Tracks_menu[track_id];
					((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = true;
				}
				else
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = true;
					((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = string.Empty;
					((GUITexture)track_inst.GetComponent(typeof(GUITexture))).texture = Tracks_menu_dark;
					((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = false;
				}
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(track_butt[5]).Contains(Input.mousePosition))
			{
				((GUITexture)track_butt[5].GetComponent(typeof(GUITexture))).texture = right_butt_tex[1];
				menu_sound.Play();
				((GUITexture)dot_arr[track_id].GetComponent(typeof(GUITexture))).texture = dot_tex[0];
				track_id = CircleIndex(track_id + 1, Tracks_menu.Length);
				((GUITexture)dot_arr[track_id].GetComponent(typeof(GUITexture))).texture = dot_tex[1];
				if (SingleStageOpened >= track_id)
				{
					((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = GameLaps.ToString();
					((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = true;
				}
				else
				{
					((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = string.Empty;
					((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = false;
				}
				track_inst = (Transform)UnityEngine.Object.Instantiate(track_butt[6], new Vector3(1.3f, 0.51f, 0f), Quaternion.identity);
				slide_count = 10;
				menu_id = 17;
				if (SingleStageOpened >= track_id)
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
					((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = GameLaps.ToString();
					((GUITexture)track_inst.GetComponent(typeof(GUITexture))).texture = Tracks_menu[track_id];
					((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = true;
				}
				else
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = true;
					((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = string.Empty;
					((GUITexture)track_inst.GetComponent(typeof(GUITexture))).texture = Tracks_menu_dark;
					((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = false;
				}
			}
			else
			{
				((GUITexture)track_butt[4].GetComponent(typeof(GUITexture))).texture = left_butt_tex[0];
				((GUITexture)track_butt[5].GetComponent(typeof(GUITexture))).texture = right_butt_tex[0];
				challenge_butt[8].localScale = new Vector3(0.16f, challenge_butt[8].localScale.y, challenge_butt[8].localScale.z);
				challenge_butt[8].localScale = new Vector3(challenge_butt[8].localScale.x, 0.2667f, challenge_butt[8].localScale.z);
			}
			return;
		}
		// Race setup state.
		if (menu_id == 13)
		{
			if ((Input.GetMouseButtonUp(0) && ButtRect(setup_butt[1]).Contains(Input.mousePosition)) || Input.GetKeyUp(KeyCode.Escape))
			{
				if (!CheckOpen_12())
				{
					IconBtnTR.SetActive(true);
				}
				menu_sound.Play();
				ShowButts(setup_butt, show: false);
				ShowButts(track_butt, show: true);
				// The dots hidden when setup was entered are re-enabled rather than rebuilt.
				i = 0;
				while (i < dot_arr.Length)
				{
					((GUITexture)dot_arr[i].GetComponent(typeof(GUITexture))).enabled = true;
					i++;
				}
				((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = GameLaps.ToString();
				if (SingleStageOpened >= track_id)
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
				}
				else
				{
					((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = true;
				}
				menu_id = 12;
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(setup_butt[7]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				// Starts the race with the laps, car count and speeds chosen here, using the same
				// single_level build as the track screen.
				single_level.game_type = 1;
				single_level.track_id = track_id;
				single_level.GameLaps = GameLaps;
				single_level.CarCount = CarCount;
				i = 0;
				while (i < CarCount)
				{
					if (i == 0)
					{
						single_level.car_id[i] = car_id;
						single_level.car_speed[i] = SpeedP * 0.25f + 0.5f;
					}
					else
					{
						single_level.car_id[i] = CircleIndex(car_id + i, Cars.Length);
						single_level.car_speed[i] = SpeedAI * 0.25f + 0.5f;
					}
					single_level.car_grid[i] = (i - CarCount + 1) * 3;
					i++;
				}
				SetLevel(single_level);
				PlayerPrefs.SetInt("Replay", 0);
				PlayerPrefs.SetInt("ChallengeLevel", -1);
				PlayerPrefs.SetInt("GameModeType", 1);
				Application.LoadLevel(2);
				menu_id = 100;
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(setup_buttB[0]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				// Laps are clamped to the range 1 to 100.
				GameLaps--;
				if (GameLaps < 1)
				{
					GameLaps = 1;
				}
				((GUIText)setup_butt[3].GetComponent(typeof(GUIText))).text = GameLaps.ToString();
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(setup_buttB[1]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				GameLaps++;
				if (GameLaps > 100)
				{
					GameLaps = 100;
				}
				((GUIText)setup_butt[3].GetComponent(typeof(GUIText))).text = GameLaps.ToString();
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(setup_buttB[2]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				// The player's speed step is clamped to 0 to 3 and indexes setup_speed.
				SpeedP--;
				if (SpeedP < 0)
				{
					SpeedP = 0;
				}
				((GUITexture)setup_butt[5].GetComponent(typeof(GUITexture))).texture = setup_speed[SpeedP];
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(setup_buttB[3]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				SpeedP++;
				if (SpeedP > 3)
				{
					SpeedP = 3;
				}
				((GUITexture)setup_butt[5].GetComponent(typeof(GUITexture))).texture = setup_speed[SpeedP];
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(setup_buttB[4]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				// CarCount includes the player and is clamped to 1 to 4. The label shows the
				// number of opponents, CarCount - 1, which runs from 0 to 3.
				CarCount--;
				if (CarCount < 1)
				{
					CarCount = 1;
				}
				((GUIText)setup_butt[4].GetComponent(typeof(GUIText))).text = (CarCount - 1).ToString();
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(setup_buttB[5]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				CarCount++;
				if (CarCount > 4)
				{
					CarCount = 4;
				}
				((GUIText)setup_butt[4].GetComponent(typeof(GUIText))).text = (CarCount - 1).ToString();
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(setup_buttB[6]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				// The opponents' speed step is clamped to 0 to 2.
				SpeedAI--;
				if (SpeedAI < 0)
				{
					SpeedAI = 0;
				}
				((GUITexture)setup_butt[6].GetComponent(typeof(GUITexture))).texture = setup_speed[SpeedAI];
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(setup_buttB[7]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				SpeedAI++;
				if (SpeedAI > 2)
				{
					SpeedAI = 2;
				}
				((GUITexture)setup_butt[6].GetComponent(typeof(GUITexture))).texture = setup_speed[SpeedAI];
			}
			return;
		}
		// Unlock panels: closing one returns to car selection from state 14 or to track selection
		// from state 15.
		if (menu_id == 14)
		{
			if ((Input.GetMouseButtonUp(0) && ButtRect(unlock_butt[1]).Contains(Input.mousePosition)) || Input.GetKeyUp(KeyCode.Escape))
			{
				menu_sound.Play();
				ShowButts(unlock_butt, show: false);
				menu_id = 11;
			}
			return;
		}
		if (menu_id == 15)
		{
			if ((Input.GetMouseButtonUp(0) && ButtRect(unlock_butt[1]).Contains(Input.mousePosition)) || Input.GetKeyUp(KeyCode.Escape))
			{
				menu_sound.Play();
				ShowButts(unlock_butt, show: false);
				menu_id = 12;
			}
			return;
		}
		// Each frame the incoming clone moves 43% of its remaining distance to the centre x =
		// 0.501, and the old image moves 40% of the way toward 1.35, off the right edge. From
		// -0.3, the clone reaches -0.3 + 0.43 * 0.801 ≈ 0.044 on the first frame. Once slide_count
		// drops below 0, the clone is destroyed and track_butt[6] snaps back to the centre with
		// the new texture.
		if (menu_id == 16)
		{
			track_inst.position = new Vector3(track_inst.position.x + 0.43f * (0.501f - track_inst.position.x), track_inst.position.y, track_inst.position.z);
			track_butt[6].position = new Vector3(track_butt[6].position.x + 0.4f * (1.35f - track_butt[6].position.x), track_butt[6].position.y, track_butt[6].position.z);
			slide_count--;
			if (slide_count < 0)
			{
				UnityEngine.Object.Destroy(track_inst.gameObject);
				if (SingleStageOpened < track_id)
				{
					((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu_dark;
				}
				else
				{
					((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu[track_id];
				}
				track_butt[6].position = new Vector3(0.501f, track_butt[6].position.y, track_butt[6].position.z);
				menu_id = 12;
			}
			return;
		}
		// The mirror of state 16: the clone enters from the right and the old image leaves toward
		// -0.35.
		if (menu_id == 17)
		{
			track_inst.position = new Vector3(track_inst.position.x + 0.43f * (0.501f - track_inst.position.x), track_inst.position.y, track_inst.position.z);
			track_butt[6].position = new Vector3(track_butt[6].position.x + 0.4f * (-0.35f - track_butt[6].position.x), track_butt[6].position.y, track_butt[6].position.z);
			slide_count--;
			if (slide_count < 0)
			{
				UnityEngine.Object.Destroy(track_inst.gameObject);
				if (SingleStageOpened < track_id)
				{
					((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu_dark;
				}
				else
				{
					((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu[track_id];
				}
				track_butt[6].position = new Vector3(0.501f, track_butt[6].position.y, track_butt[6].position.z);
				menu_id = 12;
			}
			return;
		}
		// Career versions of the slide. When done they return to state 2, showing a dark image for
		// levels past ChallengeStageOpened.
		if (menu_id == 26)
		{
			track_inst.position = new Vector3(track_inst.position.x + 0.43f * (0.501f - track_inst.position.x), track_inst.position.y, track_inst.position.z);
			track_butt[6].position = new Vector3(track_butt[6].position.x + 0.4f * (1.35f - track_butt[6].position.x), track_butt[6].position.y, track_butt[6].position.z);
			slide_count--;
			if (slide_count < 0)
			{
				UnityEngine.Object.Destroy(track_inst.gameObject);
				if (ChallengeLevel > ChallengeStageOpened)
				{
					((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu_dark;
				}
				else
				{
					((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu[challengelist.levels[ChallengeLevel].track_id];
				}
				track_butt[6].position = new Vector3(0.501f, track_butt[6].position.y, track_butt[6].position.z);
				menu_id = 2;
			}
			return;
		}
		if (menu_id == 27)
		{
			track_inst.position = new Vector3(track_inst.position.x + 0.43f * (0.501f - track_inst.position.x), track_inst.position.y, track_inst.position.z);
			track_butt[6].position = new Vector3(track_butt[6].position.x + 0.4f * (-0.35f - track_butt[6].position.x), track_butt[6].position.y, track_butt[6].position.z);
			slide_count--;
			if (slide_count < 0)
			{
				UnityEngine.Object.Destroy(track_inst.gameObject);
				if (ChallengeLevel > ChallengeStageOpened)
				{
					((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu_dark;
				}
				else
				{
					((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu[challengelist.levels[ChallengeLevel].track_id];
				}
				track_butt[6].position = new Vector3(0.501f, track_butt[6].position.y, track_butt[6].position.z);
				menu_id = 2;
			}
			return;
		}
		// Career reward sequence, started by GoChallengePassed with slide_count at 90 and counting
		// down by one each frame. At 60 the stamp appears with a sound, and at 59 and 58 it
		// shrinks from scale 0.35 to 0.3. At 31 unlock panels may open, at 30 the next level is
		// chosen, and from 29 down to 0 the new track slides in.
		if (menu_id == 28)
		{
			slide_count--;
			if (slide_count == 60)
			{
				((GUITexture)challenge_butt[13].GetComponent(typeof(GUITexture))).enabled = true;
				stamp_sound.Play();
			}
			else if (slide_count == 59)
			{
				challenge_butt[13].localScale = new Vector3(0.35f, challenge_butt[13].localScale.y, challenge_butt[13].localScale.z);
				challenge_butt[13].localScale = new Vector3(challenge_butt[13].localScale.x, 0.35f, challenge_butt[13].localScale.z);
			}
			else if (slide_count == 58)
			{
				challenge_butt[13].localScale = new Vector3(0.3f, challenge_butt[13].localScale.y, challenge_butt[13].localScale.z);
				challenge_butt[13].localScale = new Vector3(challenge_butt[13].localScale.x, 0.3f, challenge_butt[13].localScale.z);
			}
			else if (slide_count == 31)
			{
				// A panel opens for any car or track whose threshold equals the new
				// ChallengePassed. Update then waits in state 29 or 30 until the panel is closed,
				// and counting resumes at 30. When both a car and a track match, the track's state
				// 30 is the one set last.
				i = 0;
				while (i < cars_unlock.Length)
				{
					if (cars_unlock[i] == ChallengePassed)
					{
						pos_sound.Play();
						ShowButts(unlockcar_butt, show: true);
						((GUITexture)unlockcar_butt[3].GetComponent(typeof(GUITexture))).texture = Cars_menu[i];
						menu_id = 29;
					}
					i++;
				}
				i = 0;
				while (i < tracks_unlock.Length)
				{
					if (tracks_unlock[i] == ChallengePassed)
					{
						pos_sound.Play();
						ShowButts(unlocktrk_butt, show: true);
						((GUITexture)unlocktrk_butt[3].GetComponent(typeof(GUITexture))).texture = Tracks_menu[i];
						menu_id = 30;
					}
					i++;
				}
			}
			else if (slide_count == 30)
			{
				// Finishing the last level leads to the credits, with the preview car restored,
				// instead of advancing to another level.
				if (ChallengePassed == challengelist.levels.Length)
				{
					menu_sound.Play();
					i = 0;
					while (i < dot_arr.Length)
					{
						UnityEngine.Object.Destroy(dot_arr[i].gameObject);
						i++;
					}
					ShowButts(challenge_butt, show: false);
					credits_butt[1].position = new Vector3(credits_butt[1].position.x, -0.8f, credits_butt[1].position.z);
					ShowButts(credits_butt, show: true);
					InstanCar(car_id);
					menu_id = 5;
				}
				else
				{
					((GUITexture)dot_arr[ChallengeLevel].GetComponent(typeof(GUITexture))).texture = dot_tex[2];
					// Marks the finished level as passed and advances to the next one, wrapping,
					// with its track image entering from x = 1.3.
					ChallengeLevel = CircleIndex(ChallengeLevel + 1, challengelist.levels.Length);
					((GUITexture)dot_arr[ChallengeLevel].GetComponent(typeof(GUITexture))).texture = dot_tex[1];
					((GUIText)challenge_butt[3].GetComponent(typeof(GUIText))).text = (ChallengeLevel + 1) + "/" + challengelist.levels.Length;
					((GUITexture)challenge_butt[7].GetComponent(typeof(GUITexture))).texture = Cars_menu[challengelist.levels[ChallengeLevel].car_id[0]];
					((GUIText)challenge_butt[9].GetComponent(typeof(GUIText))).text = challengelist.levels[ChallengeLevel].GameLaps.ToString();
					((GUITexture)challenge_butt[10].GetComponent(typeof(GUITexture))).texture = race_type[challengelist.levels[ChallengeLevel].game_type];
					if (ChallengeLevel < ChallengePassed)
					{
						((GUITexture)challenge_butt[13].GetComponent(typeof(GUITexture))).enabled = true;
					}
					else
					{
						((GUITexture)challenge_butt[13].GetComponent(typeof(GUITexture))).enabled = false;
					}
					track_inst = (Transform)UnityEngine.Object.Instantiate(track_butt[6], new Vector3(1.3f, 0.51f, 0f), Quaternion.identity);
					((GUITexture)track_inst.GetComponent(typeof(GUITexture))).texture = Tracks_menu[challengelist.levels[ChallengeLevel].track_id];
				}
			}
			else if (slide_count < 30)
			{
				// A slower slide over the last 30 frames, easing 20% of the remaining distance
				// each frame.
				track_inst.position = new Vector3(track_inst.position.x + 0.2f * (0.501f - track_inst.position.x), track_inst.position.y, track_inst.position.z);
				track_butt[6].position = new Vector3(track_butt[6].position.x + 0.2f * (-0.35f - track_butt[6].position.x), track_butt[6].position.y, track_butt[6].position.z);
			}
			// Ends the sequence: the image snaps to the centre, and the back, start and arrow
			// buttons that GoChallengePassed disabled are enabled again.
			if (slide_count == 0)
			{
				UnityEngine.Object.Destroy(track_inst.gameObject);
				((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu[challengelist.levels[ChallengeLevel].track_id];
				track_butt[6].position = new Vector3(0.501f, track_butt[6].position.y, track_butt[6].position.z);
				menu_sound.Play();
				menu_id = 2;
				if (menu_id == 2)
				{
					((GUITexture)challenge_butt[1].GetComponent(typeof(GUITexture))).enabled = true;
					((GUITexture)challenge_butt[2].GetComponent(typeof(GUITexture))).enabled = true;
					((GUITexture)challenge_butt[4].GetComponent(typeof(GUITexture))).enabled = true;
					((GUITexture)challenge_butt[5].GetComponent(typeof(GUITexture))).enabled = true;
				}
			}
			return;
		}
		// Closing an unlock panel enables the career buttons again and resumes the reward
		// countdown in state 28.
		if (menu_id == 29)
		{
			if ((Input.GetMouseButtonUp(0) && ButtRect(unlockcar_butt[1]).Contains(Input.mousePosition)) || Input.GetKeyUp(KeyCode.Escape))
			{
				menu_sound.Play();
				ShowButts(unlockcar_butt, show: false);
				((GUITexture)challenge_butt[1].GetComponent(typeof(GUITexture))).enabled = true;
				((GUITexture)challenge_butt[2].GetComponent(typeof(GUITexture))).enabled = true;
				((GUITexture)challenge_butt[4].GetComponent(typeof(GUITexture))).enabled = true;
				((GUITexture)challenge_butt[5].GetComponent(typeof(GUITexture))).enabled = true;
				menu_id = 28;
			}
			return;
		}
		if (menu_id == 30)
		{
			if ((Input.GetMouseButtonUp(0) && ButtRect(unlocktrk_butt[1]).Contains(Input.mousePosition)) || Input.GetKeyUp(KeyCode.Escape))
			{
				menu_sound.Play();
				ShowButts(unlocktrk_butt, show: false);
				((GUITexture)challenge_butt[1].GetComponent(typeof(GUITexture))).enabled = true;
				((GUITexture)challenge_butt[2].GetComponent(typeof(GUITexture))).enabled = true;
				((GUITexture)challenge_butt[4].GetComponent(typeof(GUITexture))).enabled = true;
				((GUITexture)challenge_butt[5].GetComponent(typeof(GUITexture))).enabled = true;
				menu_id = 28;
			}
			return;
		}
		// Options tab A: the control mode and its checkboxes.
		if (menu_id == 31)
		{
			if ((Input.GetMouseButtonUp(0) && ButtRect(options_buttA[1]).Contains(Input.mousePosition)) || Input.GetKeyUp(KeyCode.Escape))
			{
				menu_sound.Play();
				ShowButts(options_buttA, show: false);
				ShowButts(main_butt, show: true);
				InstanCar(car_id);
				// Leaving options from any tab saves every option value and restores the preview
				// car that was destroyed on entry.
				SaveOptions();
				menu_id = 0;
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(options_buttA[3]).Contains(Input.mousePosition))
			{
				((GUITexture)options_buttA[3].GetComponent(typeof(GUITexture))).texture = left_butt_tex[1];
				menu_sound.Play();
				// The control mode cycles through control_menu with wrapping, and the mode picture
				// and description follow it.
				ControlMode = CircleIndex(ControlMode - 1, control_menu.Length);
				((GUITexture)options_buttA[5].GetComponent(typeof(GUITexture))).texture = control_menu[ControlMode];
				((GUITexture)options_buttA[6].GetComponent(typeof(GUITexture))).texture = control_tex[ControlMode];
				if (ControlMode == 1)
				{
					((GUITexture)options_buttA[7].GetComponent(typeof(GUITexture))).texture = check_tex[1];
				}
				else
				{
					((GUITexture)options_buttA[7].GetComponent(typeof(GUITexture))).texture = check_tex[ControlAuto];
				}
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(options_buttA[4]).Contains(Input.mousePosition))
			{
				((GUITexture)options_buttA[4].GetComponent(typeof(GUITexture))).texture = right_butt_tex[1];
				menu_sound.Play();
				ControlMode = CircleIndex(ControlMode + 1, control_menu.Length);
				((GUITexture)options_buttA[5].GetComponent(typeof(GUITexture))).texture = control_menu[ControlMode];
				((GUITexture)options_buttA[6].GetComponent(typeof(GUITexture))).texture = control_tex[ControlMode];
				if (ControlMode == 1)
				{
					((GUITexture)options_buttA[7].GetComponent(typeof(GUITexture))).texture = check_tex[1];
				}
				else
				{
					((GUITexture)options_buttA[7].GetComponent(typeof(GUITexture))).texture = check_tex[ControlAuto];
				}
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(options_tab[1]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				((GUITexture)options_buttA[0].GetComponent(typeof(GUITexture))).texture = option_menu[1];
				ShowButts(options_buttA, show: false);
				ShowButts(options_buttB, show: true);
				menu_id = 32;
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(options_tab[2]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				((GUITexture)options_buttA[0].GetComponent(typeof(GUITexture))).texture = option_menu[2];
				ShowButts(options_buttA, show: false);
				ShowButts(options_buttC, show: true);
				menu_id = 33;
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(options_buttA[7]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				// Toggles ControlAuto. The checkbox is then shown ticked anyway when control mode
				// 1 is selected.
				if (ControlAuto != 0)
				{
					ControlAuto = 0;
					((GUITexture)options_buttA[7].GetComponent(typeof(GUITexture))).texture = check_tex[0];
				}
				else
				{
					ControlAuto = 1;
					((GUITexture)options_buttA[7].GetComponent(typeof(GUITexture))).texture = check_tex[1];
				}
				if (ControlMode == 1)
				{
					((GUITexture)options_buttA[7].GetComponent(typeof(GUITexture))).texture = check_tex[1];
				}
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(options_buttA[8]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				if (ControlHide != 0)
				{
					ControlHide = 0;
					((GUITexture)options_buttA[8].GetComponent(typeof(GUITexture))).texture = check_tex[0];
				}
				else
				{
					ControlHide = 1;
					((GUITexture)options_buttA[8].GetComponent(typeof(GUITexture))).texture = check_tex[1];
				}
			}
			else
			{
				((GUITexture)options_buttA[3].GetComponent(typeof(GUITexture))).texture = left_butt_tex[0];
				((GUITexture)options_buttA[4].GetComponent(typeof(GUITexture))).texture = right_butt_tex[0];
			}
			return;
		}
		// Options tab B: the camera mode, plus switching to the other tabs.
		if (menu_id == 32)
		{
			if ((Input.GetMouseButtonUp(0) && ButtRect(options_buttB[1]).Contains(Input.mousePosition)) || Input.GetKeyUp(KeyCode.Escape))
			{
				menu_sound.Play();
				ShowButts(options_buttB, show: false);
				ShowButts(main_butt, show: true);
				InstanCar(car_id);
				SaveOptions();
				menu_id = 0;
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(options_buttB[3]).Contains(Input.mousePosition))
			{
				((GUITexture)options_buttB[3].GetComponent(typeof(GUITexture))).texture = left_butt_tex[1];
				menu_sound.Play();
				CameraMode = CircleIndex(CameraMode - 1, camera_menu.Length);
				((GUITexture)options_buttB[2].GetComponent(typeof(GUITexture))).texture = camera_menu[CameraMode];
				((GUITexture)options_buttB[5].GetComponent(typeof(GUITexture))).texture = camera_tex[CameraMode];
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(options_buttB[4]).Contains(Input.mousePosition))
			{
				((GUITexture)options_buttB[4].GetComponent(typeof(GUITexture))).texture = right_butt_tex[1];
				menu_sound.Play();
				CameraMode = CircleIndex(CameraMode + 1, camera_menu.Length);
				((GUITexture)options_buttB[2].GetComponent(typeof(GUITexture))).texture = camera_menu[CameraMode];
				((GUITexture)options_buttB[5].GetComponent(typeof(GUITexture))).texture = camera_tex[CameraMode];
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(options_tab[0]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				((GUITexture)options_buttB[0].GetComponent(typeof(GUITexture))).texture = option_menu[0];
				ShowButts(options_buttB, show: false);
				ShowButts(options_buttA, show: true);
				IconBtnBR.SetActive(false);
				IconBtnTR.SetActive(false);
				menu_id = 31;
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(options_tab[2]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				((GUITexture)options_buttB[0].GetComponent(typeof(GUITexture))).texture = option_menu[2];
				ShowButts(options_buttB, show: false);
				ShowButts(options_buttC, show: true);
				menu_id = 33;
			}
			else
			{
				((GUITexture)options_buttB[3].GetComponent(typeof(GUITexture))).texture = left_butt_tex[0];
				((GUITexture)options_buttB[4].GetComponent(typeof(GUITexture))).texture = right_butt_tex[0];
			}
			return;
		}
		// Options tab C: the volume sliders and the IGM and RPM checkboxes.
		if (menu_id == 33)
		{
			if (Input.GetMouseButton(0) && ButtRect(options_buttC[3]).Contains(Input.mousePosition))
			{
				// Dragging a knob sets its x to the mouse position as a fraction of the screen,
				// clamped to centre ± 0.26. The volume becomes (x - centre + 0.26) / 0.52, which
				// is 0.5 at the centre, and it is applied to all four effect sources at once.
				options_buttC[3].position = new Vector3(Input.mousePosition.x / Screen.width, options_buttC[3].position.y, options_buttC[3].position.z);
				if (options_buttC[3].position.x > options_buttC[2].position.x + 0.26f)
				{
					options_buttC[3].position = new Vector3(options_buttC[2].position.x + 0.26f, options_buttC[3].position.y, options_buttC[3].position.z);
				}
				if (options_buttC[3].position.x < options_buttC[2].position.x - 0.26f)
				{
					options_buttC[3].position = new Vector3(options_buttC[2].position.x - 0.26f, options_buttC[3].position.y, options_buttC[3].position.z);
				}
				volume_sfx = (options_buttC[3].position.x - options_buttC[2].position.x + 0.26f) / 0.52f;
				menu_sound.volume = volume_sfx;
				pos_sound.volume = volume_sfx;
				neg_sound.volume = volume_sfx;
				stamp_sound.volume = volume_sfx;
			}
			if (Input.GetMouseButton(0) && ButtRect(options_buttC[4]).Contains(Input.mousePosition))
			{
				// The music knob uses the same clamp and formula, but applies only to menu_music.
				options_buttC[4].position = new Vector3(Input.mousePosition.x / Screen.width, options_buttC[4].position.y, options_buttC[4].position.z);
				if (options_buttC[4].position.x > options_buttC[2].position.x + 0.26f)
				{
					options_buttC[4].position = new Vector3(options_buttC[2].position.x + 0.26f, options_buttC[4].position.y, options_buttC[4].position.z);
				}
				if (options_buttC[4].position.x < options_buttC[2].position.x - 0.26f)
				{
					options_buttC[4].position = new Vector3(options_buttC[2].position.x - 0.26f, options_buttC[4].position.y, options_buttC[4].position.z);
				}
				volume_music = (options_buttC[4].position.x - options_buttC[2].position.x + 0.26f) / 0.52f;
				menu_music.volume = volume_music;
			}
			if ((Input.GetMouseButtonUp(0) && ButtRect(options_buttC[1]).Contains(Input.mousePosition)) || Input.GetKeyUp(KeyCode.Escape))
			{
				menu_sound.Play();
				ShowButts(options_buttC, show: false);
				ShowButts(main_butt, show: true);
				InstanCar(car_id);
				SaveOptions();
				menu_id = 0;
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(options_tab[0]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				((GUITexture)options_buttC[0].GetComponent(typeof(GUITexture))).texture = option_menu[0];
				ShowButts(options_buttC, show: false);
				ShowButts(options_buttA, show: true);
				menu_id = 31;
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(options_tab[1]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				((GUITexture)options_buttC[0].GetComponent(typeof(GUITexture))).texture = option_menu[1];
				ShowButts(options_buttC, show: false);
				ShowButts(options_buttB, show: true);
				menu_id = 32;
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(options_buttC[5]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				// IGM and RPM flip between 0 and 1, and the checkbox texture follows each value.
				if (IGM != 0)
				{
					IGM = 0;
					((GUITexture)options_buttC[5].GetComponent(typeof(GUITexture))).texture = check_tex[0];
				}
				else
				{
					IGM = 1;
					((GUITexture)options_buttC[5].GetComponent(typeof(GUITexture))).texture = check_tex[1];
				}
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(options_buttC[6]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				if (RPM != 0)
				{
					RPM = 0;
					((GUITexture)options_buttC[6].GetComponent(typeof(GUITexture))).texture = check_tex[0];
				}
				else
				{
					RPM = 1;
					((GUITexture)options_buttC[6].GetComponent(typeof(GUITexture))).texture = check_tex[1];
				}
			}
			return;
		}
		// Quit dialog. The bottom-right icon is hidden every frame. Cancel or Escape closes the
		// dialog and sends SetNoQuit to MenuManageSendObj, while confirm quits the application.
		if (menu_id == 4)
		{
			IconBtnBR.SetActive(false);
			if ((Input.GetMouseButtonUp(0) && ButtRect(quit_butt[2]).Contains(Input.mousePosition)) || Input.GetKeyUp(KeyCode.Escape))
			{
				menu_sound.Play();
				ShowButts(quit_butt, show: false);
				menu_id = 0;
				MenuManageSendObj.SendMessage("SetNoQuit");
			}
			else if (Input.GetMouseButtonUp(0) && ButtRect(quit_butt[1]).Contains(Input.mousePosition))
			{
				menu_sound.Play();
				Application.Quit();
			}
		}
		else if (menu_id == 5)
		{
			// The credits scroll up 0.0025 per frame from -0.8 to 2.2, which takes 1200 frames,
			// and then return to the main menu. A click on credits_butt[2] or Escape ends them
			// early.
			credits_butt[1].position = new Vector3(credits_butt[1].position.x, credits_butt[1].position.y + 0.0025f, credits_butt[1].position.z);
			if (credits_butt[1].position.y > 2.2f)
			{
				ShowButts(credits_butt, show: false);
				credits_butt[1].position = new Vector3(credits_butt[1].position.x, -0.8f, credits_butt[1].position.z);
				ShowButts(main_butt, show: true);
				menu_id = 0;
			}
			if ((Input.GetMouseButtonUp(0) && ButtRect(credits_butt[2]).Contains(Input.mousePosition)) || Input.GetKeyUp(KeyCode.Escape))
			{
				menu_sound.Play();
				ShowButts(credits_butt, show: false);
				credits_butt[1].position = new Vector3(credits_butt[1].position.x, -0.8f, credits_butt[1].position.z);
				ShowButts(main_butt, show: true);
				menu_id = 0;
			}
		}
	}

	/// <summary>
	/// Sets the menu font sizes relative to screen width; an 800-pixel-wide screen gives 25 for
	/// buttons and 20 for labels. The listed states draw nothing here. State 100 covers the screen
	/// with fadeTexture. States above 100 lose 100 once black_count is 0, and black_count drops by
	/// one on each call.
	/// </summary>
	public virtual void OnGUI()
	{
		GUI.skin.font = MenuFont;
		GUI.skin.button.fontSize = Screen.width / 32;
		GUI.skin.label.fontSize = Screen.width / 40;
		if (menu_id == 0 || menu_id == 1 || menu_id == 2 || menu_id == 3 || menu_id == 4 || menu_id == 11 || menu_id == 12 || menu_id == 13 || menu_id == 14 || menu_id == 15 || menu_id == 5 || menu_id == 13 || menu_id == 31 || menu_id == 32 || menu_id == 33)
		{
			return;
		}
		if (menu_id == 100)
		{
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), fadeTexture);
		}
		else if (menu_id > 100)
		{
			if (black_count == 0)
			{
				menu_id -= 100;
			}
			black_count--;
		}
	}

	/// <summary>
	/// Wraps an index by one period: with count 5, -1 gives 4 and 5 gives 0. Only one count is
	/// added or subtracted, so 10 with count 5 returns 5, which is still out of range.
	/// </summary>
	public virtual int CircleIndex(int index, int count)
	{
		if (index <= count - 1)
		{
			if (index >= 0)
			{
				return index;
			}
			return index + count;
		}
		return index - count;
	}

	/// <summary>
	/// Spawns a display copy of the car prefab at the origin, turned 140 degrees, with its Car and
	/// Controller disabled and its Rigidbody destroyed so it stays in place while Update spins it.
	/// Callers destroy the previous mycar first. The car name is sent to MenuManageSendObj only
	/// when menu_id is already 11 at the time of the call.
	/// </summary>
	public virtual void InstanCar(int CarIndex)
	{
		mycar = (Car)UnityEngine.Object.Instantiate(Cars[CarIndex], Vector3.zero, Quaternion.identity);
		mycar.transform.Rotate(Vector3.up * 140f, Space.World);
		mycar.Enabled = false;
		UnityEngine.Object.Destroy(mycar.GetComponent(typeof(Rigidbody)));
		CarCtrl = (Controller)mycar.GetComponent(typeof(Controller));
		CarCtrl.Enabled = false;
		if (menu_id == 11)
		{
			MenuManageSendObj.SendMessage("UpdateCarName", CarIndex);
		}
	}

	/// <summary>
	/// Converts a button transform into a rectangle in screen pixels for hit-testing against
	/// Input.mousePosition. localPosition gives the centre as a fraction of the screen, and the
	/// size on each axis is localScale times localEulerAngles. On an 800x480 screen, x 0.5 with
	/// scale x 0.2 and angle x 1 spans pixels 320 to 480. An angle of 0 gives zero width, which
	/// never contains the pointer.
	/// </summary>
	public virtual Rect ButtRect(Transform butt)
	{
		Rect result = default(Rect);
		result.Set(Screen.width * (butt.localPosition.x - 0.5f * butt.localScale.x * butt.localEulerAngles.x), Screen.height * (butt.localPosition.y - 0.5f * butt.localScale.y * butt.localEulerAngles.y), Screen.width * butt.localScale.x * butt.localEulerAngles.x, Screen.height * butt.localScale.y * butt.localEulerAngles.y);
		return result;
	}

	/// <summary>
	/// Shows or hides every GUITexture and GUIText on the given transforms, skipping any transform
	/// that lacks one of them. The transforms stay active, so hidden buttons still have a hit
	/// rectangle from ButtRect.
	/// </summary>
	public virtual void ShowButts(Transform[] butt_arr, bool show)
	{
		GUITexture texture = null;
		GUIText text = null;
		for (int i = 0; i < butt_arr.Length; i++)
		{
			texture = (GUITexture)butt_arr[i].GetComponent(typeof(GUITexture));
			if (texture != null)
			{
				texture.enabled = show;
			}
			text = (GUIText)butt_arr[i].GetComponent(typeof(GUIText));
			if (text != null)
			{
				text.enabled = show;
			}
		}
	}

	/// <summary>
	/// Stores each transform's x/y scale ratio in its z scale; for example, 0.2 by 0.1 gives z = 2.
	/// ButtScreenRatio reads that value back.
	/// </summary>
	public virtual void ButtRatio(Transform[] butt_arr)
	{
		for (int i = 0; i < butt_arr.Length; i++)
		{
			butt_arr[i].localScale = new Vector3(butt_arr[i].localScale.x, butt_arr[i].localScale.y, butt_arr[i].localScale.x / butt_arr[i].localScale.y);
		}
	}

	/// <summary>
	/// Recomputes the y scale from x, the ratio stored in z and a screen ratio, normalised against
	/// 800x480. For example, x 0.2, z 2 and ratio 1 give y = 0.2 / 2 * 1 / 800 * 480 = 0.06.
	/// </summary>
	public virtual void ButtScreenRatio(Transform[] butt_arr, float ratio)
	{
		for (int i = 0; i < butt_arr.Length; i++)
		{
			butt_arr[i].localScale = new Vector3(butt_arr[i].localScale.x, butt_arr[i].localScale.x / butt_arr[i].localScale.z * ratio / 800f * 480f, butt_arr[i].localScale.z);
		}
	}

	/// <summary>
	/// Writes a Challenge into the PlayerPrefs keys read by the race scene. Per-car keys carry the
	/// slot index as a suffix, and only CarCount slots are written, so slots above that keep
	/// whatever was stored before. The level's car arrays must hold at least CarCount entries.
	/// </summary>
	public virtual void SetLevel(Challenge level)
	{
		PlayerPrefs.SetInt("Game Type", level.game_type);
		PlayerPrefs.SetInt("Track ID", level.track_id);
		PlayerPrefs.SetInt("Game Laps", level.GameLaps);
		PlayerPrefs.SetInt("Car Count", level.CarCount);
		for (int i = 0; i < level.CarCount; i++)
		{
			PlayerPrefs.SetInt("Car ID" + i, level.car_id[i]);
			PlayerPrefs.SetFloat("Car Speed" + i, level.car_speed[i]);
			PlayerPrefs.SetInt("Car Grid" + i, level.car_grid[i]);
		}
		PlayerPrefs.SetFloat("Attack Time", level.attack_time);
	}

	/// <summary>
	/// Opens the career screen on the first level not yet passed, clamped to the last level once
	/// all are passed. It builds level dots spaced 0.03 apart at y 0.17, marks the passed ones and
	/// fills in the detail widgets. The preview car is destroyed here, so mycar must exist on
	/// entry.
	/// </summary>
	public virtual void GoChallenge()
	{
		PromoBtn.SetActive(false);
		IconBtnBR.SetActive(false);
		IconBtnTR.SetActive(false);
		int i;
		ChallengeLevel = ChallengePassed;
		if (ChallengeLevel > challengelist.levels.Length - 1)
		{
			ChallengeLevel = challengelist.levels.Length - 1;
		}
		ShowButts(main_butt, show: false);
		ShowButts(challenge_butt, show: true);
		UnityEngine.Object.Destroy(mycar.gameObject);
		dot_arr = new Transform[challengelist.levels.Length];
		i = 0;
		while (i < challengelist.levels.Length)
		{
			dot_arr[i] = (Transform)UnityEngine.Object.Instantiate(select_dot, new Vector3(0.5f - 0.015f * (challengelist.levels.Length - 1) + i * 0.03f, 0.17f, 0f), Quaternion.identity);
			if (i < ChallengePassed)
			{
				((GUITexture)dot_arr[i].GetComponent(typeof(GUITexture))).texture = dot_tex[2];
			}
			i++;
		}
		((GUITexture)dot_arr[ChallengeLevel].GetComponent(typeof(GUITexture))).texture = dot_tex[1];
		((GUIText)challenge_butt[3].GetComponent(typeof(GUIText))).text = (ChallengeLevel + 1) + "/" + challengelist.levels.Length;
		((GUITexture)challenge_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu[challengelist.levels[ChallengeLevel].track_id];
		((GUITexture)challenge_butt[7].GetComponent(typeof(GUITexture))).texture = Cars_menu[challengelist.levels[ChallengeLevel].car_id[0]];
		((GUIText)challenge_butt[9].GetComponent(typeof(GUIText))).text = challengelist.levels[ChallengeLevel].GameLaps.ToString();
		((GUITexture)challenge_butt[10].GetComponent(typeof(GUITexture))).texture = race_type[challengelist.levels[ChallengeLevel].game_type];
		((GUIText)challenge_butt[11].GetComponent(typeof(GUIText))).text = (ChallengePassed * 100 / challengelist.levels.Length).ToString();
		if (ChallengeLevel < ChallengePassed)
		{
			((GUITexture)challenge_butt[13].GetComponent(typeof(GUITexture))).enabled = true;
		}
		else
		{
			((GUITexture)challenge_butt[13].GetComponent(typeof(GUITexture))).enabled = false;
		}
		if (ChallengeLevel > ChallengePassed)
		{
			((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = true;
		}
		else
		{
			((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
		}
		menu_id = 2;
	}

	/// <summary>
	/// Shows the same career view, focused on the level just finished at index ChallengePassed - 1,
	/// so ChallengePassed must be at least 1. The back, start and arrow buttons, the stamp and the
	/// lock overlay are disabled for the 90-frame reward sequence in state 28, which enables them
	/// again at its end.
	/// </summary>
	public virtual void GoChallengePassed()
	{
		PromoBtn.SetActive(false);
		IconBtnBR.SetActive(false);
		IconBtnTR.SetActive(false);
		int i;
		ChallengeLevel = ChallengePassed - 1;
		if (ChallengeLevel > challengelist.levels.Length - 1)
		{
			ChallengeLevel = challengelist.levels.Length - 1;
		}
		ShowButts(main_butt, show: false);
		ShowButts(challenge_butt, show: true);
		((GUITexture)challenge_butt[1].GetComponent(typeof(GUITexture))).enabled = false;
		((GUITexture)challenge_butt[2].GetComponent(typeof(GUITexture))).enabled = false;
		((GUITexture)challenge_butt[4].GetComponent(typeof(GUITexture))).enabled = false;
		((GUITexture)challenge_butt[5].GetComponent(typeof(GUITexture))).enabled = false;
		UnityEngine.Object.Destroy(mycar.gameObject);
		dot_arr = new Transform[challengelist.levels.Length];
		i = 0;
		while (i < challengelist.levels.Length)
		{
			dot_arr[i] = (Transform)UnityEngine.Object.Instantiate(select_dot, new Vector3(0.5f - 0.015f * (challengelist.levels.Length - 1) + i * 0.03f, 0.17f, 0f), Quaternion.identity);
			if (i < ChallengePassed)
			{
				((GUITexture)dot_arr[i].GetComponent(typeof(GUITexture))).texture = dot_tex[2];
			}
			i++;
		}
		((GUITexture)dot_arr[ChallengeLevel].GetComponent(typeof(GUITexture))).texture = dot_tex[1];
		((GUIText)challenge_butt[3].GetComponent(typeof(GUIText))).text = (ChallengeLevel + 1) + "/" + challengelist.levels.Length;
		((GUITexture)challenge_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu[challengelist.levels[ChallengeLevel].track_id];
		((GUITexture)challenge_butt[7].GetComponent(typeof(GUITexture))).texture = Cars_menu[challengelist.levels[ChallengeLevel].car_id[0]];
		((GUIText)challenge_butt[9].GetComponent(typeof(GUIText))).text = challengelist.levels[ChallengeLevel].GameLaps.ToString();
		((GUITexture)challenge_butt[10].GetComponent(typeof(GUITexture))).texture = race_type[challengelist.levels[ChallengeLevel].game_type];
		((GUIText)challenge_butt[11].GetComponent(typeof(GUIText))).text = (ChallengePassed * 100 / challengelist.levels.Length).ToString();
		((GUITexture)challenge_butt[13].GetComponent(typeof(GUITexture))).enabled = false;
		((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
		slide_count = 90;
		menu_id = 28;
	}

	/// <summary>
	/// Writes every option field under the keys LoadOptions reads.
	/// </summary>
	public virtual void SaveOptions()
	{
		PlayerPrefs.SetInt("Control Mode", ControlMode);
		PlayerPrefs.SetInt("ControlAuto", ControlAuto);
		PlayerPrefs.SetInt("ControlHide", ControlHide);
		PlayerPrefs.SetInt("Camera Mode", CameraMode);
		PlayerPrefs.SetFloat("volume_sfx", volume_sfx);
		PlayerPrefs.SetFloat("volume_music", volume_music);
		PlayerPrefs.SetInt("IGM", IGM);
		PlayerPrefs.SetInt("RPM", RPM);
	}

	/// <summary>
	/// Overwrites a field only when its key exists, so the field initialisers act as defaults on a
	/// first run.
	/// </summary>
	public virtual void LoadOptions()
	{
		if (PlayerPrefs.HasKey("Control Mode"))
		{
			ControlMode = PlayerPrefs.GetInt("Control Mode");
		}
		if (PlayerPrefs.HasKey("ControlAuto"))
		{
			ControlAuto = PlayerPrefs.GetInt("ControlAuto");
		}
		if (PlayerPrefs.HasKey("ControlHide"))
		{
			ControlHide = PlayerPrefs.GetInt("ControlHide");
		}
		if (PlayerPrefs.HasKey("Camera Mode"))
		{
			CameraMode = PlayerPrefs.GetInt("Camera Mode");
		}
		if (PlayerPrefs.HasKey("volume_sfx"))
		{
			volume_sfx = PlayerPrefs.GetFloat("volume_sfx");
		}
		if (PlayerPrefs.HasKey("volume_music"))
		{
			volume_music = PlayerPrefs.GetFloat("volume_music");
		}
		if (PlayerPrefs.HasKey("IGM"))
		{
			IGM = PlayerPrefs.GetInt("IGM");
		}
		if (PlayerPrefs.HasKey("RPM"))
		{
			RPM = PlayerPrefs.GetInt("RPM");
		}
	}

	/// <summary>
	/// Requests a replay in scene 2, setting screenshot to 1 when capture is true. ChallengeLevel
	/// -1 and menu_id 100 are set as for a single race start, so the fade texture shows.
	/// </summary>
	public virtual void Replay(bool capture)
	{
		if (capture)
		{
			PlayerPrefs.SetInt("screenshot", 1);
		}
		else
		{
			PlayerPrefs.SetInt("screenshot", 0);
		}
		PlayerPrefs.SetInt("Replay", 1);
		PlayerPrefs.SetInt("ChallengeLevel", -1);
		Application.LoadLevel(2);
		menu_id = 100;
	}

	/// <summary>
	/// Hides the lock overlay when the current car is owned. It never shows the overlay, so callers
	/// that need it visible must enable it themselves.
	/// </summary>
	public virtual void UpdateBuyCar()
	{
		if (PlayerPrefs.GetInt("Cars" + car_id) == 1)
		{
			((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
		}
	}

	/// <summary>
	/// On the career screen, re-reads ChallengeStageOpened from PlayerPrefs, jumps to that stage,
	/// shows its details as unlocked and refreshes the remaining widgets through
	/// UnlockCareerFrontLevel. On the main, car or track screens it only refreshes the field.
	/// </summary>
	public virtual void UpdateCareer()
	{
		if (menu_id == 2)
		{
			((GUITexture)dot_arr[ChallengeLevel].GetComponent(typeof(GUITexture))).texture = dot_tex[0];
			if (ChallengeLevel < ChallengePassed)
			{
				((GUITexture)dot_arr[ChallengeLevel].GetComponent(typeof(GUITexture))).texture = dot_tex[2];
			}
			ChallengeStageOpened = PlayerPrefs.GetInt("ChallengeStageOpened");
			ChallengeLevel = ChallengeStageOpened;
			((GUITexture)challenge_butt[10].GetComponent(typeof(GUITexture))).enabled = true;
			((GUITexture)challenge_butt[14].GetComponent(typeof(GUITexture))).enabled = true;
			((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
			((GUIText)challenge_butt[9].GetComponent(typeof(GUIText))).text = challengelist.levels[ChallengeLevel].GameLaps.ToString();
			((GUITexture)challenge_butt[7].GetComponent(typeof(GUITexture))).enabled = true;
			((GUITexture)challenge_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu[challengelist.levels[ChallengeLevel].track_id];
			UnlockCareerFrontLevel();
		}
		else if (menu_id == 0 || menu_id == 11 || menu_id == 12)
		{
			ChallengeStageOpened = PlayerPrefs.GetInt("ChallengeStageOpened");
		}
	}

	/// <summary>
	/// Marks ChallengeLevel as the current dot and refreshes the counter, car, laps and type
	/// widgets. CircleIndex gets an index that has not been stepped, so it only maps a value equal
	/// to the level count back to 0. The pressed texture set on the left arrow is reset by the idle
	/// branch of state 2 on the next frame.
	/// </summary>
	public virtual void UnlockCareerFrontLevel()
	{
		((GUITexture)challenge_butt[4].GetComponent(typeof(GUITexture))).texture = left_butt_tex[1];
		menu_sound.Play();
		((GUITexture)dot_arr[ChallengeLevel].GetComponent(typeof(GUITexture))).texture = dot_tex[0];
		if (ChallengeLevel < ChallengePassed)
		{
			((GUITexture)dot_arr[ChallengeLevel].GetComponent(typeof(GUITexture))).texture = dot_tex[2];
		}
		ChallengeLevel = CircleIndex(ChallengeLevel, challengelist.levels.Length);
		((GUITexture)dot_arr[ChallengeLevel].GetComponent(typeof(GUITexture))).texture = dot_tex[1];
		((GUIText)challenge_butt[3].GetComponent(typeof(GUIText))).text = (ChallengeLevel + 1) + "/" + challengelist.levels.Length;
		((GUITexture)challenge_butt[7].GetComponent(typeof(GUITexture))).texture = Cars_menu[challengelist.levels[ChallengeLevel].car_id[0]];
		((GUIText)challenge_butt[9].GetComponent(typeof(GUIText))).text = challengelist.levels[ChallengeLevel].GameLaps.ToString();
		((GUITexture)challenge_butt[10].GetComponent(typeof(GUITexture))).texture = race_type[challengelist.levels[ChallengeLevel].game_type];
	}

	/// <summary>
	/// Refreshes ChallengeStageOpened. A stored value below ChallengePassed is raised to it in
	/// memory only, unless the stored value is 0. With no stored key, ChallengePassed + 1 is used
	/// and stored.
	/// </summary>
	public virtual void UpdateAll()
	{
		if (PlayerPrefs.HasKey("ChallengeStageOpened"))
		{
			ChallengeStageOpened = PlayerPrefs.GetInt("ChallengeStageOpened");
			if (ChallengeStageOpened < ChallengePassed && ChallengeStageOpened != 0)
			{
				ChallengeStageOpened = ChallengePassed;
			}
		}
		else
		{
			ChallengeStageOpened = ChallengePassed + 1;
			PlayerPrefs.SetInt("ChallengeStageOpened", ChallengeStageOpened);
		}
	}

	/// <summary>
	/// Re-reads SingleStageOpened and shows the current track as open. When track_id differs from
	/// the newly opened track, it moves there through UnlockSingleFrontLevel.
	/// </summary>
	public virtual void UpdateSingle()
	{
		menu_sound.Play();
		SingleStageOpened = PlayerPrefs.GetInt("SingleStageOpened");
		((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
		((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = GameLaps.ToString();
		((GUITexture)track_butt[6].GetComponent(typeof(GUITexture))).texture = Tracks_menu[track_id];
		((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = true;
		if (track_id != SingleStageOpened)
		{
			UnlockSingleFrontLevel();
		}
	}

	/// <summary>
	/// Moves the track selection to SingleStageOpened, wrapped into range, and starts the slide
	/// from the left just as state 16 does. When SingleStageOpened lies within the track count,
	/// track_id ends equal to it and the open branch applies.
	/// </summary>
	public virtual void UnlockSingleFrontLevel()
	{
		((GUITexture)dot_arr[track_id].GetComponent(typeof(GUITexture))).texture = dot_tex[0];
		((GUITexture)track_butt[4].GetComponent(typeof(GUITexture))).texture = left_butt_tex[1];
		((GUITexture)dot_arr[track_id].GetComponent(typeof(GUITexture))).texture = dot_tex[0];
		track_id = CircleIndex(SingleStageOpened, Tracks_menu.Length);
		((GUITexture)dot_arr[track_id].GetComponent(typeof(GUITexture))).texture = dot_tex[1];
		if (SingleStageOpened >= track_id)
		{
			((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = GameLaps.ToString();
			((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = true;
		}
		else
		{
			((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = string.Empty;
			((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = false;
		}
		track_inst = (Transform)UnityEngine.Object.Instantiate(track_butt[6], new Vector3(-0.3f, 0.51f, 0f), Quaternion.identity);
		slide_count = 10;
		menu_id = 16;
		if (SingleStageOpened >= track_id)
		{
			((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = false;
			((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = GameLaps.ToString();
			((GUITexture)track_inst.GetComponent(typeof(GUITexture))).texture = Tracks_menu[track_id];
			((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = true;
		}
		else
		{
			((GUITexture)challenge_butt[8].GetComponent(typeof(GUITexture))).enabled = true;
			((GUIText)track_butt[7].GetComponent(typeof(GUIText))).text = string.Empty;
			((GUITexture)track_inst.GetComponent(typeof(GUITexture))).texture = Tracks_menu_dark;
			((GUITexture)track_butt[9].GetComponent(typeof(GUITexture))).enabled = false;
		}
	}

	/// <summary>
	/// Lets other objects switch the state. id 4 also shows the quit dialog and hides the icon and
	/// promo buttons, and the id is logged before it is applied.
	/// </summary>
	public virtual void Set_menu_id(int id)
	{
		MonoBehaviour.print("ii " + id);
		if (id == 4)
		{
			ShowButts(quit_butt, show: true);
			IconBtnBR.SetActive(false);
			IconBtnTR.SetActive(false);
			PromoBtn.SetActive(false);
		}
		menu_id = id;
	}
}
