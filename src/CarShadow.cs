[System.Serializable]
public class CarShadow : UnityEngine.MonoBehaviour
{
	public float distanceToGround;
	private UnityEngine.Vector3 org_pos;
	public virtual void Start()
	{
		org_pos = ((UnityEngine.Component)this).transform.localPosition;
	}

	public virtual void Update()
	{
		UnityEngine.Quaternion rot = new UnityEngine.Quaternion();
		UnityEngine.RaycastHit hit = new UnityEngine.RaycastHit();
		int layer_mask = 256;
		if (UnityEngine.Physics.Raycast(((UnityEngine.Component)this).transform.parent.position, -UnityEngine.Vector3.up, out hit, 10f, layer_mask))
		{
			distanceToGround = hit.distance;
			((UnityEngine.Component)this).transform.position = ((UnityEngine.Component)this).transform.parent.position + ((UnityEngine.Component)this).transform.parent.TransformDirection(org_pos);
			UnityEngine.Vector3 vector = ((UnityEngine.Component)this).transform.position;
			vector.y = hit.point.y + 0.1f;
			((UnityEngine.Component)this).transform.position = vector;
			rot = UnityEngine.Quaternion.LookRotation(hit.normal, -((UnityEngine.Component)this).transform.parent.forward);
			((UnityEngine.Component)this).transform.rotation = UnityEngine.Quaternion.Slerp(((UnityEngine.Component)this).transform.rotation, rot, 0.2f);
		}
	}

	public virtual void OnGUI()
	{
	}

	public virtual void Main()
	{
	}
}
