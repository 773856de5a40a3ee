using UnityEngine; 

[System.Serializable]
public class Controller : MonoBehaviour{
	public CarControl replayDelta;
	public GameControl GCtrl;
	public bool Enabled=true;
	public Car Car;
	/// <summary>
	/// Start and FixedUpdate also branch on 0 and 2 for Touch and Replay; any other value sends
	/// in-game ticks to AI_Control.
	/// </summary>
	public int ControlType=1; //0-Touch, 1-AI, 2-Replay; 
	public Transform GUI_steering;
	public Mesh AI_mesh;
	public int GameState;
	public int AI_Instruct;
	
	private float throttle;
	private float steer;
	private bool handbrake;
	private bool stop;
	private bool reset;
	private Vector3 direction;
	private Vector2 dir2d;
	/// <summary>
	/// Screen-space area centered on the steering wheel graphic; WheelControl measures touch
	/// offsets from its center.
	/// </summary>
	private Rect rect; //Steering Wheel
	private Vector2 size;
	
	private int AI_count;
	public float AI_speed;
	public int AI_index;
	public float AI_adj0=0.25f;
	public float AI_adj1=0.5f;
	public float AI_adj2=1f;
	public float mileage;
	public int index_ahead, index_behind, car_ahead, car_behind;
	public int laps;
	public float LapStartTime, TotalTime, BestTime, LastTime;
	public int Player_laps;
	private Vector3 center;
	private float sqrdistance;
	public int ControlMode, ControlAuto;
	
	private bool HUDenabled;
	private bool Touched;
	/// <summary>
	/// Seconds of AI_Control's stuck timer before the car is put back on the track line; the timer
	/// adds 0.03333 per tick, so the default 5 takes about 150 ticks.
	/// </summary>
	private float resetTime=5f;
	private float resetTimer;
	
	public virtual void Awake(){
	}
	
	public virtual void Start() { 
		ControlMode = PlayerPrefs.GetInt("Control Mode");
		ControlAuto = PlayerPrefs.GetInt("ControlAuto");
		if (!Enabled) return;
		
		dir2d = new Vector2(0,1);
		direction = new Vector3(0,0,1);
		// The wheel area is square, with both sides a quarter of the screen width.
		size.x=Screen.width*0.25f; size.y=Screen.width*0.25f;
		if(ControlType==0){
			dir2d.x = transform.forward.x; 
			dir2d.y = transform.forward.z; dir2d.Normalize();
			// Asin of the heading's x part gives radians in -pi/2..pi/2, and 360/(2*3.14) turns
			// that into degrees.
			float angle = 0.5f/3.14f*360*Mathf.Asin(Vector2.Dot(Vector2.right,dir2d));
			RotateGUI rot = (RotateGUI) GUI_steering.GetComponent(typeof(RotateGUI));
			Vector3 steerPos = GUI_steering.localPosition;
			steerPos.z = angle;
			GUI_steering.localPosition = steerPos;
			// Asin cannot tell forward from backward headings, so a heading with negative y is
			// mirrored about 90 degrees, e.g. 60 becomes 60+2*(90-60)=120.
			if(dir2d.y<0){
				steerPos = GUI_steering.localPosition;
				steerPos.z = steerPos.z+2*(90-steerPos.z);
				GUI_steering.localPosition = steerPos;
			}
		}
		// The wheel graphic's local x and y are screen fractions, and y is flipped to 1-y when
		// placed on the screen.
		rect = new Rect(Screen.width*GUI_steering.localPosition.x-size.x*0.5f,Screen.height*(1-GUI_steering.localPosition.y) - size.y*0.5f,  size.x,  size.y ); 
		// Each of the two track lines gets half the vertices, so the mesh must hold an even count
		// with the lines in matching order.
		AI_count = AI_mesh.vertexCount/2;
		Player_laps = 0;
		ResetCar(AI_index);
	} 
	
	public virtual void FixedUpdate() { 
		if (!Enabled) return;
		
		// The car moves at most one track point per tick: forward if the next point is nearer than
		// the current one, otherwise back if the previous point is nearer. Wrapping forward onto
		// point 0 finishes a lap.
		if (!(SqrDistance(AI_index) <= SqrDistance(CircleIndex(AI_index+1,AI_count)))){
			AI_index = CircleIndex(AI_index+1,AI_count);
			if(AI_index==0)	laps += 1;
		} else if (!(SqrDistance(AI_index) <= SqrDistance(CircleIndex(AI_index-1,AI_count)))){ 
			AI_index = CircleIndex(AI_index-1,AI_count);
			if(AI_index == AI_count-1) laps-=1;
			// laps never drops below -1, which keeps IndexDistance's (laps+2) factor positive.
			if(laps<-1) laps = -1;
		}
		
		mileage = IndexDistance(AI_index);
		if(GameState==2){ //inGame
			if(laps>Player_laps){
				LastTime = Time.fixedTime-LapStartTime;
				// A BestTime of 0 means no lap has been timed yet, so the first finished lap
				// always sets it.
				if(BestTime==0 || !(BestTime<=LastTime)) BestTime = LastTime;
				LapStartTime = Time.fixedTime;
				Player_laps = laps;
			}
			
			// The race ends when the lap count equals GCtrl.GameLaps; from then on GameState 3
			// hands the car to the computer driver.
			if(laps==GCtrl.GameLaps) {GameState = 3; TotalTime = Time.fixedTime-GCtrl.GameStartTime; }
		}
		
		if(ControlType==2) ReplayControl();
		else {
			// Before the race starts (GameState below 2) the car is held still with the handbrake
			// and stop flags.
			if(GameState<2) Stop_Control();
			else if(GameState==2) {
				if(ControlType==0) {
					Switch_Camera();
					if(ControlMode==3) XperiaControl();
					else if(ControlMode==1) ButtonControl1();
					else if(ControlMode==2) SliderControl();
					else if(ControlMode==0) TiltControl();	
					GCtrl.IsWrongway = IsWrongway(AI_index,0); 
				}
				else if(ControlType==1) AI_Control();
			} else if(GameState==3){ ControlType=1; AI_Control(); }
			else Stop_Control();
			
			// Only a player-driven car records, so a replay plays back exactly what the player's
			// routines wrote to the car this tick.
			if(ControlType==0){
				replayDelta.steer=Car.steer; 
				replayDelta.throttle=Car.throttle;
				replayDelta.handbrake=Car.handbrake; 
				replayDelta.stop=Car.stop; 
				replayDelta.reset=Car.reset; 
			}
		}
		
	}
	
	public virtual void OnGUI(){
	}
	
	public virtual void ReplayControl(){
		Car.steer=replayDelta.steer;
		Car.throttle=replayDelta.throttle; 
		Car.handbrake=replayDelta.handbrake; 
		Car.stop=replayDelta.stop;
		Car.reset=replayDelta.reset;
		// A recorded reset is rebuilt by starting the screen fade and putting the car back on the
		// track line at its current index.
		if(replayDelta.reset){
			GCtrl.fadeDir=1; 
			GCtrl.fadeAlpha=1.2f; 
			ResetCar(AI_index); 
		}
		// Touched makes each new touch toggle the HUD only once, until all fingers are lifted.
		if(Input.touchCount>0 && !Touched) {
			if(HUDenabled){ Car.GCtrl.DisableHUD(); HUDenabled = false; }
			else { Car.GCtrl.EnableHUD(); HUDenabled = true; }
			Touched = true;
		}else if(Input.touchCount==0 && Touched) Touched = false;	
	}
	
	public virtual void WheelControl(){
		handbrake = false;
		throttle = 0;
		
		if(Input.touchCount>0){
			int centerPointerCount = 0;
			for(int f=0;f<Input.touchCount;f++){
				// Touches on the left half of the screen steer; their offsets from the wheel
				// center are averaged into dir2d.
				if(Input.GetTouch(f).position.x<Screen.width/2){
					if(centerPointerCount==0) dir2d = Vector2.zero;
					centerPointerCount+=1;
					dir2d += (Input.GetTouch(f).position-rect.center);
					continue;
				}
				
				Rect r01 = ButtRect(GCtrl.controls_wheel[0]);
				if(r01.Contains(Input.GetTouch(f).position)) {throttle = 1;continue; }
				Rect r02 = ButtRect(GCtrl.controls_wheel[1]);
				if(r02.Contains(Input.GetTouch(f).position)) handbrake = true;				
			}
			if(centerPointerCount>0) dir2d /= centerPointerCount;
		}
		
		if(ControlAuto!=0) throttle = 1;
		
		// On Windows the mouse offset from the wheel center replaces the touch direction.
		if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor){
			dir2d = Input.mousePosition-(Vector3)rect.center;
			handbrake = Input.GetButton("Fire1");
		}
		
		dir2d.Normalize();
		direction.x = dir2d.x; direction.z = dir2d.y; direction.y = 0; direction.Normalize();
		float angle = 0.5f/3.14f*360 * Mathf.Asin(Vector2.Dot(Vector2.right,dir2d));
		Vector3 steerPos = GUI_steering.localPosition;
		steerPos.z = angle;
		GUI_steering.localPosition = steerPos;
		if(dir2d.y<0){
			steerPos = GUI_steering.localPosition;
			steerPos.z = steerPos.z+2*(90-steerPos.z);
			GUI_steering.localPosition = steerPos;
		}
		
		// The wheel heading is compared with the car's right vector, so the steer target is the
		// angle between the car and where the wheel points, clamped to maxsteer and approached
		// halfway each tick.
		float dirofCar = 0.5f/3.14f*360 * Mathf.Asin(Vector3.Dot(transform.right,direction));
		
		steer = steer + 0.5f*(Mathf.Clamp(dirofCar,-Car.maxsteer,Car.maxsteer)-steer);
		
		Car.steer = steer;
		
		Car.throttle = throttle;
		Car.handbrake = handbrake;
		Car.stop = false;
	}
	
	
	public virtual void TiltControl(){
		if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor){
			if(Input.GetButton("Fire1")) throttle = 1; 
			else throttle = 0;
			// On Windows the Vertical axis decides the throttle, and pulling it below -0.1 applies
			// the handbrake instead of reversing.
			throttle = Input.GetAxis("Vertical");
			if(throttle<-0.1f) {throttle = 0; handbrake = true;}
			else handbrake = false;
			steer = steer+0.9f*(Input.GetAxis("Horizontal")-steer);
			if(Input.GetButton("Fire3")){
				reset=true;
				GCtrl.fadeDir=1; 
				GCtrl.fadeAlpha=1.2f; 
				ResetCar(AI_index); }
		}else{
			// Sideways tilt is scaled by 2.25 and clamped to -1..1, so a tilt of 0.2 aims at 0.45,
			// and steer moves 30 percent of the way there each tick.
			steer = steer+0.3f*(Mathf.Clamp(2.25f*Input.acceleration.x, -1,1)-steer);
			throttle = 0;	handbrake = false;
			for(int f=0;f<Input.touchCount;f++){
				Rect r01 = ButtRect(GCtrl.controls_tilt[0]);
				if(r01.Contains(Input.GetTouch(f).position)) {throttle = 1;continue; }
				Rect r02 = ButtRect(GCtrl.controls_tilt[1]);
				if(r02.Contains(Input.GetTouch(f).position)) handbrake = true;				
			}
		}
		if(ControlAuto!=0) throttle = 1;
		
		Car.throttle = throttle;
		// steer stays in -1..1 here and is scaled to degrees by the car's maxsteer.
		Car.steer = steer*Car.maxsteer;
		Car.handbrake = handbrake;
		Car.stop = false;
	}
	
	public virtual void ButtonControl1(){
		if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor){
			if(Input.GetButton("Fire1")) throttle = 1;
			else throttle = 0;
			steer = steer+0.1f*(Input.GetAxis("Horizontal")-steer);
			handbrake = Input.GetButton("Fire2");
			if(Input.GetButton("Fire3")){
				reset=true;
				GCtrl.fadeDir=1; 
				GCtrl.fadeAlpha=1.2f; 
				ResetCar(AI_index); }
		}else{
			bool steering = false;
			handbrake = false;	throttle = 0;
			for(int f=0;f<Input.touchCount;f++){
				Rect r01 = ButtRect(GCtrl.controls_b1[3]);
				if(r01.Contains(Input.GetTouch(f).position)) {
					steering = true;
					// Holding a steering button speeds up the turn: from 0, steer goes to 0.05,
					// then 0.05+0.05+0.003=0.103, and so on.
					steer = steer+0.05f+Mathf.Abs(steer)*0.06f;
					continue; }
				Rect r02 = ButtRect(GCtrl.controls_b1[2]);
				if(r02.Contains(Input.GetTouch(f).position)) {
					steering = true;
					steer = steer-0.05f-Mathf.Abs(steer)*0.06f;
					continue; }
				Rect r03 = ButtRect(GCtrl.controls_b1[1]);
				if(r03.Contains(Input.GetTouch(f).position)) {handbrake = true;continue;}
				Rect r04 = ButtRect(GCtrl.controls_b1[0]);
				if(r04.Contains(Input.GetTouch(f).position)) handbrake = true;				
			}
			// On touch devices this layout always drives at full throttle; both lower buttons
			// brake.
			throttle =1;
			// With no steering button held, steer decays by 10 percent per tick back toward
			// straight.
			if(!steering) steer = steer*0.9f;
		}
		
		steer = Mathf.Clamp(steer, -1,1);
		
		Car.throttle = throttle;
		Car.steer = steer*Car.maxsteer;
		Car.handbrake = handbrake;
		Car.stop = false;
	}
	
	public virtual void ButtonControl2(){
		if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor){
			if(Input.GetButton("Fire1")) throttle = 1;
			else throttle = 0;
			steer = steer+0.1f*(Input.GetAxis("Horizontal")-steer);
			handbrake = Input.GetButton("Fire2");
			if(Input.GetButton("Fire3")){
				reset=true;
				GCtrl.fadeDir=1; 
				GCtrl.fadeAlpha=1.2f; 
				ResetCar(AI_index); }
		}else{
			bool steering = false;
			handbrake = false; throttle = 0;
			for(int f=0;f<Input.touchCount;f++){
				Rect r01 = ButtRect(GCtrl.controls_b2[3]);
				if(r01.Contains(Input.GetTouch(f).position)) {
					steering = true;
					steer = steer+0.05f+Mathf.Abs(steer)*0.06f;
					continue; }
				Rect r02 = ButtRect(GCtrl.controls_b2[2]);
				if(r02.Contains(Input.GetTouch(f).position)) {
					steering = true;
					steer = steer-0.05f-Mathf.Abs(steer)*0.06f;
					continue; }
				Rect r03 = ButtRect(GCtrl.controls_b2[1]);
				if(r03.Contains(Input.GetTouch(f).position)) {handbrake = true;continue;}
				Rect r04 = ButtRect(GCtrl.controls_b2[0]);
				// Unlike ButtonControl1, button 0 here is the accelerator, unless ControlAuto
				// forces full throttle.
				if(r04.Contains(Input.GetTouch(f).position)) throttle = 1;				
			}
			if(ControlAuto!=0) throttle = 1;
			if(!steering) steer = steer*0.9f;
		}
		
		steer = Mathf.Clamp(steer, -1,1);
		
		Car.throttle = throttle;
		Car.steer = steer*Car.maxsteer;
		Car.handbrake = handbrake;
		
		Car.stop = false;
	}
	
	public virtual void XperiaControl(){
		bool steering = false;
		reset = false;
		
		if(Input.GetKeyUp(KeyCode.JoystickButton2)){
			GCtrl.GameCamera.FPCamSet = false;
			GCtrl.GameCamera.ThirdSet = false;
			GCtrl.GameCamera.InGameSet = false;
			// Cycles the camera through modes 0, 1 and 2 after clearing the camera's setup flags.
			GCtrl.GameCamera.CameraMode = CircleIndex(GCtrl.GameCamera.CameraMode+1,3);
		}
		if(Input.GetKeyUp(KeyCode.JoystickButton1)){
			reset=true;
			GCtrl.fadeDir=1; 
			GCtrl.fadeAlpha=1.2f; 
			ResetCar(AI_index);
		}
		
		handbrake = false; throttle = 0;
		if(Input.GetKey(KeyCode.RightArrow)) { //right
			steering = true;
			steer = steer+0.05f+Mathf.Abs(steer)*0.06f;
		}
		if(Input.GetKey(KeyCode.LeftArrow)) {//left
			steering = true;
			steer = steer-0.05f-Mathf.Abs(steer)*0.06f;
		}
		if(Input.GetKey(KeyCode.JoystickButton0)) throttle = 1;
		if(Input.GetKey(KeyCode.JoystickButton3)) handbrake = true;
		
		if(ControlAuto!=0) throttle = 1;
		if(!steering) steer = steer*0.9f;
		
		steer = Mathf.Clamp(steer, -1,1);
		
		Car.throttle = throttle;
		Car.steer = steer*Car.maxsteer;
		Car.handbrake = handbrake;
		Car.stop = false;
		Car.reset=reset;
	}
			
	public virtual void SliderControl(){
		if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor){
			if(Input.GetButton("Fire1")) throttle = 1;
			else throttle = 0;
			steer = steer+0.1f*(Input.GetAxis("Horizontal")-steer);
			handbrake = Input.GetButton("Fire2");
			if(Input.GetButton("Fire3")){
				reset=true;
				GCtrl.fadeDir=1; 
				GCtrl.fadeAlpha=1.2f; 
				ResetCar(AI_index); }
		}else{
			bool steering = false;
			handbrake = false;	throttle = 0;
			for(int f=0;f<Input.touchCount;f++){
				Rect r02 = ButtRect(GCtrl.controls_b2[2]);
				if(r02.Contains(Input.GetTouch(f).position)) {
					steering = true;
					// The target is how far the finger sits from the slider's center in screen
					// fractions, times 6.66, so a finger 0.15 of the screen width away asks for
					// full lock.
					steer = steer+0.2f*(Mathf.Clamp((Input.GetTouch(f).position.x/Screen.width-GCtrl.controls_b2[2].position.x)*6.66f,-1,1)-steer);
					continue; }
				Rect r03 = ButtRect(GCtrl.controls_b2[1]);
				if(r03.Contains(Input.GetTouch(f).position)) {handbrake = true;continue;}
				Rect r04 = ButtRect(GCtrl.controls_b2[0]);
				if(r04.Contains(Input.GetTouch(f).position)) throttle = 1;				
			}
			if(ControlAuto!=0) throttle = 1;
			if(!steering) steer = steer*0.9f;
		}
		//slider
		steer = Mathf.Clamp(steer, -1,1);
		// The slider knob follows the steer value, moving from x=0.05 at full left to 0.35 at full
		// right.
		Vector3 sliderPos = GCtrl.controls_b2[3].position;
		sliderPos.x = 0.2f+0.15f*steer;
		GCtrl.controls_b2[3].position = sliderPos;
		Car.throttle = throttle;
		Car.steer = steer*Car.maxsteer;
		Car.handbrake = handbrake;
		Car.stop = false;
	}
	
	
	public virtual void AI_Control(){
		int n;
		Vector3 relativedirection;
		// The look-ahead n is how many track points ahead the AI aims, truncated from
		// speed*AI_adj0-2; at speed 20 and AI_adj0 0.25 that is 3. Surface 2 allows up to 4
		// points, others up to 3.
		if(Car.surf_i==2)
			n = (int)Mathf.Clamp(rigidbody.velocity.magnitude*AI_adj0-2,0,4);
		else 
			n = (int)Mathf.Clamp(rigidbody.velocity.magnitude*AI_adj0-2,0,3);
		// scale blends between the two lines: 0 at or below speed 10, rising to AI_adj2 at speed
		// 10+15*AI_adj2.
		float scale = Mathf.Clamp((rigidbody.velocity.magnitude-10)/15,0,AI_adj2);
		
		relativedirection = AIDirection(CircleIndex(AI_index+n,AI_count),0);
		// The steer target in degrees is the angle to the look-ahead direction, minus a pull back
		// toward the line that grows with the car's sideways offset and with n. It is clamped to
		// ±30 and approached 30 percent each tick.
		Car.steer = Car.steer + 0.3f*(Mathf.Clamp( 0.5f/3.14f*360 * Mathf.Asin(Vector3.Dot(transform.right,relativedirection))-AIDistance(AI_index,0)*(AI_adj1*(1-scale)*n)-AIDistance(AI_index,1)*(AI_adj1*scale*n), -30,30)-Car.steer);
		
		if (index_ahead>0 && index_ahead<3)	Car.throttle = 0.7f;
		else Car.throttle = 1;
		
		// A sharp turn above 70 percent of top speed, or forward speed above top speed, cuts the
		// throttle.
		if (Mathf.Abs(Car.steer)>20 && rigidbody.velocity.magnitude>0.7f*Car.TopSpeed) Car.throttle = 0.7f;
		
		if (Mathf.Abs(Car.relativeVelocity.z)>Car.TopSpeed) Car.throttle = 0.2f;
		
		Car.handbrake = false;
		Car.stop = false;
		// A car that is slower than 2 or airborne counts as stuck, and any normal tick starts the
		// count again.
		if(rigidbody.velocity.magnitude<2||Car.airborne) resetTimer+=0.03333f;
		else resetTimer = 0;
		if(resetTimer>resetTime) {
			resetTimer = 0;
			ResetCar(AI_index);
		}
	}
	
	public virtual void Stop_Control(){
		Car.steer = 0;
		Car.throttle = 0;
		Car.handbrake = true;
		Car.stop = true;
	}
	
	public virtual void Switch_Camera(){
		reset = false;
		if(Input.touchCount>0 && !Touched) {
			Touched = true;
			for(int f=0;f<Input.touchCount;f++){
				// Only the first frame of a touch is handled: the top-left quarter of the width
				// above 66 percent of the height switches camera, the top-right quarter resets the
				// car.
				if(Input.GetTouch(f).position.x<Screen.width*0.25f && Input.GetTouch(f).position.y>Screen.height*0.66f){
					GCtrl.GameCamera.FPCamSet = false;
					GCtrl.GameCamera.ThirdSet = false;
					GCtrl.GameCamera.InGameSet = false;
					GCtrl.GameCamera.CameraMode = CircleIndex(GCtrl.GameCamera.CameraMode+1,3);
					continue;
				}
				if(Input.GetTouch(f).position.x>Screen.width*0.75f && Input.GetTouch(f).position.y>Screen.height*0.66f){
					reset = true;
					GCtrl.fadeDir=1; 
					GCtrl.fadeAlpha=1.2f; 
					ResetCar(AI_index);
					break; 
				}
			}
		}else if(Input.touchCount==0 && Touched) Touched = false;
		Car.reset = reset;
	}
	
	public virtual int CircleIndex(int index, int count){
		// Wraps only by one count, so the input must lie in -count..2*count-1: CircleIndex(-1,10)
		// is 9 and CircleIndex(10,10) is 0.
		return (index<=count-1) ? ((index>=0)?index:index+count) : index-count;
	}
	
	public virtual Vector3 AICenter(int index, int line){
		Vector3 temp = new Vector3();
		Vector3 vert = new Vector3();
		if(line==0) vert = AI_mesh.vertices[index];
		else if(line==1) vert = AI_mesh.vertices[index+AI_count];
		// Mesh coordinates are mapped to world space by negating x and swapping y and z, so vertex
		// (1,2,3) becomes (-1,3,2).
		temp.x = -vert.x; temp.y = vert.z; temp.z = vert.y;
		return temp;
	}

	public virtual Vector3 AIDirection(int index, int line){
		Vector3 temp = AICenter(CircleIndex(index+1,AI_count),line)-AICenter(index,line);
		temp.Normalize();
		return temp;
	}
	
	public virtual Vector3 AIFront(int index, int line){
		Vector3 temp = AICenter(CircleIndex(index+1,AI_count),line)-AICenter(index,line);
		temp.Normalize();
		return temp;
	}
	
	public virtual Vector3 AIRight(int index,int line){
		// Negating forward × up gives up × forward, a horizontal vector pointing to the right of
		// the line's direction.
		return -Vector3.Cross(AIFront(index,line),Vector3.up);
	}
	
	public virtual float AIDistance(int index, int line){
		Vector3 vector = new Vector3();
		Vector3 right = AIRight(index,line);
		Vector3 _center = AICenter(index,line);
		// The result is the car's signed sideways offset from the line, positive to the right.
		// AI_Instruct 1 or -1 moves the reference point one unit right or left, so the AI holds
		// that side.
		if(AI_Instruct==0) vector = transform.position-_center;
		else if(AI_Instruct==1) vector = transform.position-_center-1*right;
		else if(AI_Instruct==-1) vector = transform.position-_center+1*right;
		return Vector3.Dot(vector,right);
	}
	
	public virtual bool IsWrongway(int index, int line){
		// True when the car points more than about 120 degrees away from the track direction, i.e.
		// the dot product is below -0.5.
		return Vector3.Dot(transform.forward,AIFront(index,line))<-0.5f;
	}
	
	public virtual float SqrDistance(int index){
		return (transform.position-AICenter(index,0)).sqrMagnitude;
	}
	
	public virtual void ResetCar(int index){
		// Puts the car 0.75 above the track point, facing the next point, with all motion stopped.
		transform.position = AICenter(index,0)+Vector3.up*0.75f;
		transform.rotation = Quaternion.LookRotation(AIFront(index,0),Vector3.up);
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}
	
	public virtual float IndexDistance(int index){
		Vector3 direction = AIFront(index,0);	
		Vector3 vector = transform.position-AICenter(index,0);

		// Race progress is the distance past the current point plus 10 per point and AI_count
		// points per lap; with 100 points, lap 0 and point 5 that is 10*(5+200)=2050, plus the
		// projected distance.
		return Vector3.Dot(vector,direction)+10*(AI_index+(laps+2)*AI_count);
	}
	
	public virtual Rect ButtRect(Transform butt){
		Rect temp = new Rect();
		// The rect is centered on the transform's local position in screen fractions. Its size is
		// localScale times localEulerAngles on each axis, so a button at x 0.8 with scale 0.1 and
		// euler x 1 spans 0.75 to 0.85 of the width.
		temp.Set(Screen.width*(butt.localPosition.x-0.5f*butt.localScale.x*butt.localEulerAngles.x),Screen.height*(butt.localPosition.y-0.5f*butt.localScale.y*butt.localEulerAngles.y),Screen.width*butt.localScale.x*butt.localEulerAngles.x, Screen.height*butt.localScale.y*butt.localEulerAngles.y);
		return temp;
	}
}
