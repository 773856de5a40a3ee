/// <summary>
/// A plain record of driving input: steer and throttle amounts, plus handbrake, stop and reset
/// flags.
/// </summary>
[System.Serializable]
public class CarControl
{
	public float steer;
	public float throttle;
	public bool handbrake;
	public bool stop;
	public bool reset;
}
