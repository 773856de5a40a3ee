/// <summary>
/// Settings for one ground surface: skid and ground clips, plus speed, slip, multiplier and brake
/// values; the race builds four of them.
/// </summary>
[System.Serializable]
public class SurfaceType
{
	public UnityEngine.AudioClip S;
	public UnityEngine.AudioClip G;
	public float SpeedStart;
	public float SpeedEnd;
	public float SpeedValue;
	public float MultiplyS;
	public float MultiplyF;
	public float SlipStart;
	public float SlipEnd;
	public float SlipValue;
	public float Brake;
}
