/*
 * Runs one race scene. Awake reads the level setup from PlayerPrefs, or from a saved replay file,
 * then spawns the track and one car per slot and links each car's Controller back to this object.
 * FixedUpdate records the player's input each physics step, or feeds recorded input back during
 * playback, and advances a GameState machine: 0 intro cameras, 1 countdown, 2 racing, 3 results,
 * 10 paused. Start parks a live race at 999 until SetGameState moves it to 0. SortPosition runs
 * every step to rank the cars and give each Controller the gaps to its neighbours. OnGUI handles
 * the timer, pause and result buttons and a full-screen fade; the scene load happens once the fade
 * has finished.
 */
using System;
using System.IO;

using UnityEngine;

[Serializable]
public class GameControl : MonoBehaviour {
    #region Inspector
    /// <summary>
    /// Receives the SendMessage calls that open and close the race panels and receive the game
    /// state. Each message names a method that some component on this object must have, or Unity
    /// logs an error.
    /// </summary>
    public GameObject RaceManageSendObj;
    #endregion
    //setup
    public GameControl() {
        // Unity applies serialized inspector values to public fields after the constructor runs,
        // so these assignments only act as defaults for fields not set in the scene. ReplayMax
        // also sets the size of the replay buffer allocated in Awake.
        this.ReplayMax = 36000;
        // A value of -1 means no scene load is pending; OnGUI only loads a scene when this is 0, 1
        // or 10 and the fade has finished.
        this.fadeWaitLevel = -1;
        this.CarCount = 1;
        // Awake overwrites this from PlayerPrefs; the result screens compare it with -1 and with
        // ChallengePassed.
        this.ChallengeLevel = -1;
        this.ControlMode = 1;
        this.ControlAuto = 1;
        this.ControlHide = 1;
        this.CameraMode = 1;
        this.volume_sfx = 0.9f;
        this.volume_music = 0.9f;
        this.IGM = 1;
        this.RPM = 1;
        
    }

    // data
    private CarControl[] replay;
    private CarControl replayDelta;
    /// <summary>
    /// Index of the next slot to write while recording, or the playback cursor during a replay.
    /// Start and ResetReplay reset it to 0.
    /// </summary>
    public int replay_i;
    /// <summary>
    /// Number of valid recorded steps. It is set from replay_i when the player finishes, or read
    /// from the file in LoadReplay. SaveReplay writes exactly this many entries.
    /// </summary>
    public int total_i;
    /// <summary>
    /// 0 for a live race and 1 for playback, read from the Replay PlayerPrefs key. Any other value
    /// takes neither branch in Awake.
    /// </summary>
    private int isReplay;
    /// <summary>
    /// Size of the replay buffer in physics steps. At a 50 Hz fixed step, 36000 steps cover 12
    /// minutes. After that, recording stops adding entries but the race goes on.
    /// </summary>
    public int ReplayMax;

    // screen fade texture
    public Texture2D fadeTexture;
    /// <summary>
    /// Overlay opacity, changed by OnGUI. Values above 1 are clamped when drawn, so Awake's start
    /// value of 2 keeps the screen fully black for about 15 OnGUI calls before the fade-in shows.
    /// </summary>
    public float fadeAlpha;
    /// <summary>
    /// 1 fades in (alpha falling), -1 fades out (alpha rising), 0 idle. A fade-out reaching 0 is
    /// the signal that lets OnGUI load the pending scene.
    /// </summary>
    public int fadeDir;
    /// <summary>
    /// Chooses the load that follows the fade-out: 0 loads scene 1, 1 reloads scene 2 as a live
    /// race, 10 saves the replay and reloads scene 2 as playback.
    /// </summary>
    public int fadeWaitLevel;

    // program control texture
    public Texture2D ReadyTexture;
    public Texture2D GoTexture;
    public Texture2D[] InfoTexture;
    
    // 自動截圖
    public int screenshot;

    // program control variables
    public int GameState; 

    // level info
    public int game_type; // 0: time attack, 1: race
    public int GameLaps;
    public int CarCount;
    public float attack_time;
    public int ChallengePassed;
    public int ChallengeLevel;
    public bool IsPassed;
    public int track_id;
    /// <summary>
    /// Prefab index into Cars for each car slot. Awake allocates it with four entries before the
    /// level data is read, so at most four cars can be set up.
    /// </summary>
    public int[] CarChoose;
    /// <summary>
    /// Per-slot factor applied to the prefab's TopSpeed and Acceleration, and passed to the
    /// Controller as AI_speed.
    /// </summary>
    public float[] car_speed;
    /// <summary>
    /// Awake turns this into the starting AI index through CircleIndex. A negative value also
    /// starts that car's lap counter at -1 instead of 0.
    /// </summary>
    public int[] car_grid; // > 0: normal driving order from grid 1, <-: reverse driving order from grid 1

    // car setup
    public Car[] Cars;
    private Car[] mycar;
    /// <summary>
    /// CarPos is indexed by car slot and holds that car's 1-based race position. PosCar is indexed
    /// by position (0 = leader) and holds the car slot. SortPosition rebuilds both every physics
    /// step.
    /// </summary>
    public int[] CarPos; // sorted AI according to driving positions
    public int[] PosCar; // CarPos arranged in a descending order

    // track setup
    public TrackControl[] Tracks;
    /// <summary>
    /// Instantiated copy of Tracks[track_id]. Its grids, cameras, AI mesh, map data and sounds are
    /// read from this copy, and ResetReplay destroys and recreates it.
    /// </summary>
    public TrackControl mytrack;
    public CameraControl GameCamera;
    /// <summary>
    /// Used to wrap starting AI indices and the neighbour gaps computed in SortPosition.
    /// </summary>
    private int AI_count; // = half of the vertex count of mytrack.AI_mesh

    /// <summary>
    /// Controller of each spawned car, at the same indices as mycar. Slot 0 is always the player.
    /// </summary>
    private Controller[] CarCtrl;

    // time parameters
    public float GameStartTime;
    private float realtime;
    /// <summary>
    /// Unscaled time between Update calls. It comes from realtimeSinceStartup, so it keeps counting
    /// while Time.timeScale is 0.
    /// </summary>
    private float deltatime;
    private float avgdelta; // display marked time after passing every track marker measured in avg frame times
    private float sumdelta; // display marked time after passing every track marker measured in avg frame times
    private int delta_i;
    private bool skip; // false : not display the marked time after passing every track marker measured in avg frame times

    public Transform GUI_steering;

    // trackcam variables
    public int trackcam_i;

    // display text from game objects: Car, TrackControil, PlayerManage, MenuManagement
    // in-game GUIText
    public GUIText GUI_pos;
    public GUIText GUI_laps;
    public GUIText GUI_best; // this lap time for time attack
    public GUIText GUI_last;
    public GUIText GUI_time;
    public GUIText GUI_target;
    // in-game GUITexture
    public GUITexture GUI_timeplate;
    public GUITexture GUI_attackplate;
    public GUITexture GUI_info;
    public GUITexture GUI_type;
    // display game mode with texture
    public Texture[] tex_type; // 1: time Attack 0: Race
    public GUITexture GUI_logo;
    public GUIText GUI_kmh;
    public GUITexture GUI_kmhtext;
    public GUITexture GUI_map;
    public SurfaceType[] Surf;
    public GUITexture[] GUI_dot; // dots on smallmap represent cars all cars; need to be the same with CarCount

    // steering wheel rotate
    public RotateGUI guis;

    // ready go sound
    public AudioSource ReadyGo;

    // result_time is array for display time of each racer in popup window
    // result_pos is array for display pos of each racer in popup window
    // result_name is array for display names of each racer in popup window
    // for TA mode only
    public Transform time_pref;
    public Transform text_pref;
    public Transform[] result_time;
    public Transform[] result_pos;
    public Transform[] result_name;
    /// <summary>
    /// In race results this array is indexed by car slot through PosCar; in time attack only
    /// entries 0 and 4 are used.
    /// </summary>
    public Texture2D[] name_tex; // 0: Player, 1: player 2~4:computer 4: attack
    public Texture2D[] pos_tex;

    // wrong way
    public bool IsWrongway;

    /// <summary>
    /// Result screen buttons. OnGUI reacts to clicks on entries 0 to 2, entry 4 is moved to the
    /// player's row, and entry 5 shows the outcome texture.
    /// </summary>
    public Transform[] result_butt;
    public Texture[] result_text;
    /// <summary>
    /// Pause buttons: entry 0 resumes, entry 1 restarts the race live, entry 2 goes to scene 1.
    /// </summary>
    public Transform[] pause_butt; // pause menu use button

    // control variable
    public AudioSource menu_sound;

    // option variables
    public Transform[] controls_tilt;
    public Transform[] controls_b1;
    public Transform[] controls_b2;
    public Transform[] controls_wheel; // steering wheel
    /// <summary>
    /// EnableHUD maps modes 0, 1 and 2 to controls_tilt, controls_b1 and controls_b2.
    /// </summary>
    public int ControlMode; // tilt/button/phone tilt
    public int ControlAuto; // auto accelerate/manual accelerate
    /// <summary>
    /// Touch controls are shown only when this is 0.
    /// </summary>
    public int ControlHide;
    public int CameraMode; // chase cam/trackcam
    public float volume_sfx;
    public float volume_music;
    /// <summary>
    /// BGM plays at race start only when IGM is nonzero in a live race, or when RPM is nonzero in a
    /// replay.
    /// </summary>
    public int IGM;
    public int RPM;

    public AudioSource BGM;
    /// <summary>
    /// Set by a mouse press seen while results are shown. A release left over from driving
    /// therefore cannot trigger a result button.
    /// </summary>
    private bool touch_clear;
    
    private int updatecount;
    /// <summary>
    /// Counts physics steps. It gives replay screenshots their sequential file numbers.
    /// </summary>
    private int fixedupdatecount;

    //regular game functions
    public void Awake() {
        
        // These are sized to four before GetLevel or LoadReplay fills them, because both read
        // CarCount entries into these arrays.
        CarChoose = new int[4];
        car_speed = new float[4];
        car_grid = new int[4]; // > 0: normal driving order from grid 1, <-: reverse driving order from grid 1
        replayDelta = new CarControl();
        // Holds references only. Entries are created as steps are recorded or loaded from the
        // file.
        replay = new CarControl[ReplayMax];

        // read game data
        isReplay = PlayerPrefs.GetInt("Replay");
        // A live race takes its setup from PlayerPrefs; a replay takes it from the replay file,
        // which also fills the input buffer.
        if (isReplay == 0) {
            this.GetLevel();
        } else if (isReplay == 1) {
            this.LoadReplay();
        }

        // Runs after the level data, so the volumes and the screenshot flag are set before the
        // audio setup and the first FixedUpdate.
        this.LoadOptions();

        // GUI init
        GUI_target.text = this.DisplayTime(attack_time);
        ChallengeLevel = PlayerPrefs.GetInt("ChallengeLevel");
        ChallengePassed = PlayerPrefs.GetInt("ChallengePassed");
        //setup game
        mycar = new Car[this.CarCount];
        CarCtrl = new Controller[this.CarCount];
        CarPos = new int[this.CarCount]; // sorted AI according to driving positions
        PosCar = new int[this.CarCount]; // CarPos arranged in a descending order

        // game_type indexes tex_type directly, so it must be 0 or 1.
        GUI_type.texture = tex_type[game_type];

        // The track prefab is placed at the origin and turned 180 degrees around Y. ResetReplay
        // repeats the same placement so replays line up with the recorded race.
        mytrack = (TrackControl) GameObject.Instantiate(Tracks[track_id], Vector3.zero, Quaternion.identity);
        mytrack.transform.Rotate(Vector3.up * 180);
        // Integer division: a mesh with 52 vertices gives 26 AI points.
        AI_count = mytrack.AI_mesh.vertexCount / 2; // CW:17,26 CCW:13,18

        
        RenderSettings.skybox = mytrack.SkyBox;
        GUI_map.texture = mytrack.Smallmap;
        BGM.clip = mytrack.BGM;
        BGM.volume = volume_music;
        ReadyGo.volume = volume_sfx;
        menu_sound.volume = volume_sfx;
        // Each environment sound keeps its authored level, scaled by the sfx option. For example,
        // 0.5 at a setting of 0.9 becomes 0.45.
        for (int i = 0; i < mytrack.Env_sounds.Length; i ++)
            mytrack.Env_sounds[i].volume = mytrack.Env_sounds[i].volume * volume_sfx;
        
        // read car, each car setup
        for (int i = 0; i < CarCount; i ++) {
            // Each car spawns on the grid transform with the same index, so the track needs at
            // least CarCount grids.
            mycar[i] = (Car) GameObject.Instantiate(Cars[CarChoose[i]], mytrack.Grids[i].position, mytrack.Grids[i].rotation);
            // With car_speed 1.1, a prefab TopSpeed of 200 becomes 220. The same factor scales
            // Acceleration.
            mycar[i].TopSpeed = mycar[i].TopSpeed * car_speed[i];
            mycar[i].Acceleration = mycar[i].Acceleration * car_speed[i];
            mycar[i].GCtrl = transform.GetComponent(typeof(GameControl)) as GameControl;
            // All cars start as non-player; slot 0 is flagged after the loop.
            mycar[i].PlayerCar = false;
            CarCtrl[i] = mycar[i].GetComponent(typeof(Controller)) as Controller;
            CarCtrl[i].AI_mesh = mytrack.AI_mesh;
            // Every car starts with ControlType 1. The player's car is switched below, once it is
            // known whether this is a replay.
            CarCtrl[i].ControlType = 1; // Replay:0 Player:1 PlayerReplay:2
            CarCtrl[i].GUI_steering = GUI_steering;
            CarCtrl[i].AI_speed = car_speed[i];
            // Only the sign of car_grid matters here: negative values start the lap count at -1,
            // zero or positive values at 0.
            if (car_grid[i] < 0) { // reverse driving order
                CarCtrl[i].laps = -1;
            } else {
                CarCtrl[i].laps = 0;
            }
            // Example with AI_count 26: car_grid -2 gives AI index 24, two points behind index 0,
            // and car_grid 3 stays 3.
            CarCtrl[i].AI_index = this.CircleIndex(car_grid[i], AI_count);
            CarCtrl[i].GCtrl = transform.GetComponent(typeof(GameControl)) as GameControl;
        }

        mycar[0].PlayerCar = true;

        // The chase camera follows the player's car, slot 0.
        this.GameCamera.target = mycar[0].transform;
        // timeScale is global and survives scene loads. Setting it here undoes a pause that led
        // straight to this scene.
        Time.timeScale = 1;

        // initialize for steering wheel
        guis = GUI_steering.GetComponent(typeof(RotateGUI)) as RotateGUI;
        guis.Show = false;

        if (isReplay == 0) {
            // A live race gives the player ControlType 0, whose input FixedUpdate records. A
            // replay uses 2, which FixedUpdate feeds from the buffer.
            CarCtrl[0].ControlType = 0;
            GameCamera.IsReplay = false;
        } else if (isReplay == 1) {
            CarCtrl[0].ControlType = 2;
            GameCamera.IsReplay = true;
        }
        // Starts a fade-in from alpha 2; see fadeAlpha for the timing.
        fadeDir = 1;
        fadeAlpha = 2;

    }

    public void Start() {
        GameState = 0;

        // The intro and countdown timers in FixedUpdate count from this value until the race start
        // resets it.
        GameStartTime = Time.fixedTime;

        replay_i = 0;

        // assign camera to show the whole track from the airplain
        this.GameCamera.TrackCam = this.mytrack.TrackCams[0];
        
        realtime = Time.realtimeSinceStartup;

        GUI_laps.text = (CarCtrl[0].Player_laps + 1) + "/" + GameLaps;

        // Fills CarPos before the position text below reads it.
        SortPosition();

        GUI_pos.text = CarPos[0] + "/" + CarCount;

        // picture in picture
        GameCamera.IsStart = true;
        GameCamera.trackcam_i = 0;
        // Start camera 0 shows during the first two seconds of the intro.
        GameCamera.TrackCam = mytrack.StartCams[0];
        
        // A replay begins its intro at once, because GameState stays 0. A live race parks at 999,
        // where FixedUpdate and OnGUI do nothing state-specific, until SetGameState moves it to 0.
        if (isReplay == 1) {
            RaceManageSendObj.SendMessage("OpenCommandedPanel", true);
            RaceManageSendObj.SendMessage("CloseRaceCarUnlockedPanel");
        } else {
            RaceManageSendObj.SendMessage("CloseCommandedPanel", true);
            GameState = 999;
            // The panel gets the argument "0" when GameModeType is 1 and "2" otherwise; the same
            // choice repeats in the results state.
            if(PlayerPrefs.GetInt("GameModeType") == 1){
                RaceManageSendObj.SendMessage("OpenRaceCarUnlockedPanel", "0");
            }else{
                RaceManageSendObj.SendMessage("OpenRaceCarUnlockedPanel", "2");
            }
        }
    }

    /// <summary>
    /// Moves the game to the intro state from any state except results (3). The intro timers still
    /// measure from the GameStartTime set in Start, not from this call.
    /// </summary>
    public virtual void SetGameState() {
        if (this.GameState != 3) {
            this.GameState = 0;
        }
    }

    /// <summary>
    /// Only measures unscaled frame time; all race logic runs in FixedUpdate and OnGUI.
    /// </summary>
    public void Update() {
        updatecount++;
        deltatime = Time.realtimeSinceStartup - realtime;
        realtime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// One physics step: an optional replay screenshot, the speed readout, the position sort,
    /// replay recording or playback, then the GameState machine. Unity does not call this while
    /// timeScale is 0, which is how the pause state freezes the race.
    /// </summary>
    public void FixedUpdate() {
        fixedupdatecount++;
        
        if(screenshot == 1 && isReplay == 1){
            // For step 42 the file is Screenshot00042.png in the persistent data folder.
            string filename = Application.persistentDataPath + "/Screenshot" + string.Format("{0:D5}", fixedupdatecount) + ".png";
            Application.CaptureScreenshot(filename);
        }
        
        this.GUI_kmh.text = this.mycar[0].kmh.ToString();

        // Sorting every step keeps positions and neighbour gaps current for the Controllers and
        // the HUD.
        SortPosition();

        // read player input from this frame and save it, write it to file when race finished
        // since fixedupdate is the physical FPS, write replay file with loop is not tolerated
        // 1st Person View of camera in Replay does not work correctly because of the framework of the program

        if (CarCtrl[0].ControlType == 0) {
            // Once ReplayMax steps are stored, further input is not recorded.
            if (replay_i < ReplayMax) {
                // A new object is made for each step, and its values are copied from the
                // Controller's current input. Later changes to the Controller's replayDelta
                // therefore do not alter stored steps.
                replay[replay_i] = new CarControl();
                replay[replay_i].steer = CarCtrl[0].replayDelta.steer;
                replay[replay_i].throttle = CarCtrl[0].replayDelta.throttle;
                replay[replay_i].handbrake = CarCtrl[0].replayDelta.handbrake;
                replay[replay_i].stop = CarCtrl[0].replayDelta.stop;
                replay[replay_i].reset = CarCtrl[0].replayDelta.reset;
                replay_i++;
            } 
        } else if (CarCtrl[0].ControlType == 2) {
            // Playback gives the Controller the entry one ahead of the cursor, then moves the
            // cursor on.
            CarCtrl[0].replayDelta = replay[replay_i+1];
            replay_i++;
            // When the recorded steps are used up, or the cursor nears the end of the buffer, the
            // player's car switches to ControlType 1, the type the other cars use.
            if (replay_i > total_i - 1) CarCtrl[0].ControlType = 1;
            if (replay_i > ReplayMax - 2) CarCtrl[0].ControlType = 1;
        }

        // do GameStat, avoid start by loop and spend too much time for switching among control modes
        if (this.GameState == 0) {
            // From 0 to 2 seconds, start camera 0 stays on. After 2 seconds, start camera 1 is
            // used and placed again every step: 5 units ahead of the player's car, 3 to its left
            // and 2 up. It copies the car's rotation, then turns 145 degrees about Y and 5 degrees
            // about X to face back toward the car.
            if (Time.fixedTime - GameStartTime <= 2) {
                // nothing
            } else {
                this.GameCamera.trackcam_i = 1;
                this.GameCamera.TrackCam = mytrack.StartCams[1];
                
                // trackcam setup
                this.GameCamera.TrackCam.trans.position = mycar[0].transform.position + 5 * mycar[0].transform.forward - 3 * mycar[0].transform.right + 2 * Vector3.up;
                this.GameCamera.TrackCam.trans.rotation = mycar[0].transform.rotation;
                this.GameCamera.TrackCam.trans.Rotate(5, 145, 0);
                this.GUI_type.enabled = true;
            } 
            
            // After 4 seconds the game enters state 1: the ready sound plays, the normal track
            // cameras take over, and a live race shows its HUD.
            if (Time.fixedTime - GameStartTime <= 4) {
                // with 3,2,1,go texture
            } else {
                GameState = 1; // begin race
                this.GUI_type.enabled = false;
                if (isReplay == 1) this.GUI_logo.enabled = true;
                ReadyGo.Play();
                this.GameCamera.IsStart = false;
                this.GameCamera.trackcam_i = 0;
                this.GameCamera.TrackCam = mytrack.TrackCams[0];
                // Replays keep the HUD hidden and show the logo instead.
                if (isReplay != 1) this.EnableHUD();
            }  
        } else if (this.GameState == 1) {
            RaceManageSendObj.SendMessage("SetisOpenRaceCarFalse");
            this.GUI_info.enabled = true;
            this.SwitchCamera();
            // State 1 lasts until 5 seconds after GameStartTime. Then all Controllers enter state
            // 2 together, with the same lap start time.
            if (Time.fixedTime - GameStartTime <= 5) {
                // with go texture

            } else {
                GameState = 2; // raing
           
                GUI_info.texture = GoTexture;
                this.GameCamera.IsStart = false;

                for (int i = 0; i < CarCount; i++) {
                    CarCtrl[i].GameState = 2;
                    CarCtrl[i].LapStartTime = Time.fixedTime; // put this here to avoid lapping time when starting again
                }
                // The race clock restarts here. OnGUI's time-attack timer and the one-second
                // display of the Go texture in state 2 both measure from this value.
                GameStartTime = Time.fixedTime;
                // Music is controlled by IGM in a live race and by RPM in a replay.
                if (isReplay == 0 && IGM != 0) {
                    BGM.Play();
                } else if (isReplay != 0 && RPM != 0) {
                    BGM.Play();
                }
            }
        } else if (this.GameState == 2) {
            // visual cue for driving wrong way
            if (IsWrongway) {
                // The wrong-way texture takes precedence. Otherwise the Go texture set at race
                // start stays on for one second after the start.
                GUI_info.texture = InfoTexture[0];
                GUI_info.enabled = true;
            } else if (Time.fixedTime - GameStartTime <= 1) {
                
            } else {
                GUI_info.enabled = false;
            }
            
            // The track camera is chosen again every step while racing.
            this.SwitchCamera();

            // display smallmap and dots representing cars
            for (int i = 0; i < CarCount; i++) {
                // Maps world X and Z onto the minimap. Example: with MapOffset (100, 50) and
                // MapScale 400, a car at x 300, z 250 gets a dot at (0.5, 0.5).
                float dot_x = (mycar[i].transform.position.x - mytrack.MapOffset.x) / mytrack.MapScale;
                Vector3 dot_pos = GUI_dot[i].transform.localPosition;
                dot_pos.x = dot_x;
                GUI_dot[i].transform.localPosition = dot_pos;
                float dot_y = (mycar[i].transform.position.z - mytrack.MapOffset.y) / mytrack.MapScale;
                dot_pos = GUI_dot[i].transform.localPosition;
                dot_pos.y = dot_y;
                GUI_dot[i].transform.localPosition = dot_pos;
            }

            // display record of game
            if (CarCtrl[0].BestTime != 0)
                GUI_best.text = this.DisplayTime(CarCtrl[0].BestTime);
            // A zero time means no lap has been completed yet, so the previous text stays in
            // place.
            if (CarCtrl[0].LastTime != 0)
                GUI_last.text = this.DisplayTime(CarCtrl[0].LastTime);

            // Player_laps counts from zero, so the first lap shows as 1/GameLaps.
            GUI_laps.text = (CarCtrl[0].Player_laps + 1) + "/" + GameLaps;

            // The finish check uses laps, not Player_laps. Because it switches to state 3, this
            // block runs only once.
            if (CarCtrl[0].laps == GameLaps) { // Race has finished

                this.GameState = 3;

                this.GUI_info.enabled = false;
                this.GUI_logo.enabled = false;

                this.GameCamera.IsReplay = true;
                // Cleared so that a new mouse press is needed before any result button can react.
                this.touch_clear = false;

                this.DisableHUD();

                this.ShowButts(result_butt, true);

                if (game_type == 0) { // Time Attack: only display your record

                    // Two rows: the player's result and the target time. Whichever of the two is
                    // faster goes on top.
                    result_time = new Transform[2];
                    result_pos = new Transform[2];
                    result_name = new Transform[2];
                    for (int i = 0; i < 2; i++) {
                        // Each row sits 0.08 of the screen height below the previous one, in
                        // viewport coordinates.
                        result_time[i] = Instantiate(time_pref, new Vector3(0.53f, 0.61f - i * 0.08f, 1), Quaternion.identity) as Transform;
                        result_pos[i] = Instantiate(text_pref, new Vector3(0.28f, 0.614f - i * 0.08f, 1), Quaternion.identity) as Transform;
                        result_name[i] = Instantiate(text_pref, new Vector3(0.43f, 0.614f - i * 0.08f, 1), Quaternion.identity) as Transform;
                        (result_pos[i].GetComponent(typeof(GUITexture)) as GUITexture).texture = pos_tex[i + 1];
                    }
                    // The player succeeds when TotalTime does not exceed the target, so a tie
                    // counts as a pass.
                    if (CarCtrl[0].TotalTime <= attack_time) { // success
                        (result_butt[5].GetComponent(typeof(GUITexture))as GUITexture).texture = result_text[5];
                        // Progress advances only when this is the newest unlocked challenge, so
                        // repeating an earlier level leaves ChallengePassed unchanged. The new
                        // value is saved to PlayerPrefs only when leaving from the results screen.
                        if (ChallengeLevel == ChallengePassed) {
                            IsPassed = true;
                            PlayerPrefs.SetInt("IsPassed", 1);
                            ChallengePassed++;
                        }
                        // Button 4 marks the player's row: y 0.616 is row 0 and 0.536 is row 1.
                        Vector3 butt_pos = result_butt[4].position;
                        butt_pos.y = 0.616f;
                        result_butt[4].position = butt_pos;
                        (result_name[0].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[0];
                        (result_time[0].GetComponent(typeof(GUIText)) as GUIText).text = DisplayTime(CarCtrl[0].BestTime) + "  " + DisplayTime(CarCtrl[0].TotalTime);
                        (result_name[1].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[4];
                        (result_time[1].GetComponent(typeof(GUIText)) as GUIText).text = "$$:$$.$$" + "  " + DisplayTime(attack_time);
                    } else { // failure
                        (result_butt[5].GetComponent(typeof(GUITexture)) as GUITexture).texture = result_text[0];
                        Vector3 butt_pos = result_butt[4].position;
                        butt_pos.y = 0.536f;
                        result_butt[4].position = butt_pos;
                        (result_name[1].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[0];
                        (result_time[1].GetComponent(typeof(GUIText)) as GUIText).text = DisplayTime(CarCtrl[0].BestTime) + "  " + DisplayTime(CarCtrl[0].TotalTime);
                        (result_name[0].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[4];
                        (result_time[0].GetComponent(typeof(GUIText)) as GUIText).text = "$$:$$.$$" + "  " + DisplayTime(attack_time);
                    }
                } else if (game_type == 1) { // Race : display all car behind your car

                    // one button
                    if (PosCar[0] == 0) {
                        // This branch runs when PosCar[0] is 0, meaning the player ranks first. A
                        // win shows texture 5 in a challenge and texture 1 in a free race. A loss
                        // shows texture 0 in a challenge, or in a free race the texture for 2nd,
                        // 3rd or 4th place.
                        if (ChallengeLevel > -1)
                            (result_butt[5].GetComponent(typeof(GUITexture)) as GUITexture).texture = result_text[5];
                        else
                            (result_butt[5].GetComponent(typeof(GUITexture)) as GUITexture).texture = result_text[1];
                        if (ChallengeLevel == ChallengePassed) {
                            IsPassed = true;
                            PlayerPrefs.SetInt("IsPassed", 1);
                            ChallengePassed++;
                        }
                    } else {
                        if (ChallengeLevel > -1)
                            (result_butt[5].GetComponent(typeof(GUITexture)) as GUITexture).texture = result_text[0];
                        else {
                            if (CarPos[0] == 2) (result_butt[5].GetComponent(typeof(GUITexture)) as GUITexture).texture = result_text[2];
                            else if (CarPos[0] == 3) (result_butt[5].GetComponent(typeof(GUITexture)) as GUITexture).texture = result_text[3];
                            else if (CarPos[0] == 4) (result_butt[5].GetComponent(typeof(GUITexture)) as GUITexture).texture = result_text[4];
                        }
                    }

                    // dynamically adjust height of 1 butt
                    result_time = new Transform[CarCount];
                    result_pos = new Transform[CarCount];
                    result_name = new Transform[CarCount];
                    Vector3 butt_pos = result_butt[4].position;
                    // Example: finishing 3rd gives y = 0.616 - 2 * 0.08 = 0.456, the third row.
                    butt_pos.y = 0.616f - (CarPos[0] - 1) * 0.08f;
                    result_butt[4].position = butt_pos;
                    // Rows are laid out in position order, while name textures and times are
                    // looked up by car slot through PosCar.
                    for (int i = 0; i < CarCount; i++) {
                        result_time[i] = Instantiate(time_pref, new Vector3(0.53f, 0.61f - i * 0.08f, 1), Quaternion.identity) as Transform;
                        result_pos[i] = Instantiate(text_pref, new Vector3(0.28f, 0.614f - i * 0.08f, 1), Quaternion.identity) as Transform;
                        result_name[i] = Instantiate(text_pref, new Vector3(0.43f, 0.614f - i * 0.08f, 1), Quaternion.identity) as Transform;
                        (result_name[i].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[PosCar[i]];
                        // Only cars whose Controller has reached state 3 show times and a place;
                        // the others show placeholders until they finish.
                        if (CarCtrl[PosCar[i]].GameState == 3) {
                            (result_time[i].GetComponent(typeof(GUIText)) as GUIText).text = DisplayTime(CarCtrl[PosCar[i]].BestTime) + "  " + DisplayTime(CarCtrl[PosCar[i]].TotalTime);
                            (result_pos[i].GetComponent(typeof(GUITexture)) as GUITexture).texture = pos_tex[i + 1];
                        } else {
                            (result_time[i].GetComponent(typeof(GUIText)) as GUIText).text = "$$:$$.$$" + "  " + "$$:$$.$$";
                            (result_pos[i].GetComponent(typeof(GUITexture)) as GUITexture).texture = pos_tex[0];
                        }
                    }
                }
                // Fixes the recorded length at the finish, so SaveReplay writes only the race
                // itself.
                total_i = replay_i;
            }
       } else if (this.GameState == 3) {
            // While results are shown, the panel message is sent again and the rows are rewritten
            // every step. Cars that finish later thus get their time and place.
            if(PlayerPrefs.GetInt("GameModeType") == 1){
                RaceManageSendObj.SendMessage("OpenRaceCarUnlockedPanel", "0");
            }else{
                 RaceManageSendObj.SendMessage("OpenRaceCarUnlockedPanel", "2");
            }
            // Repeats the time-attack layout from the finish block, because the result rows
            // already exist.
            if (game_type == 0) {
                if (CarCtrl[0].TotalTime <= attack_time) {
                    Vector3 butt_pos = result_butt[4].position;
                    butt_pos.y = 0.616f;
                    result_butt[4].position = butt_pos;
                    (result_name[0].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[0];
                    (result_time[0].GetComponent(typeof(GUIText)) as GUIText).text = DisplayTime(CarCtrl[0].BestTime) + "  " + DisplayTime(CarCtrl[0].TotalTime);
                    (result_name[1].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[4];
                    (result_time[1].GetComponent(typeof(GUIText)) as GUIText).text = "$$:$$.$$" + "  " + DisplayTime(attack_time);
                } else {
                    Vector3 butt_pos = result_butt[4].position;
                    butt_pos.y = 0.536f;
                    result_butt[4].position = butt_pos;
                    (result_name[1].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[0];
                    (result_time[1].GetComponent(typeof(GUIText)) as GUIText).text = DisplayTime(CarCtrl[0].BestTime) + "  " + DisplayTime(CarCtrl[0].TotalTime);
                    (result_name[0].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[4];
                    (result_time[0].GetComponent(typeof(GUIText)) as GUIText).text = "$$:$$.$$" + "  " + DisplayTime(attack_time);
                }
            } else if (game_type == 1) {
                // The player's marker follows CarPos[0], which can change as cars behind finish.
                Vector3 butt_pos = result_butt[4].position;
                butt_pos.y = 0.616f - (CarPos[0] - 1) * 0.08f;
                result_butt[4].position = butt_pos;
                for (int i = 0; i < CarCount; i++) {
                    (result_name[i].GetComponent(typeof(GUITexture)) as GUITexture).texture = name_tex[PosCar[i]];
                    if (CarCtrl[PosCar[i]].GameState == 3) {
                        (result_time[i].GetComponent(typeof(GUIText)) as GUIText).text = DisplayTime(CarCtrl[PosCar[i]].BestTime) + "  " + DisplayTime(CarCtrl[PosCar[i]].TotalTime);
                        (result_pos[i].GetComponent(typeof(GUITexture)) as GUITexture).texture = pos_tex[i + 1];
                    } else {
                        (result_time[i].GetComponent(typeof(GUIText)) as GUIText).text = "$$:$$.$$" + "  " + "$$:$$.$$";
                        (result_pos[i].GetComponent(typeof(GUITexture)) as GUITexture).texture = pos_tex[0];
                    }
                }
            }
            // Track cameras keep following the player while the results are shown.
            SwitchCamera();
        }
    }

    /// <summary>
    /// Unity calls this for GUI events, possibly several times per frame and also while
    /// Time.timeScale is 0. That is why pausing, the result and pause buttons, and the fade are
    /// handled here.
    /// </summary>
    public virtual void OnGUI() {
        GUI_pos.text = CarPos[0] + "/" + CarCount;

        if (this.GameState == 2) {
            if (this.game_type == 0) {
                // Time attack shows the total time since the race start; race mode shows the
                // current lap time from the player's Controller.
                GUI_time.text = this.DisplayTime(Time.fixedTime - GameStartTime);
            } else if (this.game_type == 1) {
                GUI_time.text = this.DisplayTime(Time.fixedTime - CarCtrl[0].LapStartTime);
            }

            // Escape pauses the race. timeScale 0 stops FixedUpdate, and the early return skips
            // the fade drawing for this call.
            if (Input.GetKeyUp(KeyCode.Escape)) {
                menu_sound.Play();
                ShowButts(pause_butt, true);
                GameState = 10;
                Time.timeScale = 0;
                return;
            }

        } else if (this.GameState == 3) {
            if(PlayerPrefs.GetInt("GameModeType") == 1){
                RaceManageSendObj.SendMessage("OpenRaceCarUnlockedPanel", "0");
            }else{
                 RaceManageSendObj.SendMessage("OpenRaceCarUnlockedPanel", "2");
            }
            // Only a press seen in this state arms the buttons for the release that follows.
            if (Input.GetMouseButtonDown(0)) {
                touch_clear = true;
            }
            if (Input.GetMouseButtonUp(0) && touch_clear) {
                // Each result button starts a fade-out and sets which scene load follows. The load
                // itself happens on a later call, once fadeDir has returned to 0.
                if (ButtRect(result_butt[0]).Contains(Input.mousePosition)) { // challenge
                    menu_sound.Play();
                    fadeDir = -1;
                    fadeAlpha = 0;
                    fadeWaitLevel = 1;
                    RaceManageSendObj.SendMessage("CloseRaceCarUnlockedPanel");
                } else if (ButtRect(result_butt[1]).Contains(Input.mousePosition)) { // replay
                    menu_sound.Play();
                    fadeDir = -1;
                    fadeAlpha = 0;
                    fadeWaitLevel = 10;
                    RaceManageSendObj.SendMessage("CloseRaceCarUnlockedPanel");
                } else if (ButtRect(result_butt[2]).Contains(Input.mousePosition)) { // main menu
                    menu_sound.Play();
                    fadeDir = -1;
                    fadeAlpha = 0;
                    fadeWaitLevel = 0;
                    RaceManageSendObj.SendMessage("CloseRaceCarUnlockedPanel");
                }
            }
            // fadeWaitLevel 0 saves progress and loads scene 1. It tells that scene, through
            // awake_id, whether the player came from a challenge (2) or not (0).
            if (fadeWaitLevel == 0 && fadeDir == 0) {
                PlayerPrefs.SetInt("ChallengePassed", ChallengePassed);
                if (ChallengeLevel > -1) PlayerPrefs.SetInt("awake_id", 2);
                else PlayerPrefs.SetInt("awake_id", 0);
                Application.LoadLevel(1);
            } else if (fadeWaitLevel == 1 && fadeDir == 0) {
                // Saves progress and reloads the race scene as a live race.
                PlayerPrefs.SetInt("ChallengePassed", ChallengePassed);
                PlayerPrefs.SetInt("Replay", 0);
                Application.LoadLevel(2);
            } else if (fadeWaitLevel == 10 && fadeDir == 0) {
                // The buffer must be written before the reload, because the new scene's Awake
                // reads it back through LoadReplay when Replay is 1. Screenshots are switched off
                // for that replay.
                this.SaveReplay();
                PlayerPrefs.SetInt("ChallengePassed", ChallengePassed);
                PlayerPrefs.SetInt("Replay", 1);
                PlayerPrefs.SetInt("screenshot", 0);
                Application.LoadLevel(2);
            }
        } else if (this.GameState == 10) {
            // Sent on every OnGUI call while paused.
            RaceManageSendObj.SendMessage("OpenCommandedPanel", false);
            // Unlike the result buttons, pause buttons react to any mouse release, with no earlier
            // press needed.
            if (Input.GetMouseButtonUp(0)) {
                if (ButtRect(pause_butt[0]).Contains(Input.mousePosition)) { // resume
                    menu_sound.Play();
                    // Restoring time first lets FixedUpdate resume on the next physics step.
                    Time.timeScale = 1;
                    ShowButts(pause_butt, false);
                    GameState = 2;
                    RaceManageSendObj.SendMessage("CloseCommandedPanel", true);
                } else if (ButtRect(pause_butt[1]).Contains(Input.mousePosition)) { // replay
                    menu_sound.Play();
                    fadeDir = -1;
                    fadeAlpha = 0;
                    fadeWaitLevel = 1;
                    RaceManageSendObj.SendMessage("CloseCommandedPanel", false);
                } else if (ButtRect(pause_butt[2]).Contains(Input.mousePosition)) { // main menu
                    menu_sound.Play();
                    fadeDir = -1;
                    fadeAlpha = 0;
                    fadeWaitLevel = 0;
                    RaceManageSendObj.SendMessage("CloseCommandedPanel", false);
                }
            }
            // Leaving from the pause menu does not write ChallengePassed, unlike leaving from the
            // results screen.
            if (fadeWaitLevel == 0 && fadeDir == 0) {
                if (ChallengeLevel > -1) PlayerPrefs.SetInt("awake_id", 2);
                else PlayerPrefs.SetInt("awake_id", 0);
                Application.LoadLevel(1);
            } else if (fadeWaitLevel == 1 && fadeDir == 0) {
                PlayerPrefs.SetInt("Replay", 0);
                Application.LoadLevel(2);
            }
        }

        // Fade-in: alpha falls by 0.067 per call. Starting from Awake's value of 2, the overlay
        // stays opaque for about 15 calls, then clears over about 15 more, and fadeDir becomes 0.
        if (fadeDir == 1 && fadeAlpha > 0) {
            fadeAlpha = fadeAlpha - 0.067f;
            // GUI.color is shared GUI state and only its alpha is changed. Depth -1000 draws the
            // overlay in front of other OnGUI output.
            Color tempColor = GUI.color;
            tempColor.a = Mathf.Clamp01(fadeAlpha);
            GUI.color = tempColor;
            GUI.depth = -1000;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), this.fadeTexture);
            if (fadeAlpha <= 0) {
                fadeAlpha = 0;
                fadeDir = 0;
            }
        } else if (fadeDir == -1 && fadeAlpha < 1) {
            // A fade-out from 0 reaches 1 after 15 calls (15 * 0.067 = 1.005). Alpha is then
            // clamped and fadeDir set to 0, which lets the pending scene load go ahead.
            fadeAlpha = fadeAlpha + 0.067f;
            Color tempColor = GUI.color;
            tempColor.a = Mathf.Clamp01(fadeAlpha);
            GUI.color = tempColor;
            GUI.depth = -1000;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), this.fadeTexture);
            if (fadeAlpha >= 1) {
                fadeAlpha = 1;
                fadeDir = 0;
            }
        } else if (fadeDir == 0 && fadeAlpha == 1) {
            // After a completed fade-out the screen stays black until the load runs.
            Color tempColor = GUI.color;
            tempColor.a = 1;
            GUI.color = tempColor;
            GUI.depth = -1000;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), this.fadeTexture);
        }
    }

    /// <summary>
    /// Chooses the track camera for the player's car. The method depends on whether TrackCams[0]
    /// has a nonzero AI_index.
    /// </summary>
    public virtual void SwitchCamera() {

        // Index mode: each camera covers AI indices from its own AI_index up to the next camera's.
        // The segment whose end is lower than its start wraps past the end of the AI loop. Example
        // with cameras at 5, 12 and 20: AI index 22 and AI index 3 both fall in camera 2's
        // wrapping segment. If no segment matches, trackcam_i keeps its previous value.
        if (mytrack.TrackCams[0].AI_index != 0) {
            int i = 0;
            for (; i < mytrack.TrackCams.Length; i++) {
                if (mytrack.TrackCams[i].AI_index < mytrack.TrackCams[CircleIndex(i + 1, mytrack.TrackCams.Length)].AI_index) {
                    if (CarCtrl[0].AI_index >= mytrack.TrackCams[i].AI_index && CarCtrl[0].AI_index < mytrack.TrackCams[CircleIndex(i + 1, mytrack.TrackCams.Length)].AI_index) {
                        trackcam_i = i;
                        break;
                    }
                } else {
                    if ((CarCtrl[0].AI_index >= mytrack.TrackCams[i].AI_index) || (CarCtrl[0].AI_index < mytrack.TrackCams[CircleIndex(i + 1, mytrack.TrackCams.Length)].AI_index)) {
                        trackcam_i = i;
                        break;
                    }
                }
                
            }
            GameCamera.trackcam_i = trackcam_i;
            this.GameCamera.TrackCam = mytrack.TrackCams[trackcam_i];
        } else {
            // Distance mode: any camera within its radius of the player's car is selected. When
            // several match, the last one in the array wins; when none match, the camera stays
            // unchanged.
            for (int i = 0; i < this.mytrack.TrackCams.Length; i++) {
                if ((this.mycar[0].transform.position - this.mytrack.TrackCams[i].trans.position).magnitude < this.mytrack.TrackCams[i].radius) {
                    this.GameCamera.TrackCam = this.mytrack.TrackCams[i];
                    trackcam_i = i;
                    GameCamera.trackcam_i = i;
                }
            }
        }
        
    }

    /// <summary>
    /// Ranks the cars, then gives each Controller the AI-index gaps and position indices of its
    /// neighbours ahead and behind.
    /// </summary>
    public virtual void SortPosition() {
        // sorting: position, count, behind/ahead, update
        int i;
        int j;
        int delta;
        bool change;

        // sort CarPos according to descending order (bubble sorting)
        for (i = 0; i < CarCount; i++) {
            // The order is rebuilt from slot order each call, so the previous step's ranking is
            // not reused.
            PosCar[i] = i;
        }

        // Bubble sort, at most 6 comparisons per pass set for four cars. Finished cars (state 3)
        // come first, lowest TotalTime first; unfinished cars follow, highest mileage first.
        // Example with three unfinished cars at mileage 100, 300 and 200: PosCar becomes 1, 2, 0
        // and CarPos becomes 3, 1, 2.
        for (i = 0; i < CarCount - 1; i++) {
            for (j = 0; j < CarCount - 1 - i; j++) {
                change = false;
                if (CarCtrl[PosCar[j]].GameState == 3 && CarCtrl[PosCar[j + 1]].GameState == 3) { // both player finish the race
                    if (CarCtrl[PosCar[j]].TotalTime > CarCtrl[PosCar[j + 1]].TotalTime) change = true;
                } else if (CarCtrl[PosCar[j]].GameState < 3 && CarCtrl[PosCar[j + 1]].GameState < 3) {
                    if (CarCtrl[PosCar[j]].mileage < CarCtrl[PosCar[j + 1]].mileage) change = true;
                } else if (CarCtrl[PosCar[j]].GameState < 3 && CarCtrl[PosCar[j + 1]].GameState == 3) {
                    // An unfinished car never stays ahead of a finished one. A finished car ahead
                    // of an unfinished one is left in place.
                    change = true;
                }
                if (change) {
                    delta = PosCar[j];
                    PosCar[j] = PosCar[j + 1];
                    PosCar[j + 1] = delta;
                }
            }
        }
        for (i = 0; i < CarCount; i++) {
            CarPos[PosCar[i]] = i + 1; // CarPos is the opposite of PosCar
        }

        // calculate behind/ahead AI index
        for (i = 0; i < CarCount; i++) {
            // Neighbours wrap around the field: the car ahead of the leader is the last-placed
            // car, and the car behind the last is the leader. car_ahead and car_behind hold
            // position indices, not car slots.
            if (i == 0) { // first AI ahead
                CarCtrl[PosCar[i]].index_ahead = CarCtrl[PosCar[CarCount - 1]].AI_index - CarCtrl[PosCar[i]].AI_index;
                CarCtrl[PosCar[i]].car_ahead = CarCount - 1;
            } else {
                CarCtrl[PosCar[i]].index_ahead = CarCtrl[PosCar[i - 1]].AI_index - CarCtrl[PosCar[i]].AI_index;
                CarCtrl[PosCar[i]].car_ahead = i - 1;
            }
            // Negative gaps are wrapped by adding one lap of AI indices. Example with AI_count 26:
            // a car at 24 whose car ahead is at 2 gets 2 - 24 = -22, stored as 4.
            if (CarCtrl[PosCar[i]].index_ahead < 0) {
                CarCtrl[PosCar[i]].index_ahead = CarCtrl[PosCar[i]].index_ahead + AI_count;
            }

            if (i == CarCount - 1) { // last AI behind
                CarCtrl[PosCar[i]].index_behind = CarCtrl[PosCar[i]].AI_index - CarCtrl[PosCar[0]].AI_index;
                CarCtrl[PosCar[i]].car_behind = 0;
            } else {
                CarCtrl[PosCar[i]].index_behind = CarCtrl[PosCar[i]].AI_index - CarCtrl[PosCar[i + 1]].AI_index;
                CarCtrl[PosCar[i]].car_behind = i + 1;
            }
            if (CarCtrl[PosCar[i]].index_behind < 0) {
                CarCtrl[PosCar[i]].index_behind = CarCtrl[PosCar[i]].index_behind + AI_count;
            }

        }
    }

    // change time in second to string format
    public virtual string DisplayTime(float ss_f) {
        int mm;
        int ss;
        int ss_cent;

        // Example: 125.678 seconds gives mm 2, ss 5 and a fraction of 0.678, truncated to 67
        // hundredths, shown as 02:05.67.
        mm = (int)(ss_f / 60);
        ss_f = ss_f - mm * 60;
        ss = (int)ss_f;
        ss_f = ss_f - ss;
        ss_cent = (int)(ss_f * 100);

        // Times above 60 minutes, that is mm of 61 or more, show a dashed placeholder instead.
        if (mm <= 60) {
            return string.Format("{0:D2}", mm) + ":" + string.Format("{0:D2}", ss) + "." + string.Format("{0:D2}",ss_cent);
        } else {
            return "--:--:--";
        }
    }

    /// <summary>
    /// Wraps an index into 0 to count-1 by adding or subtracting count once, so inputs are expected
    /// within one count of that range. Examples with count 26: 27 gives 1, -2 gives 24, and 10
    /// stays 10.
    /// </summary>
    public virtual int CircleIndex(int index, int count) {
        if (index > count - 1) {
            return index - count;
        } else if (index < 0) {
            return index + count;
        } else {
            return index;
        }
    }
    
    /// <summary>
    /// Rebuilds the track and cars from the stored level settings and restarts playback at
    /// countdown state 1, with the replay cursor back at 0. The track is chosen by the Track ID
    /// PlayerPrefs key rather than by track_id.
    /// </summary>
    public virtual void ResetReplay() {
        // reset track
        UnityEngine.Object.Destroy(mytrack.gameObject);
        mytrack = (TrackControl) GameObject.Instantiate(Tracks[PlayerPrefs.GetInt("Track ID")], Vector3.zero, Quaternion.identity);
        mytrack.transform.Rotate(Vector3.up * 180);
        
        for (int i = 0; i < CarCount; i ++) {
            // reset position and velocity of both players
            UnityEngine.Object.Destroy(mycar[i].gameObject);
            mycar[i] = (Car) GameObject.Instantiate(Cars[CarChoose[i]], mytrack.Grids[i].position, mytrack.Grids[i].rotation);
            mycar[i].TopSpeed = mycar[i].TopSpeed * car_speed[i];
            mycar[i].Acceleration = mycar[i].Acceleration * car_speed[i];
            mycar[i].GCtrl = transform.GetComponent(typeof(GameControl)) as GameControl;
            mycar[i].PlayerCar = i == 0;
            CarCtrl[i] = mycar[i].GetComponent(typeof(Controller)) as Controller;
            CarCtrl[i].AI_mesh = mytrack.AI_mesh;
            CarCtrl[i].ControlType = 1; // Replay:0 Player:1 Player-Replay:2
            CarCtrl[i].GUI_steering = GUI_steering;
            CarCtrl[i].AI_speed = car_speed[i];
            CarCtrl[i].laps = car_grid[i] < 0 ? -1 : 0;
            CarCtrl[i].AI_index = this.CircleIndex(car_grid[i], AI_count);
            CarCtrl[i].GCtrl = transform.GetComponent(typeof(GameControl)) as GameControl;
        }
         
        // reset camera
        GameCamera.target = mycar[0].transform;

        //reset player engine and replay controller
        isReplay = PlayerPrefs.GetInt("Replay");
        // Only the player's car is put back on recorded input; the other cars keep ControlType 1.
        CarCtrl[0].ControlType = 2;

        // goto race start
        GameState = 1;
        GameStartTime = Time.fixedTime;
        replay_i = 0;
    }

    /// <summary>
    /// Turns on the HUD elements for the current game type, places the minimap dots, and in a live
    /// race shows the touch controls for ControlMode.
    /// </summary>
    public virtual void EnableHUD() {
        // info only, no buttons: pos, laps, last time, best time, target, Map, dots
        if (game_type == 0) {
            this.GUI_attackplate.enabled = true;
            this.GUI_target.enabled = true;
        } else if (game_type == 1) {
            this.GUI_timeplate.enabled = true;
            this.GUI_pos.enabled = true;
        }
        this.GUI_laps.enabled = true;
        this.GUI_last.enabled = true;
        this.GUI_best.enabled = true;
        this.GUI_time.enabled = true;
        
        this.GUI_map.enabled = true;
        this.GUI_kmh.enabled = true;
        this.GUI_kmhtext.enabled = true;
        
        for (int i = 0; i < CarCount; i++) {
            GUI_dot[i].enabled = true;
            float dot_x = (mycar[i].transform.position.x - mytrack.MapOffset.x) / mytrack.MapScale;
            Vector3 dot_pos = GUI_dot[i].transform.localPosition;
            dot_pos.x = dot_x;
            GUI_dot[i].transform.localPosition = dot_pos;
            float dot_y = (mycar[i].transform.position.z - mytrack.MapOffset.y) / mytrack.MapScale;
            dot_pos = GUI_dot[i].transform.localPosition;
            dot_pos.y = dot_y;
            GUI_dot[i].transform.localPosition = dot_pos;
        }

        if (isReplay == 0) {
            // Touch controls appear only when ControlHide is 0. Mode 2 also enables elements 2 and
            // 3 of controls_b2 whatever that option says.
            if (ControlMode == 0) {
                if (ControlHide == 0)
                ShowButts(controls_tilt, true);
            }else if (ControlMode == 1) {
                if (ControlHide == 0)
                ShowButts(controls_b1, true);
            }else if (ControlMode == 2) {
                if (ControlHide == 0)
                ShowButts(controls_b2, true);
                (this.controls_b2[2].GetComponent(typeof(GUITexture)) as GUITexture).enabled = true;
                (this.controls_b2[3].GetComponent(typeof(GUITexture)) as GUITexture).enabled = true;
            }
        }
    }

    /// <summary>
    /// Hides every HUD element of both game types and all touch controls, including the steering
    /// wheel, whichever of them were shown.
    /// </summary>
    public virtual void DisableHUD() {
        // info only
        this.GUI_pos.enabled = false;
        this.GUI_laps.enabled = false;
        this.GUI_last.enabled = false;
        this.GUI_best.enabled = false;
        this.GUI_time.enabled = false;
        this.GUI_target.enabled = false;
        this.GUI_timeplate.enabled = false;
        this.GUI_attackplate.enabled = false;

        this.GUI_map.enabled = false;
        
        this.GUI_kmh.enabled= false;
        this.GUI_kmhtext.enabled = false;

        for (int i = 0; i < CarCount; i++) {
            GUI_dot[i].enabled = false;
        }

        //touch controls
        this.ShowButts(controls_tilt, false);
        this.ShowButts(controls_b1, false);
        this.ShowButts(controls_b2, false);
        // steering wheel
        this.ShowButts(controls_wheel, false);
        this.guis.Show = false;
    }

    // Screen.height * controls_b2[0].localPosition.x - 0.5 * controls_b2[0].localScale.x * Screen.height * controls_b2[0].localEulerAngles.x
    // show around center of controls
    public virtual Rect ButtRect(Transform butt) {
        // Builds a rectangle in screen pixels, centred on the button's viewport position. Width
        // and height are the local scale times the matching local Euler angle, times the screen
        // size. Example on a 1000x500 screen with position (0.5, 0.4), scale (0.2, 0.1) and angles
        // (1, 1): x 400, y 175, width 200, height 50. Input.mousePosition also counts from the
        // bottom-left, so Contains compares matching coordinates.
        Rect rect = new Rect();
        rect.Set(
            Screen.width * (butt.localPosition.x - 0.5f * butt.localScale.x * butt.localEulerAngles.x),
            Screen.height * (butt.localPosition.y - 0.5f * butt.localScale.y * butt.localEulerAngles.y),
            Screen.width * butt.localScale.x * butt.localEulerAngles.x,
            Screen.height * butt.localScale.y * butt.localEulerAngles.y
            );
        return rect;
    }

    // butt within GUITexture or GUIText are <Transform> objects.
    public virtual void ShowButts(Transform[] butt_arr, bool show) {
        // An entry may carry a GUITexture, a GUIText, or both. Whichever exist are switched on or
        // off; missing ones are skipped.
        GUITexture tex = null;
        GUIText txt = null;

        foreach (Transform butt in butt_arr) {
            tex = butt.GetComponent(typeof(GUITexture)) as GUITexture;
            if (tex != null) tex.enabled = show;
            txt = butt.GetComponent(typeof(GUIText)) as GUIText;
            if (txt != null) txt.enabled = show;
        }
    }

    /// <summary>
    /// Reads the live race setup that an earlier scene stored in PlayerPrefs; keys that are absent
    /// read as 0. Car Count must not exceed the four entries allocated in Awake.
    /// </summary>
    public virtual void GetLevel() {
        // get data passed from world map book or race manual (replay)
        game_type = PlayerPrefs.GetInt("Game Type");
        track_id = PlayerPrefs.GetInt("Track ID");
        GameLaps = PlayerPrefs.GetInt("Game Laps");
        CarCount = PlayerPrefs.GetInt("Car Count");
        for (int i = 0; i < CarCount; i++) {
            CarChoose[i] = PlayerPrefs.GetInt("Car ID" + i);
            car_speed[i] = PlayerPrefs.GetFloat("Car Speed" + i);
            car_grid[i] = PlayerPrefs.GetInt("Car Grid" + i);
        }
        attack_time = PlayerPrefs.GetFloat("Attack Time");
    }
    // game option setting
    public virtual void LoadOptions() {
        // Each option keeps its constructor default unless its key exists. A first run therefore
        // starts with ControlMode 1 and both volumes at 0.9.
        if (PlayerPrefs.HasKey("Control Mode")) {
            ControlMode = PlayerPrefs.GetInt("Control Mode");
        }
        if (PlayerPrefs.HasKey("ControlAuto")) {
            ControlAuto = PlayerPrefs.GetInt("ControlAuto");
        }
        if (PlayerPrefs.HasKey("ControlHide")) {
            ControlHide = PlayerPrefs.GetInt("ControlHide");
        }
        if (PlayerPrefs.HasKey("Camera Mode")) {
            CameraMode = PlayerPrefs.GetInt("Camera Mode");
        }
        if (PlayerPrefs.HasKey("volume_sfx")) {
            volume_sfx = PlayerPrefs.GetFloat("volume_sfx");
        }
        if (PlayerPrefs.HasKey("volume_music")) {
            volume_music = PlayerPrefs.GetFloat("volume_music");
        }
        if (PlayerPrefs.HasKey("IGM")) {
            IGM = PlayerPrefs.GetInt("IGM");
        }
        if (PlayerPrefs.HasKey("RPM")) {
            RPM = PlayerPrefs.GetInt("RPM");
        }
        // A saved screenshot value is loaded here. Before loading a replay, OnGUI writes 0 to this
        // key.
        if (PlayerPrefs.HasKey("screenshot")) {
            screenshot = PlayerPrefs.GetInt("screenshot");
        }
    }

    // open and read replay file
    public virtual void LoadReplay() {

        // Reads the file that SaveReplay writes, in the same field order: four ints; CarCount
        // triples of int, float and int; the attack time; the step count; then two floats and
        // three booleans per step. FileMode.Open throws if the file does not exist.
        var path = Application.persistentDataPath + "/Replay.dat";
        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);

        game_type = br.ReadInt32();
        track_id = br.ReadInt32();
        GameLaps = br.ReadInt32();
        // CarCount read from the file must be at most four to fit the arrays allocated in Awake.
        CarCount = br.ReadInt32();

        for (int i = 0; i < CarCount; i++)
        {
            CarChoose[i] = br.ReadInt32();
            car_speed[i] = br.ReadSingle();
            car_grid[i] = br.ReadInt32();
        }

        attack_time = br.ReadSingle();
        // total_i must not exceed ReplayMax, the size of the buffer allocated in Awake.
        total_i = br.ReadInt32();
        for (int i = 0; i < total_i; i++) {
            replay[i] = new CarControl();
            replay[i].steer = br.ReadSingle();
            replay[i].throttle = br.ReadSingle();
            replay[i].handbrake = br.ReadBoolean();
            replay[i].stop = br.ReadBoolean();
            replay[i].reset = br.ReadBoolean();
        }
        br.Close();
        fs.Close();
    }
    // write replay file when race finished
    public virtual void SaveReplay() {

        // The layout must stay in step with LoadReplay. Each step record takes 11 bytes (two
        // 4-byte floats and three 1-byte booleans), so a full 36000-step buffer adds 396000 bytes
        // after the header.
        var path = Application.persistentDataPath + "/Replay.dat";
        FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
        BinaryWriter bw = new BinaryWriter(fs);
        
        bw.Write(game_type);
        bw.Write(track_id);
        bw.Write(GameLaps);
        bw.Write(CarCount);
    
        for (int i = 0; i < CarCount; i++) {
            bw.Write(CarChoose[i]);
            bw.Write(car_speed[i]);
            bw.Write(car_grid[i]);
        }

        bw.Write(attack_time);
        bw.Write(total_i);
        for (int i = 0; i < total_i; i++) {
            bw.Write(replay[i].steer);
            bw.Write(replay[i].throttle);
            bw.Write(replay[i].handbrake);
            bw.Write(replay[i].stop);
            bw.Write(replay[i].reset);
        }
        bw.Close();
        fs.Close();
    }
    /// <summary>
    /// Pushes the current GameState value to RaceManageSendObj through its SetGameState message.
    /// </summary>
    public virtual void GetGameState(){
      
         RaceManageSendObj.SendMessage("SetGameState",GameState);
    }
}
