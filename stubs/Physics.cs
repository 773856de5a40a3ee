// Stand-in of the engine (not the engine itself): plain physics, enough for a car to drive, steer and
// lap a track. A collider is flat ground at its height. A body's wheels push it by motor torque /
// radius, brakes slow it, steering turns it at forward speed x tan(steer angle) / wheelbase, and its
// sideways slide is removed while a wheel grips. Grounded bodies keep their height; others fall.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public struct WheelHit
	{
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public float force;
		public float forwardSlip;
		public float sidewaysSlip;
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
	}

	public struct JointSpring
	{
		public float spring, damper;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		public ContactPoint[] contacts;
		/// <summary>The other body's velocity less this one's.</summary>
		public Vector3 relativeVelocity;
	}

	/// <summary>Flat ground at the height of its transform.</summary>
	public class Collider : Component
	{
		public PhysicMaterial sharedMaterial;
	}

	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float suspensionDistance = 0.3f;
		public JointSpring suspensionSpring;
		public WheelFrictionCurve forwardFriction;
		public WheelFrictionCurve sidewaysFriction;
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;
		[NonSerialized] internal float turning, load, slipForward, slipSideways;

		public float rpm => turning;

		internal Vector3 WorldCenter => transform.TransformPoint(center);

		/// <summary>Ground within radius and suspension below the wheel, while the wheel is upright.</summary>
		internal bool FindGround(out Collider ground, out float height)
		{
			ground = null;
			height = 0;
			return transform.up.y > 0 && Physics.Ground(WorldCenter, radius + suspensionDistance, ~0, out ground, out height);
		}

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = default(WheelHit);
			if (!FindGround(out Collider ground, out float height)) return false;
			Vector3 c = WorldCenter;
			hit.collider = ground;
			hit.point = new Vector3(c.x, height, c.z);
			hit.normal = Vector3.up;
			hit.force = load;
			hit.forwardSlip = slipForward;
			hit.sidewaysSlip = slipSideways;
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public Vector3 centerOfMass;
		[NonSerialized] Vector3 force, torque;

		public void AddForce(Vector3 f) => force += f;

		/// <summary>The force alone: the plain physics turns a grounded body by its steering only.</summary>
		public void AddForceAtPosition(Vector3 f, Vector3 position) => force += f;

		public void AddTorque(Vector3 t) => torque += t;

		internal void Step(float dt)
		{
			Transform t = transform;
			WheelCollider[] wheels = GetComponentsInChildren(typeof(WheelCollider)).Cast<WheelCollider>().ToArray();
			WheelCollider[] grounded = wheels.Where(w => w.FindGround(out _, out _)).ToArray();
			Vector3 v = velocity + force * (dt / mass);
			Vector3 spin = angularVelocity + torque * (dt / mass);
			force = torque = Vector3.zero;
			foreach (WheelCollider w in wheels) w.load = 0;
			if (grounded.Length == 0)
			{
				v += Physics.gravity * dt;
				if (spin.sqrMagnitude > 1e-8f) t.rotation = Quaternion.AngleAxis(spin.magnitude * dt * 57.29578f, spin) * t.rotation;
				angularVelocity = spin;
			}
			else
			{
				Vector3 ahead = t.forward;
				ahead.y = 0;
				ahead.Normalize();
				Vector3 flat = new Vector3(v.x, 0, v.z);
				float along = Vector3.Dot(flat, ahead);
				Vector3 side = flat - ahead * along;
				float push = 0, brake = 0;
				bool grip = false;
				foreach (WheelCollider w in grounded)
				{
					if (w.forwardFriction.stiffness > 0) push += w.motorTorque / w.radius;
					brake += w.brakeTorque / w.radius;
					grip |= w.sidewaysFriction.stiffness > 0;
				}
				along += push / mass * dt;
				float slow = brake / mass * dt;
				along = Math.Abs(along) <= slow ? 0 : along - Math.Sign(along) * slow;
				float slide = side.magnitude;
				if (grip) side = Vector3.zero;
				v = ahead * along + side;

				float yaw = along * (float)Math.Tan(SteerAngle(t, wheels, out float wheelbase) * Math.PI / 180) / wheelbase;
				if (wheelbase > 0) t.Rotate(Vector3.up * (yaw * dt * 57.29578f), Space.World);
				angularVelocity = Vector3.up * (wheelbase > 0 ? yaw : 0);
				foreach (WheelCollider w in grounded)
				{
					w.load = mass * -Physics.gravity.y / grounded.Length;
					w.slipSideways = slide;
					w.slipForward = (push - brake) / w.load;
				}
				foreach (WheelCollider w in wheels) w.turning = along / (2 * (float)Math.PI * w.radius) * 60;
			}
			t.position += v * dt;
			velocity = v;
			KeepAboveGround(t, grounded);
		}

		/// <summary>The mean steer angle of the wheels ahead of the middle, and the distance from them to the others.</summary>
		static float SteerAngle(Transform body, WheelCollider[] wheels, out float wheelbase)
		{
			float[] z = wheels.Select(w => body.InverseTransformPoint(w.WorldCenter).z).ToArray();
			float middle = z.Average();
			int[] front = Enumerable.Range(0, wheels.Length).Where(i => z[i] > middle + 1e-3f).ToArray();
			int[] rear = Enumerable.Range(0, wheels.Length).Where(i => z[i] < middle - 1e-3f).ToArray();
			wheelbase = front.Length == 0 || rear.Length == 0 ? 0 : front.Average(i => z[i]) - rear.Average(i => z[i]);
			return front.Length == 0 ? 0 : front.Average(i => wheels[i].steerAngle);
		}

		void KeepAboveGround(Transform t, WheelCollider[] grounded)
		{
			float lift = 0;
			foreach (WheelCollider w in grounded)
			{
				w.FindGround(out _, out float h);
				lift = Math.Max(lift, h + w.radius - w.WorldCenter.y);
			}
			Vector3 p = t.position;
			if (Physics.Ground(p + Vector3.up * 2, 1000, ~0, out _, out float floor) && p.y + lift < floor + Physics.BodyClearance)
				lift = floor + Physics.BodyClearance - p.y;
			if (lift > 0)
			{
				t.position = new Vector3(p.x, p.y + lift, p.z);
				if (velocity.y < 0) velocity = new Vector3(velocity.x, 0, velocity.z);
			}
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		/// <summary>How far above the ground a body's origin rests when it lies on it.</summary>
		internal const float BodyClearance = 0.3f;

		/// <summary>Two bodies closer than this touch.</summary>
		internal const float ContactDistance = 2;

		static readonly HashSet<(Rigidbody, Rigidbody)> touching = new HashSet<(Rigidbody, Rigidbody)>();

		/// <summary>Downward rays only: the highest ground below within the distance and layer mask.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			if (direction.y >= 0 || !Ground(origin, distance, layerMask, out Collider ground, out float height)) return false;
			hitInfo.collider = ground;
			hitInfo.point = new Vector3(origin.x, height, origin.z);
			hitInfo.normal = Vector3.up;
			hitInfo.distance = origin.y - height;
			return true;
		}

		internal static bool Ground(Vector3 from, float distance, int layerMask, out Collider ground, out float height)
		{
			ground = null;
			height = float.MinValue;
			foreach (Collider c in Host.Live<Collider>())
			{
				if (c is WheelCollider || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float h = c.transform.position.y;
				if (h <= from.y && from.y - h <= distance && h > height)
				{
					ground = c;
					height = h;
				}
			}
			return ground != null;
		}

		/// <summary>Moves every body, then tells each pair that came within touching distance.</summary>
		internal static void Step(float dt)
		{
			Rigidbody[] bodies = Host.Live<Rigidbody>().ToArray();
			foreach (Rigidbody body in bodies) body.Step(dt);
			touching.RemoveWhere(p => p.Item1 == null || p.Item2 == null);
			for (int i = 0; i < bodies.Length; i++)
				for (int j = i + 1; j < bodies.Length; j++)
				{
					Rigidbody a = bodies[i], b = bodies[j];
					Vector3 between = a.transform.position - b.transform.position;
					if (between.magnitude >= ContactDistance) touching.Remove((a, b));
					else if (touching.Add((a, b)))
					{
						Tell(a, b, between.normalized);
						Tell(b, a, -between.normalized);
					}
				}
		}

		static void Tell(Rigidbody body, Rigidbody other, Vector3 normal)
		{
			Collision collision = new Collision
			{
				contacts = new[] { new ContactPoint { point = (body.transform.position + other.transform.position) * 0.5f, normal = normal } },
				relativeVelocity = other.velocity - body.velocity,
			};
			foreach (Component c in body.gameObject.components.ToArray())
				if (c is MonoBehaviour) Host.Call(c, "OnCollisionEnter", collision);
		}
	}
}
