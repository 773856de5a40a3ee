/// <summary>
/// Keeps a shadow object on the ground below its parent car. Each frame it casts a ray down from
/// the parent against layer 8 only (mask 256). It places the shadow at its original local offset,
/// turned with the parent, and 0.1 above the hit point. It then eases the rotation 20% toward the
/// ground normal. If nothing is hit within 10 units, the shadow keeps its last pose.
/// </summary>
[System.Serializable]
public class CarShadow : UnityEngine.MonoBehaviour
{
	public float distanceToGround;
	private UnityEngine.Vector3 org_pos;
	public virtual void Start()
	{
		org_pos = transform.localPosition;
	}

	public virtual void Update()
	{
		UnityEngine.Quaternion rot;
		UnityEngine.RaycastHit hit;
		int layer_mask = 256;
		if (UnityEngine.Physics.Raycast(transform.parent.position, -UnityEngine.Vector3.up, out hit, 10f, layer_mask))
		{
			distanceToGround = hit.distance;
			transform.position = transform.parent.position + transform.parent.TransformDirection(org_pos);
			UnityEngine.Vector3 vector = transform.position;
			vector.y = hit.point.y + 0.1f;
			transform.position = vector;
			rot = UnityEngine.Quaternion.LookRotation(hit.normal, -transform.parent.forward);
			transform.rotation = UnityEngine.Quaternion.Slerp(transform.rotation, rot, 0.2f);
		}
	}

	public virtual void OnGUI()
	{
	}

	public virtual void Main()
	{
	}
}
