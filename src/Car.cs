[System.Serializable]
public partial class Car : UnityEngine.MonoBehaviour
{
	public bool Enabled = true;
	public bool PlayerCar;
	public GameControl GCtrl;
	/// <summary>
	/// Drive input used by ApplyThrottle as a multiplier of Acceleration to give the motor torque
	/// on each drive wheel.
	/// </summary>
	public float throttle;
	public float real_throttle;
	public float steer;
	public bool handbrake;
	public bool stop = true;
	public bool reset;
	/// <summary>
	/// Selects the driven axle in SetupWheel: 0 drives only the rear wheels, 1 drives only the
	/// front wheels, and any other value drives all wheels.
	/// </summary>
	public int Drivetype;
	public float TopSpeed = 20;
	public float Acceleration = 400;
	public float BrakeTorque = 100;
	public float TireFriction = 1f;
	public float wheelRadius = 0.4f;
	public float suspensionRange = 0.1f;
	public float suspensionLower = 0.05f;
	public float suspensionDamper = 50;
	public float suspensionSpringFront = 18500;
	public float suspensionSpringRear = 9000;
	public float maxsteer = 30;
	public UnityEngine.Vector3 relativeVelocity;
	public int kmh;
	public UnityEngine.Vector3 dragMultiplier = new UnityEngine.Vector3(2, 5, 1);
	public UnityEngine.Transform centerOfMass;
	public UnityEngine.Transform[] frontWheels;
	public UnityEngine.Transform[] rearWheels;
	/// <summary>
	/// Filled front wheels first, then rear wheels, so wheels[0] and wheels[1] are the front pair
	/// that ApplySteering turns; UpdateWheel reads indices 0 to 3 and divides by 4, so it expects
	/// exactly four wheels.
	/// </summary>
	private Wheel[] wheels;
	public UnityEngine.Transform brakelight;
	/// <summary>
	/// A scratch friction curve that is reused for every wheel. Because it is a struct, each change
	/// to stiffness only takes effect once it is assigned back to a collider.
	/// </summary>
	private UnityEngine.WheelFrictionCurve wfc;
	private bool reverse;
	private float currentsteer;
	/// <summary>
	/// Motor torque from the last ApplyThrottle call; UpdateSound reads it so that engine pitch and
	/// skid volume rise under throttle.
	/// </summary>
	private float torq;
	/// <summary>
	/// Set in UpdateWheel when the summed ground force of all wheels is zero.
	/// </summary>
	public bool airborne;
	private float avgrpm;
	private float avgslipS;
	private float avgvelo;
	/// <summary>
	/// The surface shared by all four wheels: 0 for no or unknown material, 1 Tarmac, 2 Dirt, 3
	/// Grass. It changes only when all four wheels agree.
	/// </summary>
	public int surf_i;
	/// <summary>
	/// The smoothed engine pitch factor. UpdateSound moves it 20% of the way toward its target on
	/// each physics step.
	/// </summary>
	private float pitch = 0.3f;
	private float resetTime = 5f;
	private float resetTimer;
	public UnityEngine.AudioClip LowClip;
	public float LVolume = 1f;
	public float LPitch = 2f;
	private UnityEngine.AudioSource LAudio;
	public UnityEngine.AudioClip HighClip;
	public float HVolume = 1f;
	public float HPitch = 0.7f;
	private UnityEngine.AudioSource HAudio;
	public UnityEngine.AudioClip CrashClip;
	private UnityEngine.AudioSource CAudio;
	public float SVolume = 1f;
	private UnityEngine.AudioSource SAudio;
	public float GVolume = 1f;
	private UnityEngine.AudioSource GAudio;
	public UnityEngine.ParticleSystem pDust;
	public UnityEngine.ParticleSystem pSmoke;
	public virtual void Awake()
	{
		if (!Enabled)
		{
			return;
		}
	}

	public virtual void Start()
	{
		if (!Enabled)
		{
			return;
		}
		// Requires child objects named "dust" and "smoke", each with a ParticleSystem.
		pDust = (UnityEngine.ParticleSystem)transform.Find("dust").GetComponent(typeof(UnityEngine.ParticleSystem));
		pSmoke = (UnityEngine.ParticleSystem)transform.Find("smoke").GetComponent(typeof(UnityEngine.ParticleSystem));
		pDust.renderer.material.mainTexture = GCtrl.mytrack.DustTex;
		SetupWheelColliders();
		SetupCenterOfMass();
		// Every car gets the high engine loop. The low engine, crash, skid and surface sources are
		// only created for the player car, so every use of them is guarded by PlayerCar.
		HAudio = (UnityEngine.AudioSource)gameObject.AddComponent(typeof(UnityEngine.AudioSource));
		HAudio.rolloffMode = UnityEngine.AudioRolloffMode.Linear;
		HAudio.maxDistance = 60;
		HAudio.loop = true;
		HAudio.playOnAwake = false;
		HAudio.clip = HighClip;
		HAudio.volume = 0;
		HAudio.Play();
		if (PlayerCar)
		{
			CAudio = (UnityEngine.AudioSource)gameObject.AddComponent(typeof(UnityEngine.AudioSource));
			CAudio.rolloffMode = UnityEngine.AudioRolloffMode.Linear;
			CAudio.maxDistance = 60;
			CAudio.loop = false;
			CAudio.playOnAwake = false;
			CAudio.clip = CrashClip;
			CAudio.volume = 0;
			LAudio = (UnityEngine.AudioSource)gameObject.AddComponent(typeof(UnityEngine.AudioSource));
			LAudio.rolloffMode = UnityEngine.AudioRolloffMode.Linear;
			LAudio.maxDistance = 60;
			LAudio.loop = true;
			LAudio.playOnAwake = false;
			LAudio.clip = LowClip;
			LAudio.volume = 0;
			SAudio = (UnityEngine.AudioSource)gameObject.AddComponent(typeof(UnityEngine.AudioSource));
			SAudio.rolloffMode = UnityEngine.AudioRolloffMode.Linear;
			SAudio.maxDistance = 60;
			SAudio.loop = true;
			SAudio.playOnAwake = false;
			SAudio.clip = GCtrl.Surf[0].S;
			SAudio.volume = 0;
			GAudio = (UnityEngine.AudioSource)gameObject.AddComponent(typeof(UnityEngine.AudioSource));
			GAudio.rolloffMode = UnityEngine.AudioRolloffMode.Linear;
			GAudio.maxDistance = 60;
			GAudio.loop = true;
			GAudio.playOnAwake = false;
			GAudio.clip = GCtrl.Surf[0].G;
			GAudio.volume = 0;
			LAudio.Play();
			SAudio.Play();
			GAudio.Play();
			pDust.Play(true);
			pSmoke.Play(true);
		}
		else
		{
			pDust.Stop(true);
			pSmoke.Stop(true);
		}
	}

	public virtual void OnCollisionEnter(UnityEngine.Collision collision)
	{
		if (!PlayerCar || collision.contacts.Length == 0)
		{
			return;
		}
		// The impact speed along the contact normal, scaled by 0.2. A hit at 10 m/s straight into
		// the surface gives f = 2, while one below 0.5 m/s gives f ≤ 0.1 and stays silent.
		float f = UnityEngine.Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity) * 0.2f;
		if (f <= 0.1f)
		{
			return;
		}
		// A crash that is already playing is not restarted, so a burst of contacts makes a single
		// sound.
		if (!CAudio.isPlaying)
		{
			CAudio.volume = f * GCtrl.volume_sfx;
			CAudio.Play();
		}
	}

	public virtual void Update()
	{
		if (!Enabled)
		{
			return;
		}
		// GameState 10 pauses every engine and surface loop. HAudio exists on all cars, so its
		// playing state serves as the flag for whether the sources are currently paused or
		// running.
		if (GCtrl.GameState == 10 && HAudio.isPlaying)
		{
			HAudio.Pause();
			if (PlayerCar)
			{
				LAudio.Pause();
				SAudio.Pause();
				GAudio.Pause();
			}
		}
		else if (GCtrl.GameState != 10 && !HAudio.isPlaying)
		{
			HAudio.Play();
			if (PlayerCar)
			{
				LAudio.Play();
				SAudio.Play();
				GAudio.Play();
			}
		}
		Check_If_Car_Is_Flipped();
	}

	public virtual void FixedUpdate()
	{
		if (!Enabled)
		{
			return;
		}
		// Velocity in the car's local frame, so z is forward speed. ApplyThrottle compares that
		// with TopSpeed.
		relativeVelocity = transform.InverseTransformDirection(rigidbody.velocity);
		// Converts m/s to km/h; for example, 10 m/s gives 36.
		kmh = (int)(relativeVelocity.magnitude * 3.6f);
		UpdateWheel(relativeVelocity);
		UpdateDrag(relativeVelocity);
		ApplyThrottle(relativeVelocity);
		ApplySteering(relativeVelocity);
		// Damps spin about the car's up axis in proportion to mass. The damping fades as |steer|
		// grows and reaches zero at 30, so the car still yaws when steering hard.
		rigidbody.AddTorque((-UnityEngine.Vector3.Project(rigidbody.angularVelocity, transform.up)) * rigidbody.mass * 0.2f * (30 - UnityEngine.Mathf.Abs(steer)));
		UpdateSound(relativeVelocity);
		if (PlayerCar)
		{
			// Tarmac shows tyre smoke only when the average sideways slip from UpdateSound, which
			// runs just above, is over 8. Dirt and grass show dust while any wheel touches the
			// ground.
			if (surf_i == 1)
			{
				if (avgslipS > 8)
				{
					pSmoke.enableEmission = true;
				}
				else
				{
					pSmoke.enableEmission = false;
				}
				pDust.enableEmission = false;
			}
			else if (surf_i == 2 || surf_i == 3)
			{
				if (airborne)
				{
					pDust.enableEmission = false;
				}
				else
				{
					pDust.enableEmission = true;
				}
				pSmoke.enableEmission = false;
			}
			else
			{
				pDust.enableEmission = false;
				pSmoke.enableEmission = false;
			}
		}
	}

	/// <summary>
	/// Writes into the wheels array, so Main must have allocated it before Start runs. Each
	/// collider is moved down to suspensionLower.
	/// </summary>
	public virtual void SetupWheelColliders()
	{
		int i = 0;
		foreach (UnityEngine.Transform wheelTransform in frontWheels)
		{
			wheels[i] = SetupWheel(wheelTransform, true);
			UnityEngine.Vector3 vector = wheels[i].collider.center;
			vector.y = suspensionLower;
			wheels[i].collider.center = vector;
			i++;
		}
		foreach (UnityEngine.Transform wheelTransform in rearWheels)
		{
			wheels[i] = SetupWheel(wheelTransform, false);
			UnityEngine.Vector3 vector = wheels[i].collider.center;
			vector.y = suspensionLower;
			wheels[i].collider.center = vector;
			i++;
		}
	}

	public virtual void SetupWheelFrictionCurve()
	{
		// The same curve is used for forward and sideways friction. UpdateWheel changes only its
		// stiffness on each step.
		wfc = new UnityEngine.WheelFrictionCurve();
		wfc.extremumSlip = 1;
		wfc.extremumValue = 4000;
		wfc.asymptoteSlip = 2;
		wfc.asymptoteValue = 4000;
		wfc.stiffness = 1;
	}

	public virtual Wheel SetupWheel(UnityEngine.Transform wheelTransform, bool isFrontWheel)
	{
		UnityEngine.GameObject wheelColliderObject = new UnityEngine.GameObject(wheelTransform.name + " Collider");
		wheelColliderObject.transform.position = wheelTransform.position;
		wheelColliderObject.transform.parent = transform;
		wheelColliderObject.transform.rotation = wheelTransform.rotation;
		UnityEngine.WheelCollider wheelCollider = wheelColliderObject.AddComponent(typeof(UnityEngine.WheelCollider)) as UnityEngine.WheelCollider;
		wheelCollider.suspensionDistance = suspensionRange;
		UnityEngine.JointSpring jointSpring = wheelCollider.suspensionSpring;
		if (isFrontWheel)
		{
			jointSpring.spring = suspensionSpringFront;
		}
		else
		{
			jointSpring.spring = suspensionSpringRear;
		}
		jointSpring.damper = suspensionDamper;
		wheelCollider.suspensionSpring = jointSpring;
		Wheel wheel = new Wheel();
		wheel.collider = wheelCollider;
		SetupWheelFrictionCurve();
		wheelCollider.sidewaysFriction = wfc;
		wheelCollider.forwardFriction = wfc;
		wheel.brakeGraphic = wheelTransform;
		// GetComponentsInChildren includes the wheel transform itself at index 0, so index 1 is
		// its first descendant. That descendant is the part that spins, while the parent wheel
		// transform is moved by the suspension.
		wheel.tireGraphic = (UnityEngine.Transform)wheelTransform.GetComponentsInChildren(typeof(UnityEngine.Transform))[1];
		wheel.collider.radius = wheelRadius;
		if (isFrontWheel)
		{
			wheel.steerWheel = true;
			if (Drivetype == 0)
			{
				wheel.driveWheel = false;
			}
			else
			{
				wheel.driveWheel = true;
			}
		}
		else
		{
			if (Drivetype == 1)
			{
				wheel.driveWheel = false;
			}
			else
			{
				wheel.driveWheel = true;
			}
		}
		return wheel;
	}

	public virtual void SetupCenterOfMass()
	{
		if (centerOfMass != null)
		{
			rigidbody.centerOfMass = centerOfMass.localPosition;
		}
	}

	public virtual void Check_If_Car_Is_Flipped()
	{
		// Local z roll between 80 and 280 degrees counts as lying on the side or the roof. The
		// timer must stay in that range for more than resetTime seconds in a row, and any upright
		// frame sets it back to zero.
		if (transform.localEulerAngles.z > 80 && transform.localEulerAngles.z < 280)
		{
			resetTimer += UnityEngine.Time.deltaTime;
		}
		else
		{
			resetTimer = 0f;
		}
		if (resetTimer > resetTime)
		{
			FlipCar();
		}
	}

	public virtual void FlipCar()
	{
		// LookRotation with world up keeps the heading while removing pitch and roll. The car is
		// then lifted 0.5 and stopped, so it lands upright.
		transform.rotation = UnityEngine.Quaternion.LookRotation(transform.forward);
		transform.position = transform.position + UnityEngine.Vector3.up * 0.5f;
		rigidbody.velocity = UnityEngine.Vector3.zero;
		rigidbody.angularVelocity = UnityEngine.Vector3.zero;
		resetTimer = 0f;
	}

	public virtual void UpdateWheel(UnityEngine.Vector3 relativeVelocity)
	{
		float avgForce = 0;
		foreach (Wheel wheel in wheels)
		{
			UnityEngine.WheelCollider wheelCollider = wheel.collider;
			UnityEngine.WheelHit hit;
			// A wheel touching the ground stores its surface code, contact force and absolute
			// slips, and moves its graphic to the contact point. A wheel in the air hangs at the
			// lowest graphic height.
			if (wheelCollider.GetGroundHit(out hit))
			{
				if (hit.collider.sharedMaterial == null)
				{
					wheel.surf = 0;
				}
				else if (hit.collider.sharedMaterial.name == "Tarmac")
				{
					wheel.surf = 1;
				}
				else if (hit.collider.sharedMaterial.name == "Dirt")
				{
					wheel.surf = 2;
				}
				else if (hit.collider.sharedMaterial.name == "Grass")
				{
					wheel.surf = 3;
				}
				else
				{
					wheel.surf = 0;
				}
				wheel.groundforce = hit.force;
				wheel.slipF = UnityEngine.Mathf.Abs(hit.forwardSlip);
				wheel.slipS = UnityEngine.Mathf.Abs(hit.sidewaysSlip);
				// Places the wheel graphic one radius above the contact point, measured along the
				// collider's up axis.
				wheel.brakeGraphic.localPosition = wheelCollider.transform.up * (wheel.collider.radius + wheelCollider.transform.InverseTransformPoint(hit.point).y);
				// Lower limit for the graphic: suspensionLower - suspensionRange + 0.05, which is
				// 0 with the default values.
				if (wheel.brakeGraphic.localPosition.y < suspensionLower - suspensionRange + 0.05f)
				{
					UnityEngine.Vector3 vector = wheel.brakeGraphic.localPosition;
					vector.y = suspensionLower - suspensionRange + 0.05f;
					wheel.brakeGraphic.localPosition = vector;
				}
			}
			else
			{
				wheel.groundforce = 0;
				wheel.slipF = 0;
				wheel.slipS = 0;
				wheel.brakeGraphic.localPosition = new UnityEngine.Vector3(0, suspensionLower - suspensionRange + 0.05f, 0);
			}
			if (wheel.steerWheel)
			{
				UnityEngine.Vector3 euler = wheel.brakeGraphic.parent.localEulerAngles;
				euler.y = wheel.collider.steerAngle;
				wheel.brakeGraphic.parent.localEulerAngles = euler;
			}
			// Converts rpm to degrees per physics step. For example, 60 rpm with a 0.02 s step
			// turns the tyre 7.2 degrees.
			wheel.tireGraphic.Rotate(UnityEngine.Vector3.right * wheel.collider.rpm / 60 * UnityEngine.Time.fixedDeltaTime * 360);
			avgForce += wheel.groundforce;
		}
		// When this is zero, no wheel has ground force, so the second loop takes its zero-force
		// branch for every wheel and never divides by avgForce.
		avgForce /= 4;
		if (avgForce == 0)
		{
			airborne = true;
		}
		else
		{
			airborne = false;
		}
		// Surface sounds only switch when all four wheels report the same surface that differs
		// from the current one. Mixed contact keeps the previous surface.
		if (wheels[0].surf == wheels[1].surf && wheels[0].surf == wheels[2].surf && wheels[0].surf == wheels[3].surf && surf_i != wheels[0].surf)
		{
			surf_i = wheels[0].surf;
			if (PlayerCar)
			{
				SAudio.clip = GCtrl.Surf[surf_i].S;
				GAudio.clip = GCtrl.Surf[surf_i].G;
				SAudio.Play();
				GAudio.Play();
			}
		}
		foreach (Wheel wheel in wheels)
		{
			if (wheel.groundforce == 0)
			{
				// A wheel with no ground contact gets zero grip on both axes.
				wfc.stiffness = 0;
				wheel.collider.sidewaysFriction = wfc;
				wheel.collider.forwardFriction = wfc;
			}
			else
			{
				// Grip falls linearly with speed between SpeedStart and SpeedEnd, down to a floor
				// of SpeedValue. For example, with start 10, end 30, value 0.5 and a speed of 20,
				// it is 1 - 0.5 × 0.5 = 0.75. The result is then scaled by TireFriction and by
				// this wheel's share of the average load, clamped to 0.5 to 1.2.
				float Multiplier = UnityEngine.Mathf.Clamp(1 - (relativeVelocity.magnitude - GCtrl.Surf[wheel.surf].SpeedStart) / (GCtrl.Surf[wheel.surf].SpeedEnd - GCtrl.Surf[wheel.surf].SpeedStart) * (1 - GCtrl.Surf[wheel.surf].SpeedValue), GCtrl.Surf[wheel.surf].SpeedValue, 1);
				Multiplier *= TireFriction * UnityEngine.Mathf.Clamp(wheel.groundforce / avgForce, 0.5f, 1.2f);
				if (!handbrake)
				{
					// The same falloff is applied to slip: grip drops from 1 at SlipStart to
					// SlipValue at SlipEnd. The sideways curve uses sideways slip and the forward
					// curve uses forward slip.
					wfc.stiffness = GCtrl.Surf[wheel.surf].MultiplyS * Multiplier * UnityEngine.Mathf.Clamp(1 - (wheel.slipS - GCtrl.Surf[wheel.surf].SlipStart) / (GCtrl.Surf[wheel.surf].SlipEnd - GCtrl.Surf[wheel.surf].SlipStart) * (1 - GCtrl.Surf[wheel.surf].SlipValue), GCtrl.Surf[wheel.surf].SlipValue, 1);
					wheel.collider.sidewaysFriction = wfc;
					wfc.stiffness = GCtrl.Surf[wheel.surf].MultiplyF * Multiplier * UnityEngine.Mathf.Clamp(1 - (wheel.slipF - GCtrl.Surf[wheel.surf].SlipStart) / (GCtrl.Surf[wheel.surf].SlipEnd - GCtrl.Surf[wheel.surf].SlipStart) * (1 - GCtrl.Surf[wheel.surf].SlipValue), GCtrl.Surf[wheel.surf].SlipValue, 1);
					wheel.collider.forwardFriction = wfc;
				}
				else
				{
					// With the handbrake on, both curves use the average of the surface's forward
					// and sideways multipliers, rather than each using its own.
					wfc.stiffness = 0.5f * (GCtrl.Surf[wheel.surf].MultiplyF + GCtrl.Surf[wheel.surf].MultiplyS) * Multiplier * UnityEngine.Mathf.Clamp(1 - (wheel.slipS - GCtrl.Surf[wheel.surf].SlipStart) / (GCtrl.Surf[wheel.surf].SlipEnd - GCtrl.Surf[wheel.surf].SlipStart) * (1 - GCtrl.Surf[wheel.surf].SlipValue), GCtrl.Surf[wheel.surf].SlipValue, 1);
					wheel.collider.sidewaysFriction = wfc;
					wfc.stiffness = 0.5f * (GCtrl.Surf[wheel.surf].MultiplyF + GCtrl.Surf[wheel.surf].MultiplyS) * Multiplier * UnityEngine.Mathf.Clamp(1 - (wheel.slipF - GCtrl.Surf[wheel.surf].SlipStart) / (GCtrl.Surf[wheel.surf].SlipEnd - GCtrl.Surf[wheel.surf].SlipStart) * (1 - GCtrl.Surf[wheel.surf].SlipValue), GCtrl.Surf[wheel.surf].SlipValue, 1);
					wheel.collider.forwardFriction = wfc;
				}
				// Each grounded wheel adds surface drag opposite the car's velocity, applied one
				// wheel radius below its graphic.
				rigidbody.AddForceAtPosition((-rigidbody.velocity) * GCtrl.Surf[wheel.surf].Brake, wheel.brakeGraphic.position - UnityEngine.Vector3.up * wheelRadius);
			}
		}
	}

	public virtual void UpdateDrag(UnityEngine.Vector3 relativeVelocity)
	{
		// Pushes against the forward and up directions in proportion to speed, regardless of
		// travel direction.
		rigidbody.AddForce((0.3f * transform.forward + transform.up) * relativeVelocity.magnitude * -100);
	}

	public virtual void UpdateSound(UnityEngine.Vector3 relativeVelocity)
	{
		avgrpm = 0f;
		avgslipS = 0f;
		avgvelo = 0f;
		foreach (Wheel wheel in wheels)
		{
			avgrpm += wheel.collider.rpm;
			avgslipS += wheel.slipS;
		}
		// The average wheel rpm over four wheels. The loop below scales it by 0.6 while it is over
		// 180, at most five times. For example, 600 becomes 360, then 216, then 129.6.
		avgrpm = UnityEngine.Mathf.Abs(avgrpm * 0.25f);
		for (int i = 0; i < 5; i++)
		{
			if (avgrpm > 180)
			{
				avgrpm *= 0.6f;
			}
		}
		avgslipS = UnityEngine.Mathf.Abs(avgslipS * 0.25f);
		// Moves pitch 20% toward a target built from rpm and throttle torque, clamped to 0.3 to 2.
		pitch += 0.2f * (UnityEngine.Mathf.Clamp(avgrpm / 100 + torq / Acceleration / TopSpeed * 4, 0.3f, 2f) - pitch);
		HAudio.pitch = HPitch * pitch;
		// The high loop fades in as pitch goes from 0.4 (silent) to 0.8 (full). The low loop gets
		// the remaining volume, so the two crossfade.
		HAudio.volume = UnityEngine.Mathf.Clamp((pitch - 0.4f) * 2.5f, 0, 1);
		if (PlayerCar)
		{
			LAudio.pitch = LPitch * pitch;
			LAudio.volume = 1 - HAudio.volume;
			LAudio.volume *= LVolume * GCtrl.volume_sfx;
			// Skid volume rises with sideways slip and throttle, and stays silent until their sum
			// passes 0.3. Gravel volume reaches full at 10 m/s.
			SAudio.volume = SVolume * GCtrl.volume_sfx * UnityEngine.Mathf.Clamp(avgslipS / 10 + torq / Acceleration * 0.3f - 0.3f, 0, 1);
			GAudio.volume = GVolume * GCtrl.volume_sfx * UnityEngine.Mathf.Clamp(relativeVelocity.magnitude / 10, 0, 1);
		}
		HAudio.volume *= HVolume * GCtrl.volume_sfx;
	}

	public virtual void ApplyThrottle(UnityEngine.Vector3 relativeVelocity)
	{
		// Torque is cut to zero at or above TopSpeed in forward local speed. This limits the car's
		// speed without applying the brakes.
		if (relativeVelocity.z < TopSpeed)
		{
			torq = throttle * Acceleration;
		}
		else
		{
			torq = 0;
		}
		foreach (Wheel wheel in wheels)
		{
			if (wheel.driveWheel)
			{
				wheel.collider.motorTorque = torq;
			}
			// stop brakes every wheel, while the handbrake brakes only wheels that do not steer.
			if (stop || (handbrake && !wheel.steerWheel))
			{
				wheel.collider.brakeTorque = BrakeTorque;
			}
			else
			{
				wheel.collider.brakeTorque = 0;
			}
		}
	}

	public virtual void ApplySteering(UnityEngine.Vector3 relativeVelocity)
	{
		// A blend factor of 0.95 moves the steering almost all the way to the input on each
		// physics step.
		currentsteer = UnityEngine.Mathf.Lerp(currentsteer, steer, 0.95f);
		// The two front wheels turn by different amounts depending on direction. For example,
		// steer 20 gives wheels[0] 19 degrees and wheels[1] 22 degrees.
		if (currentsteer > 0)
		{
			wheels[0].collider.steerAngle = currentsteer * 0.95f;
			wheels[1].collider.steerAngle = currentsteer * 1.1f;
		}
		else
		{
			wheels[0].collider.steerAngle = currentsteer * 1.1f;
			wheels[1].collider.steerAngle = currentsteer * 0.95f;
		}
	}

	public virtual void OnGUI()
	{
	}

	public virtual void Main()
	{
		// Sizes the wheels array to hold the front and rear wheels.
		wheels = new Wheel[frontWheels.Length + rearWheels.Length];
	}
}
