/// <summary>
/// Data for one wheel: its collider, surf index, ground force, slip values, brake and tire
/// graphics, and steer and drive flags.
/// </summary>
[System.Serializable]
public class Wheel
{
	public UnityEngine.WheelCollider collider;
	public int surf;
	public float groundforce;
	public float slipF;
	public float slipS;
	public UnityEngine.Transform brakeGraphic;
	public UnityEngine.Transform tireGraphic;
	public bool steerWheel;
	public bool driveWheel;
}
