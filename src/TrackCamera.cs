/// <summary>
/// One camera spot on a track: transform, field of view, crane offset, radius, flag and AI index.
/// </summary>
[System.Serializable]
public class TrackCamera
{
	public UnityEngine.Transform trans;
	public float fov;
	public UnityEngine.Vector3 crane;
	public float radius;
	public int flag;
	public int AI_index;
}
