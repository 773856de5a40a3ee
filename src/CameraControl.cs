/*
 * Places the main camera every physics step. Start mode and replay follow the current TrackCam
 * settings; otherwise the saved camera mode selects the view. Each view runs once with init to
 * reset its smoothed state and parenting, then once per step. A smoothed look target, led ahead
 * along the robot's velocity, is updated every step and used by the replay views.
 */
using UnityEngine;

[System.Serializable]
public class CameraControl : MonoBehaviour
{
	public bool IsReplay = false;
	public bool IsStart = false;
	
	public Transform target;
	public float height = 1.0f;
	public TrackCamera TrackCam ;
	
	private float speedFactor = 1.0f;
	private Vector3 TargetPosition ; 
	private Vector3 RnewTargetPosition ;
	private Vector3 RTargetPosition ;
	
	private Vector3 currentV; 
	
	public int CameraMode ;
	
	public int trackcam_i ;
	private int lastcam_i = -1 ;
	
	public bool FPCamSet ;
	public bool ThirdSet ;
	public bool InGameSet ;
	public bool ReplaySet ;
	
/**********************************************************/
/*************************************************/	
	
	public virtual void Start () 
	{
		// PlayerPrefs returns 0 for a missing key, so the default is the chase view (mode 0).
		CameraMode =  PlayerPrefs.GetInt("Camera Mode");
		// The look target leads the robot by 0.2 s of velocity. Seeding the smoothed copy here
		// avoids easing in from the origin.
		RnewTargetPosition = 0.2f*target.root.rigidbody.velocity+target.position+Vector3.up*0.5f ;
		RTargetPosition = RnewTargetPosition ;
	}
	
/**********************************************************/
/******** to reslove different flap screen ! *************/

	public virtual void FixedUpdate()
	{
		RnewTargetPosition = 0.2f*target.root.rigidbody.velocity+target.position+Vector3.up*0.5f ;
		// Moves 20% of the remaining gap each step, e.g. a gap of 10 becomes 8.
		RTargetPosition = RTargetPosition + 0.2f*(RnewTargetPosition - RTargetPosition);
		
		if(IsStart){ StartCamera();}
		else if(IsReplay) 
		{
			if(!ReplaySet){
			ReplayCamera(true);
			ReplaySet = true;
			}
			else ReplayCamera(false);
		}
		else if(CameraMode == 2)
		{
			if(!InGameSet) 
			{
				InGameCamera(true);
				InGameSet = true;
			}
			else InGameCamera(false);
		}
		else if (CameraMode == 0)
		{
			if(!ThirdSet)
			{
				ThirdPCamera(true);
				ThirdSet = true ;
			}
			else ThirdPCamera(false);
		}
		else if (CameraMode == 1) //FP Camera
		{
			// Runs only once, because the first-person view parents the camera to the target and
			// it then follows without updates.
			if(!FPCamSet)
			{
				FPCamera();
				FPCamSet = true;
			}
		}
	}
	

/*************************************************/
/*************************************************/
	public virtual void FPCamera()
	{
		//set the camera's rotation and position
		
		transform.rotation = Quaternion.LookRotation( target.forward, target.up);
		
		transform.position = target.position + target.up * 1.0f + target.forward * 0;
		transform.parent = target;
		transform.camera.fov = 50;
	}

/*****************************************************************/
	public virtual void ThirdPCamera(bool init)
	{
		// Uses the backward direction flattened to the ground, so the chase camera stays level
		// when the robot pitches.
		Vector3 posNoHeight = target.position + Vector3.up*1.2f;
		Vector3 toTarget = -target.forward;
		toTarget.y = 0;
		toTarget.Normalize();
		
		
		if(init)
		{
			currentV = toTarget;
			transform.parent = null;
		}
		
		else 
		{
			// Turns 20% toward the new heading per step, so the camera swings behind the robot
			// gradually.
			currentV = Vector3.Slerp(currentV, toTarget, 0.2f);
			
		}
		
		
		
		// Puts the camera 2.4 above the target and 5 units back, aimed at a point 1.2 above it.
		transform.position = posNoHeight + Vector3.up*1.2f + currentV * 5.0f;
		
		transform.LookAt(posNoHeight);
		
		transform.camera.fov = 50;
	}

/*****************************************************************/
	public virtual void InGameCamera(bool init)
	{
		// alpha runs from 1 to 2. Speed 5 or less gives 1, speed 25 or more gives 2, and 15 gives
		// 1.5, so the eased fov spans 25 to 50.
		float alpha = 1 + Mathf.Clamp01((target.root.rigidbody.velocity.magnitude-5)/20) ;
		speedFactor = speedFactor + 0.2f*(alpha-speedFactor);
			
		Vector3 NTargetPosition = 3* (-Vector3.forward)+ target.position + Vector3.up*height + target.forward* (2) + target.root.rigidbody.velocity*0.4f; 
		
		if(init)
		{
			TargetPosition = NTargetPosition;
			transform.parent = null;
		}
		
		else 
		{
			TargetPosition = TargetPosition + 0.2f*(NTargetPosition - TargetPosition) ;
		}
		
		// The offset is in world axes, so this view never rotates with the robot.
		Vector3 camPos = TargetPosition + Vector3.up*(20f) - Vector3.forward*(20f) ;
		
		transform.camera.fov = 25*speedFactor;
		transform.position = camPos;
		transform.LookAt(TargetPosition);
	}

/*****************************************************************/
	public virtual void StartCamera()
	{
		transform.parent = null;
		// A newly selected track camera snaps to its pose. The same camera instead drifts by crane
		// and turns by radius degrees each step.
		if(lastcam_i != trackcam_i)
		{
			transform.position = TrackCam.trans.position;
			transform.rotation = TrackCam.trans.rotation;
			transform.camera.fov = TrackCam.fov;
		}
		// pan the camera right and left
		else
		{
			transform.position = transform.position + TrackCam.crane ;
			transform.Rotate(Vector3.up * TrackCam.radius);
		}
			
		lastcam_i = trackcam_i;
			
	}
/*****************************************************************/
	public virtual void ReplayCamera( bool init)
	{
		// Clears any parenting left by the first-person view or flag 12.
		transform.parent = null ; // important
		
		//static camera
		if(TrackCam.flag == 0) 
		{
			transform.position = TrackCam.trans.position;
			transform.rotation = TrackCam.trans.rotation ;
			transform.camera.fov = TrackCam.fov;
		}
		// tracking camera
		else if(TrackCam.flag ==1)
		{
			transform.position = TrackCam.trans.position ;
			transform.LookAt(RTargetPosition);
			transform.camera.fov = TrackCam.fov;
		}
		
		// second tracking camera
		else if(TrackCam.flag ==2)
		{
			transform.position = 0.5f * (TrackCam.trans.position + RTargetPosition);
			transform.LookAt(RTargetPosition);
			transform.camera.fov = TrackCam.fov;
		}
			
		// moving camera, but view the same direction
		else if(TrackCam.flag ==3)
		{
			// On a repeat step the camera slides 0.5% of crane per step until it is crane's length
			// from its anchor. With length 10 that is 0.05 per step, stopping after about 200
			// steps.
			if(lastcam_i != trackcam_i)
			transform.position = TrackCam.trans.position ;
			
			else{ 
			if(Vector3.Distance(transform.position, TrackCam.trans.position)< TrackCam.crane.magnitude)
			transform.position = transform.position + 0.005f * TrackCam.crane;		
			}
		
			transform.rotation = TrackCam.trans.rotation;
			transform.camera.fov = TrackCam.fov;
		}
			
		// moving camera, but face the robot
		else if(TrackCam.flag ==4)
		{
			if(lastcam_i!= trackcam_i) 
				transform.position = TrackCam.trans.position;
			
			else{ 
			if(Vector3.Distance(transform.position, TrackCam.trans.position)< TrackCam.crane.magnitude)
				transform.position = transform.position + 0.005f*TrackCam.crane;		
			}
			
			transform.LookAt(RTargetPosition);
			transform.camera.fov = TrackCam.fov;
		}
		
		// fixed position, viewpoint rorate, and view the robot
		else if(TrackCam.flag ==5)
		{
			transform.position = TrackCam.trans.position;
			transform.LookAt(RTargetPosition);
			// fov scales with distance over radius, clamped to 0.33–1. At half the radius the fov
			// is halved.
			transform.camera.fov = TrackCam.fov * Mathf.Clamp((target.position - transform.position).magnitude/TrackCam.radius*1.0f, 0.33f, 1.0f);
		}
		
		// moving camera, view point rotate , and view the robot
		//CoM effect
		else if(TrackCam.flag ==6)
		{
			// The camera moves crane.x of the way toward the target, then crane.y units more, e.g.
			// 0.5 and 2.
			Vector3 deltaPos = RTargetPosition - TrackCam.trans.position;
			transform.position = TrackCam.trans.position+ TrackCam.crane.x * deltaPos ;
			deltaPos.Normalize();
			transform.position += TrackCam.crane.y * deltaPos ;	
			transform.LookAt(RTargetPosition);
			transform.camera.fov = TrackCam.fov;
		}
		
		////////////////////////////Normal Camera///////////////////////
		
		else if(TrackCam.flag == 10)
		{
			// Reuses the gameplay views without init, continuing from their existing smoothed
			// state.
			InGameCamera(false); // InGame Camera
		}
		
		else if(TrackCam.flag == 11)
		{
			ThirdPCamera(false); // Third Person Camera
		}

		else if(TrackCam.flag == 12)
		{
			transform.rotation = Quaternion.LookRotation( target.forward, target.up);
			transform.parent = target;
			// The offset is in the target's local space.
			transform.localPosition = TrackCam.crane; //You can choose any crane position to adjust FPCam
			transform.camera.fov = TrackCam.fov;
		}
		
		// Recorded last so the next step can detect a switch of track camera.
		lastcam_i = trackcam_i;
			
	}
	
/*****************************************************************/				
}
