/// <summary>
/// Inspector data of one track prefab: the AI path mesh, art, music and ambient sounds, grid and
/// camera spots, and the mini-map offset and scale; it has no methods.
/// </summary>
[System.Serializable]
public class TrackControl : UnityEngine.MonoBehaviour
{
	public UnityEngine.Mesh AI_mesh;
	public UnityEngine.Texture DustTex;
	public UnityEngine.Material SkyBox;
	public UnityEngine.Texture Smallmap;
	public UnityEngine.AudioClip BGM;
	public UnityEngine.AudioSource[] Env_sounds;
	public UnityEngine.Transform[] Grids;
	public TrackCamera[] TrackCams;
	public TrackCamera[] StartCams;
	public UnityEngine.Vector2 MapOffset;
	public float MapScale;
}
